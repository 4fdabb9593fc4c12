/*
 * Controls a scoped-aim camera by animating the main camera's focal length between a base of 50
 * and a zoomIn target. Zoom-in and zoom-out each run as a coroutine tagged through zoomState. A
 * coroutine quits as soon as the state no longer matches its own, so the most recent request wins.
 * Start and TurnOffCreative place the camera according to the GameManager's game type, and other
 * code can tune sensitivity, bullet speed and slow motion through the properties.
 */
using System.Collections;
using UnityEngine;
public class CreativeFour : MonoBehaviour
{
    [Header("Control conf")]
    [SerializeField] private float zoomIn = 80;
    [SerializeField] private float zoomSpeed = 1f;

    [SerializeField] private float aimSensitivity = 1;
    [SerializeField] private float aimSensitivityZoomIn = 1;

    [Header("Some")]
    [SerializeField] private GameObject aimButton;
    [SerializeField] private GameObject scope;
    [SerializeField] private ZoomState zoomState;

    [Header("Weapon")]
    [SerializeField] private float bulletSpeed = 10f;

    /// <summary>
    /// ZoomIn and ZoomOut mark which coroutine currently owns the focal length. Normal means no
    /// zoom is running.
    /// </summary>
    enum ZoomState
    {
        Normal,
        ZoomIn,
        ZoomOut
    };

    [Header("Settings")]
    [SerializeField] private bool hitSlowMo = false;
    #region Getter / Setter
    public float AimSensitivityZoomIn { get => aimSensitivityZoomIn; set => aimSensitivityZoomIn = value; }
    public float AimSensitivity { get => aimSensitivity; set => aimSensitivity = value; }
    public float BulletSpeed { get => bulletSpeed; set => bulletSpeed = value; }
    public bool HitSlowMo { get => hitSlowMo; set => hitSlowMo = value; }
    #endregion

    GameManager gameManager;
    private void Start()
    {
        // GameManager must be on the same GameObject; otherwise the game-type check throws.
        gameManager = GetComponent<GameManager>();
        if (gameManager.GameType == GameType.Сreative4)
        {
            Camera.main.focalLength = 50;
            Camera.main.transform.localPosition = new Vector3(0, 13, 15);
        }
        else
        {
            Camera.main.transform.localPosition = new Vector3(0, 10, 10);
        }
    }
    private void Update()
    {

    }

    #region Zoom
    public void ZoomInScope()
    {
        aimButton.SetActive(false);
        scope.SetActive(true);
        zoomState = ZoomState.ZoomIn;
        StartCoroutine(ZoomIn());
    }
    IEnumerator ZoomIn()
    {
        // Focal length grows by zoomSpeed per second. With the defaults, going from 50 to 80 takes
        // about 30 seconds. The loop exits just past zoomIn, and the value is not snapped back to
        // it.
        while (Camera.main.focalLength <= zoomIn)
        {
            Camera.main.focalLength += zoomSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
            // Checking after the yield lets a ZoomOutScope call in the meantime stop this
            // coroutine.
            if (zoomState != ZoomState.ZoomIn)
            {
                yield break;
            }
        }
        yield return new WaitForFixedUpdate();
        zoomState = ZoomState.Normal;
    }

    public void ZoomOutScope()
    {
        aimButton.SetActive(true);
        scope.SetActive(false);
        zoomState = ZoomState.ZoomOut;
        StartCoroutine(ZoomOut());
    }
    IEnumerator ZoomOut()
    {
        // An exact 50 means the camera is already at base focal length, so nothing is animated.
        if (Camera.main.focalLength == 50)
            yield break;
        while (Camera.main.focalLength >= 50)
        {
            Camera.main.focalLength -= zoomSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
            if (zoomState != ZoomState.ZoomOut)
            {
                yield break;
            }
        }
        yield return new WaitForFixedUpdate();
        // The loop leaves the value just under 50, so it is snapped back to the base.
        Camera.main.focalLength = 50;
        zoomState = ZoomState.Normal;
    }
    #endregion
    /// <summary>
    /// This repeats Start's placement. Only the Сreative4 branch restores focal length 50; the
    /// other branch moves the camera only.
    /// </summary>
    public void TurnOffCreative()
    {
        if (gameManager.GameType == GameType.Сreative4)
        {
            Camera.main.focalLength = 50;
            Camera.main.transform.localPosition = new Vector3(0, 13, 15);
        }
        else
        {
            Camera.main.transform.localPosition = new Vector3(0, 10, 10);
        }
    }

}
