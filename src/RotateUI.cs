/*
 * Spins the object about Z by rotateSpeed degrees per second while rotate is true; clockwise
 * subtracts the angle.
 */
using UnityEngine;

public class RotateUI : MonoBehaviour
{
    [SerializeField] private float rotateSpeed = 1f;
    [SerializeField] private bool roteteClockwise = true;
    [SerializeField] private bool rotate = true;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {
            if (roteteClockwise)
            {
                // Only eulerAngles.z is carried over and X and Y are set to zero, so any tilt on
                // those axes is discarded every frame.
                transform.rotation = Quaternion.Euler(new Vector3(
                    0f, 0f, transform.rotation.eulerAngles.z - rotateSpeed * Time.deltaTime));
            }
            else
            {
                transform.rotation = Quaternion.Euler(new Vector3(
                    0f, 0f, transform.rotation.eulerAngles.z + rotateSpeed * Time.deltaTime));
            }
        }
    }
}
