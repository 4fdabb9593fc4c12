/*
 * Handles frame-by-frame pointer input on the same GameObject that holds GameManager and
 * CreativeFour, and finds both there in Start. DevMenu switches it off through
 * SetBlockTouchControls. In the standard game, a touch that begins over UI sets uiTouch and
 * suppresses firing until that touch ends, and shots are limited by a fireRate cooldown. In
 * Creative4, pressing records a viewport start point and the camera angles, each held frame
 * rotates the camera by the drag offset, and releasing fires from the screen centre only if the
 * press began on the aim button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads pointer input each frame and routes it by game type: the standard game fires on tap toward the
/// touched half of the screen, Creative4 drags the camera and fires from the scope on release. Any
/// other game type gets no input here.
/// </summary>
public class TouchControls : MonoBehaviour
{
    /// <summary>
    /// Earliest Time.time of the next allowed shot; for example, a shot at 3.2s with fireRate 1
    /// allows the next one at 4.2s.
    /// </summary>
    private float nextFire = 0;
    /// <summary>
    /// When true, holding the button keeps firing at fireRate; when false, only the press frame
    /// fires.
    /// </summary>
    [SerializeField] private bool autoFire;
    [SerializeField] private float xTouchSpeed = 5;
    [SerializeField] private float yTouchSpeed = 5;
    [SerializeField] private float fireRate = 1f;

    private Touch theTouch;
    /// <summary>
    /// True from a touch that begins over UI until that touch ends; the mouse path checks it too.
    /// </summary>
    bool uiTouch;
    
    /// <summary>
    /// Marks an active Creative4 drag, so the baseline is captured only on its first frame.
    /// </summary>
    private bool mouseButtonDown;
    private GameManager gameManager;
    private Player player;
     private CreativeFour creativeFour;

    private Vector3 touchPosition = Vector3.zero;
    private Vector2 touchStartPosition = Vector2.zero;
    private Vector2 touchEndPosition = Vector2.zero;
     private Vector3 cameraOldPosition = Vector3.zero;
    private  Vector2 clickStartPosition = Vector2.zero;
    private  Vector2 clickEndPosition = Vector2.zero;
    private  Vector2 clickPosition = Vector2.zero;
    private  Vector3 cameraStartAngles = Vector3.zero;
    /// <summary>
    /// Serialized, so it can start blocked; when it is true, Update does nothing.
    /// </summary>
    [SerializeField] private bool blockTouchControls;
    /// <summary>
    /// Degrees of rotation per full viewport width or height of drag.
    /// </summary>
    private  float aimSensitivity;
    /// <summary>
    /// Whether the current press began on the aim button, which decides whether release fires.
    /// </summary>
    private bool zoom;

    public void SetBlockTouchControls(bool state)
    {
        blockTouchControls = state;
    }

    private void Start()
    {
        gameManager = gameObject.GetComponent<GameManager>();
        player = gameManager.GetPlayer.GetComponent<Player>();
     creativeFour = GetComponent<CreativeFour>();
        // A starting value only; every Creative4 press reassigns it.
        aimSensitivity = creativeFour.AimSensitivityZoomIn;
    }

    private void Update()
    {
        if (blockTouchControls)
        {
            return;
        }

        if (gameManager.GameType == GameType.Standart)
        {
            if (Input.touchCount > 0)
            {
                theTouch = Input.GetTouch(0);
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && theTouch.phase == TouchPhase.Began)
                {
                    uiTouch = true;
                }

                // The frame that ends a UI touch is also skipped, so lifting a finger off a button
                // does not shoot.
                if (uiTouch && theTouch.phase == TouchPhase.Ended)
                {
                    uiTouch = false;
                    return;
                }

                if (uiTouch)
                {
                    return;
                }
            }
            
            // && binds tighter than ||, so this fires on the press frame, or on every held frame
            // when autoFire is set.
            if (Input.GetMouseButtonDown(0) || autoFire && Input.GetMouseButton(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    CheckIfClickedOnObject("123");
                    return;
                }

                if (nextFire > Time.time || uiTouch)
                {
                    return;
                }

                gameManager.TutorOn(false);
                var screenPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

                string shootPosition = "no";

                // Exactly 0.5 counts as the left half.
                if (screenPos.x <= 0.5f)
                {
                    shootPosition = "left";
                }
                else
                {
                    shootPosition = "right";
                }
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
                Debug.DrawRay(ray.origin, ray.direction * 20, Color.red, 3f);
                player.Shoot(ray, shootPosition);

                nextFire = Time.time + fireRate;
            }

            return;
        }
        
        
        //###################################Creative4
        
        if(gameManager.GameType != GameType.Сreative4) return;
        // A new press records the pointer and camera angles that MoveAim measures from.
        if (Input.GetMouseButton(0))
        {
            clickPosition = Input.mousePosition;
            if (mouseButtonDown == false)
            {
                clickStartPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                cameraStartAngles = Camera.main.transform.localRotation.eulerAngles;
                // Pressing on the aim button zooms the scope and uses the zoom-in sensitivity; any
                // other press uses the normal sensitivity.
                if (CheckIfClickedOnObject("AimButton"))
                {
                    aimSensitivity = creativeFour.AimSensitivityZoomIn;
                    creativeFour.ZoomInScope();
                    zoom = true;
                }
                else
                {
                    zoom = false;
                    aimSensitivity = creativeFour.AimSensitivity;
                }

                mouseButtonDown = true;
            }

            if (mouseButtonDown)
            {
                MoveAim();
            }
        }
        else if (mouseButtonDown)
        {
            // On release, only a zoomed press fires, along the ray through the viewport centre
            // (0.5, 0.5); the scope always zooms out.
            if (zoom)
            {
                var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
            
                Debug.DrawRay(ray.origin, ray.direction * 20, Color.red, 3f);
                player.Shoot(ray, "no");
            }
            
            creativeFour.ZoomOutScope();
            mouseButtonDown = false;
        }
    }

    /// <summary>
    /// Stores the pointer position in viewport coordinates, and does nothing when Camera.main is
    /// null.
    /// </summary>
    private void MoveAimMouse()
    {
        if (!Camera.main)
        {
            return;
        }

        touchEndPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
    }

    /// <summary>
    /// Sets an absolute rotation from the captured start angles instead of adding to the current
    /// one. For example, a drag from (0.2, 0.5) to (0.4, 0.6) with sensitivity 50 adds 10 degrees
    /// of yaw and −5 degrees of pitch, so dragging up tilts the view up.
    /// </summary>
    private void MoveAim()
    {
        clickEndPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);

        var x = (clickEndPosition.x - clickStartPosition.x) * 1;
        var y = (clickEndPosition.y - clickStartPosition.y) * -1;

        Camera.main.transform.localRotation =
            Quaternion.Euler(new Vector3(cameraStartAngles.x + y *aimSensitivity,
                cameraStartAngles.y + x * aimSensitivity, cameraStartAngles.z));
    
    }
    
    /// <summary>
    /// Raycasts the UI under the current mouse position and returns true if any hit object's name
    /// matches exactly; pointerId −1 is the left mouse button in Unity's event system.
    /// </summary>
    public bool CheckIfClickedOnObject(string objectName)
    {
        bool isClicked = false;
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.pointerId = -1;
        pointerData.position = Input.mousePosition;
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, hits);
        for (int i = 0; i < hits.Count; i++)
        {
            if (hits[i].gameObject.transform.name == objectName)
            {
                isClicked = true;
            }
        }

        return isClicked;
    }
}
