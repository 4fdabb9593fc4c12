/*
 * Spins the object about the world Y axis every frame while rotate is set.
 */
using UnityEngine;

public class ShopItemRotate : MonoBehaviour
{

    [SerializeField] private float rotateSpeed = 1;
    [SerializeField] private bool roteteClockwise = true;
    [SerializeField] public bool rotate = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {
            // In clockwise mode the yaw decreases; otherwise it increases.
            if (roteteClockwise)
            {
                // Rebuilds the rotation from the yaw alone, which zeroes any X or Z tilt.
                // rotateSpeed is in degrees per second: 30 at 60 fps gives 0.5 degrees a frame.
                transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y - rotateSpeed * Time.deltaTime, 0));

            }
            else
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y + rotateSpeed * Time.deltaTime, 0));
            }
        }
    }
}
