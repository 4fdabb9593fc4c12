/*
 * Runs the power-up preview camera move. Init finds the shop camera and item holder by name, stops
 * their own movement and rotation, zeroes the parent's rotation and spawns a fire trail. Update
 * then moves the camera each frame while isOn, and OnDisable restores movement and rotation and
 * removes the trail.
 */
using UnityEngine;

public class PowerUpItemView : MonoBehaviour
{
    GameObject shopCameraObj;
    GameObject shopItems;
    public bool isOn;
    GameObject trail;

    //прокрутка камеры
    [Header("Rotation params camera")]
    [SerializeField] bool _enableRotationCam = false;
    [Range(-1f, 1)]
    [SerializeField]float rotateCamX;
    [Range(-1f, 1)]
    [SerializeField] float rotateCamY = 0f;
    [Range(-1f, 1)]
    [SerializeField] float rotateCamZ = 0f;
    [SerializeField] float rotationCamSpeed = 20f;
    //установка камеры
    bool _enableMove = true;

    /// <summary>
    /// Direction of the camera's move in its own space, scaled per second by movementSpeed.
    /// </summary>
    float moveX = -0.051f;
    float moveY = -0.036f;
    float moveZ = -0.875f;
    float movementSpeed = 20f;

    public void Init()
    {
        shopCameraObj = GameObject.Find("ShopCamera");
        shopItems = GameObject.Find("ShopItems");
        isOn = true;
        shopCameraObj.GetComponent<PropsMovement>().MovementSetUp(false);
        shopCameraObj.GetComponent<PropsMovement>().resetPosition();
        shopItems.GetComponent<ShopItemRotate>().rotate = false;
        transform.parent.transform.eulerAngles = Vector3.zero;
        trail = (GameObject)Instantiate(Resources.Load("Evvadex/Trail/Fire/PowerUpFXes"), transform.parent);
    }

    void Update()
    {
        // isOn is only set by Init, so nothing moves until Init has found the camera.
        if (isOn) {
            if (_enableRotationCam)
            {
                shopCameraObj.transform.Rotate(new Vector3(rotateCamX, rotateCamY, rotateCamZ) * rotationCamSpeed * Time.deltaTime);
            }
            if (_enableMove)
            {
                shopCameraObj.transform.Translate(new Vector3(moveX, moveY, moveZ) * movementSpeed * Time.deltaTime);
            }
        }
    }

    void OnDisable()
    {
        // Guarded by isOn, so a view that never ran Init leaves the unset references alone.
        if (isOn)
        {
            shopCameraObj.GetComponent<PropsMovement>().MovementSetUp(true);
            shopItems.GetComponent<ShopItemRotate>().rotate = true;
            Destroy(trail);
        }
    }
}
