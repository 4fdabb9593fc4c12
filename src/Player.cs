using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    #region Ammo
    [Header("Ammo")]
    [SerializeField] private List<GameObject> ammoPrefabs = new List<GameObject>(); //List Ammo

    private int rocketSpeed = 17;
    #endregion
    #region Guns
    [Header("Guns")]
    [SerializeField] private List<Guns> guns = new List<Guns>(); //List Guns
    #endregion

    [Header("Win and lose stage position")]
    [SerializeField] private float hightPos = 10f; //Height to go for win
    [SerializeField] private float upSpeed = 1f; //Speed to return to start position
    [SerializeField] private GameObject _camera;
    [SerializeField] private GameObject cameraLookAt; //Point where the camera is looking at
    [SerializeField] private GameObject rocketPrefab; //Prefab bullet
    [SerializeField] private GameObject shotPoint; //Point from which will shooting left guns
    [SerializeField] private GameObject shotPointSecond; //Point from which will shooting right guns
    [SerializeField] private GameObject leftCannon; //Prefab left gun
    [SerializeField] private GameObject rightCannon; //Prefab right gun
    [SerializeField] private GameObject leftPivot; //Point to which the left gun is attached
    [SerializeField] private GameObject rightPivot; //Point to which the right gun is attached
    [SerializeField] private GameObject rocketsLayer; //Point to which the prefab bullets will be attached
    private bool shootFromFirst = true; //Whether the next shot comes from the left gun
    private Vector3 rotation = Vector3.down; //Orientation for rotation when win condition is triggered
    private bool showGuns = true; //Flag to show the guns

    [Header("Promo")]
    [SerializeField] private GameObject selectedControlObj;
    [SerializeField] private AnimationCurve speedChange;

    private GameManager gameManager;

    private AudioManager audioManager;

    private Vector3 leftGunPos, rightGunPos;

    [SerializeField] private Text cameraPositionText;

    private bool up;

    //Camera start position and shoot
    private void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioManager = gameManager.GetAudioManager;
        //Camera looks at pont
        Camera.main.transform.LookAt(cameraLookAt.transform);
        //Remember guns start position
        leftGunPos = leftPivot.transform.localPosition;
        rightGunPos = rightPivot.transform.localPosition;
        // Overrides the serialized default of 17 with the online parameter at startup.
        rocketSpeed = GarvotroUtils.OnlineParametersIntByGarvotroSDK(StaticOnlineParams.rocketSpeed);

        Debug.Log($"rocketSpeed=={rocketSpeed}");
    }

    private void Update()
    {

    }

    /// <summary>
    /// Стреляет ракетой в направлении луча
    /// </summary>
    /// <param name="ray"></param>
    /// <param name="side"></param>
    public void Shoot(Ray ray, string side = "no")
    {
        // The drone check runs before a gun is chosen, so tapping the drone fires nothing and
        // leaves the left/right alternation unchanged.
        RaycastHit hit;
        Vector3 dir = ray.direction;

        //Check if the drone was clicked
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.name == "Drone")
            {
                gameManager.DronePowerUpTap();
                return;
            }
        }

        //Находим точку, из которой будем стрелять
        Vector3 shotPointPos = Vector3.zero;
        // Alternates guns on every shot that reaches this point: left, right, left.
        if (shootFromFirst)
        {
            leftCannon.GetComponent<Animator>().SetTrigger("Shoot");
            //Turns the gun towards the press
            leftPivot.transform.rotation = Quaternion.LookRotation(ray.direction, Vector3.up);
            shotPointPos = shotPoint.transform.position;
            shootFromFirst = false;
        }
        else
        {
            rightCannon.GetComponent<Animator>().SetTrigger("Shoot");
            //Turns the gun towards the press
            rightPivot.transform.rotation = Quaternion.LookRotation(ray.direction, Vector3.up);
            shotPointPos = shotPointSecond.transform.position;
            shootFromFirst = true;
        }

        //If the raycast hit something
        if (Physics.Raycast(ray, out hit))
        {
            // Aim from the muzzle to the hit point rather than along the camera ray, so rockets
            // from both guns converge on the tapped spot; with no hit the raw ray direction is
            // kept.
            dir = (hit.point - shotPointPos).normalized;

            //if the hit object is named Drone
            if (hit.transform.name == "Drone")
            {
                gameManager.DronePowerUpTap();
                return;
            }
        }

        // Spawned with the prefab's own rotation; Rocket.Init then turns it to face the flight
        // direction.
        GameObject rocket = Instantiate(rocketPrefab, shotPointPos, rocketPrefab.transform.rotation, rocketsLayer.transform);
        audioManager.Play("Shoot");
        // Final speed is the base speed times the power-up multiplier, e.g. 17 * 2 = 34 units per
        // second.
        rocket.GetComponent<Rocket>().Init(dir, rocketSpeed * PowerUp.GetSpeedPowerUp(), gameManager.FloorHeight);
    }

    public void ChangeRotation()
    {

    }

    public void ChangeGuns(GameObject guns)
    {
        //remove previous guns
        foreach (Transform child in leftPivot.transform)
        {
            // The shot point child lives under the pivot and must survive the gun swap, or later
            // shots would read a destroyed transform.
            if (child.transform.name != "ShotPoint")
            {
                Destroy(child.gameObject);
            }
        }
        //remove previous guns
        foreach (Transform child in rightPivot.transform)
        {
            if (child.transform.name != "ShotPoint")
            {
                Destroy(child.gameObject);
            }
        }

        //spawn new guns
        leftCannon = Instantiate(guns.transform.GetChild(0).transform.gameObject, leftPivot.transform);
        rightCannon = Instantiate(guns.transform.GetChild(1).transform.gameObject, rightPivot.transform);
    }

    public void ChangeBullets(GameObject bullet)
    {
        rocketPrefab = bullet;
    }

    public GameObject GetBullet()
    {
        return rocketPrefab;
    }

    /// <summary>
    /// Method that moves the camera and position of promo elements
    /// </summary>
    /// <param name="act"></param>
    public void CameraPosition(string act)
    {
        // Dropdown index 0 moves the camera, 1 moves the promo element, 2 moves the promo object
        // and also stores it as the spawn pose.
        int objIndex = selectedControlObj.GetComponent<Dropdown>().value;
        if (objIndex == 0)
        {
            //forward-backward
            if (act == "forward")
            {
                // Forward subtracts from local z, so the camera axes are mirrored relative to the
                // object's local axes.
                _camera.transform.localPosition -= Vector3.forward;
            }
            if (act == "backward")
            {
                _camera.transform.localPosition += Vector3.forward;
            }
            //right-left
            if (act == "right")
            {
                _camera.transform.localPosition -= Vector3.right;
            }
            if (act == "left")
            {
                _camera.transform.localPosition += Vector3.right;
            }
            //up-down
            if (act == "up")
            {
                _camera.transform.localPosition += Vector3.up;
            }
            if (act == "down")
            {
                _camera.transform.localPosition -= Vector3.up;
            }
            if (act == "reset")
            {
                _camera.transform.localPosition = new Vector3(0f, 10f, 10f);
            }
            cameraPositionText.text = "Camera position: " + _camera.transform.localPosition;
            // Re-aims the camera after every move so it keeps looking at the same point.
            Camera.main.transform.LookAt(cameraLookAt.transform);
        }
        if (objIndex == 1 || objIndex == 2)
        {
            GameObject targetObj = null;
            if (objIndex == 1)
            {
                targetObj = GameObject.Find("PromoElem");
            }
            if (objIndex == 2)
            {
                targetObj = GameObject.Find("PromoObject");
            }
            // Returns quietly when the promo object is not in the scene.
            if (targetObj == null) { return; }
            float moveStep = 0.5f;
            if (act == "forward")
            {
                targetObj.transform.localPosition -= Vector3.forward * moveStep;
            }
            if (act == "backward")
            {
                targetObj.transform.localPosition += Vector3.forward * moveStep;
            }
            //right-left
            if (act == "right")
            {
                targetObj.transform.localPosition -= Vector3.right * moveStep;
            }
            if (act == "left")
            {
                targetObj.transform.localPosition += Vector3.right * moveStep;
            }
            //up-down
            if (act == "up")
            {
                targetObj.transform.localPosition += Vector3.up * moveStep;
            }
            if (act == "down")
            {
                targetObj.transform.localPosition -= Vector3.up * moveStep;
            }
            //rotate Y
            if (act == "rotateL")
            {
                targetObj.transform.localEulerAngles += Vector3.up * 4f;
            }
            if (act == "rotateR")
            {
                targetObj.transform.localEulerAngles -= Vector3.up * 4f;
            }
            //size
            if (act == "sizeP")
            {
                targetObj.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f);
            }
            if (act == "sizeM")
            {
                // Scale can go to zero or negative if shrunk repeatedly; nothing clamps it.
                targetObj.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
            }

            if (objIndex == 2)
            {
                gameManager.SpawnPosition = targetObj.transform.localPosition;
                gameManager.SpawnRotation = targetObj.transform.localRotation.eulerAngles;
            }
        }
    }

    public void DropdownAmmoChanged(Dropdown change)
    {
        // Dropdown order must match ammoPrefabs order; an index past the list end throws.
        rocketPrefab = ammoPrefabs[change.value];
    }

    public void DropdownGunChange(Dropdown change)
    {
        bool isActive = true;
        // Pivots are activated temporarily so the new guns are created under active parents, then
        // hidden again if they were hidden before.
        if (!leftPivot.activeSelf)
        {
            leftPivot.SetActive(true);
            rightPivot.SetActive(true);
            isActive = false;
        }

        //remove previous guns
        foreach (Transform child in leftPivot.transform)
        {
            if (child.transform.name != "ShotPoint")
            {
                Destroy(child.gameObject);
            }
        }
        //remove previous guns
        foreach (Transform child in rightPivot.transform)
        {
            if (child.transform.name != "ShotPoint")
            {
                Destroy(child.gameObject);
            }
        }

        //spawn new guns
        GameObject[] gunPrefabs = guns[change.value].GunsPrefabs;
        leftCannon = Instantiate(gunPrefabs[0], leftPivot.transform);
        rightCannon = Instantiate(gunPrefabs[1], rightPivot.transform);

        if (!isActive)
        {
            leftPivot.SetActive(false);
            rightPivot.SetActive(false);
        }
    }
    public void InputRocketSpeedOnEditEnd(InputField input)
    {
        if (input.text.Length > 0)
        {
            // int.Parse throws on non-numeric text; empty text keeps the current speed.
            rocketSpeed = int.Parse(input.text);
        }
    }

    /// <summary>
    /// Корутина движения героя вверх экран Level Complete появится, когда герой пройдет до конца - то должен подняться вверх
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetPlayerPositionUp()
    {
        // Setting up lets ReturnPlayerPosition cancel this climb by clearing the flag.
        up = true;
        float yMaxPos = hightPos;
        yield return new WaitForSeconds(1f);
        float startTime = Time.time;
        float duration = 2f;
        // The curve is sampled by elapsed fraction of a 2 second span, e.g. at 1 second it reads
        // speedChange at 0.5; past 2 seconds it keeps reading beyond the curve end until the
        // height is reached.
        while (yMaxPos > transform.position.y)
        {
            float elapsedTime = (Time.time - startTime);
            float elapsedFraction = elapsedTime / duration;
            transform.position += transform.up * (upSpeed * speedChange.Evaluate(elapsedFraction)) * Time.deltaTime;
            if (transform.position.y > yMaxPos)
            {
                // Clamps the overshoot so the hero stops exactly at hightPos.
                transform.position = new Vector3(transform.position.x, yMaxPos, transform.position.z);
            }
            yield return new WaitForEndOfFrame();

            if (!up)
                break;
        }

        // Snaps to the top only if the climb was not cancelled.
        if (up)
        {
            transform.position = new Vector3(transform.position.x, yMaxPos, transform.position.z);
        }
        
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Корутина движения героя вниз до позиции 0 экран Level Fail появится когда герой умрет вернуть его в первоначальное положение
    /// </summary>
    /// <returns></returns>
    public IEnumerator ReturnPlayerPosition()
    {
        // Clearing up stops any running climb at its next frame check.
        up = false;
        float yMinPos = 0;
        while (yMinPos < transform.position.y)
        {
            transform.position += -transform.up * upSpeed * Time.deltaTime;
            if (transform.position.y <= 0f)
            {
                transform.position = new Vector3(transform.position.x, yMinPos, transform.position.z);
            }
            yield return new WaitForEndOfFrame();
        }
        transform.position = new Vector3(transform.position.x, yMinPos, transform.position.z);
        yield return new WaitForEndOfFrame();
    }
    public void ResetGunsRotation()
    {
        leftPivot.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        rightPivot.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    }

    /// <summary>
    /// Method that hides the guns
    /// </summary>
    public void HideGuns()
    {
        StartCoroutine(HideGunsCoroutine());
    }

    /// <summary>
    /// Method thet show the guns
    /// </summary>
    public void ShowGuns()
    {
        if (!showGuns)
        {
            StartCoroutine(ShowGunsCoroutine());
        }
    }

    IEnumerator HideGunsCoroutine()
    {
        // Target is one unit behind the left gun's start position along its resting forward axis
        // (local z); the loop stops once the pivot is 2 units from it.
        Vector3 moveBack = leftGunPos - Vector3.forward * 1f;

        showGuns = false;

        while (true)
        {
            leftPivot.transform.localPosition = new Vector3(leftPivot.transform.localPosition.x, leftPivot.transform.localPosition.y - 0.5f * Time.deltaTime, leftPivot.transform.localPosition.z - 0.5f *  Time.deltaTime);
            rightPivot.transform.localPosition = new Vector3(rightPivot.transform.localPosition.x, rightPivot.transform.localPosition.y - 0.5f * Time.deltaTime, rightPivot.transform.localPosition.z - 0.5f * Time.deltaTime);

            // Also stops when ShowGuns has started, so the two coroutines do not fight over the
            // pivot position.
            if (Vector3.Distance(moveBack, leftPivot.transform.localPosition) >= 2f || showGuns)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ShowGunsCoroutine()
    {
        showGuns = true;

        float distance = Vector3.Distance(leftGunPos, leftPivot.transform.localPosition);

        // Lerp with a per-frame factor approaches the start asymptotically, so the loop ends at a
        // 0.001 threshold and then snaps.
        while (distance > 0.001f)
        {
            leftPivot.transform.localPosition = Vector3.Lerp(leftPivot.transform.localPosition, leftGunPos, Time.deltaTime * 3f);
            rightPivot.transform.localPosition = Vector3.Lerp(rightPivot.transform.localPosition, rightGunPos, Time.deltaTime * 3f);
            distance = Vector3.Distance(leftGunPos, leftPivot.transform.localPosition);
            yield return new WaitForEndOfFrame();
        }

        leftPivot.transform.localPosition = leftGunPos;
        rightPivot.transform.localPosition = rightGunPos;

        yield return new WaitForEndOfFrame();
    }
}
