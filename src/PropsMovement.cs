/*
 * Offsets its local position from where it was at Awake by swing times sin(Time.time × speed) each
 * frame while movement is on; with speed 0.5, one full sway takes about 12.6 seconds.
 * resetPosition restores the Awake position and rotation.
 */
using UnityEngine;

/// <summary>
/// Sways the shop camera around its start position while its movement is on.
/// </summary>
public class PropsMovement : MonoBehaviour
{
    [SerializeField] private Vector3 swing = new Vector3(0.3f, 0.2f, 0);
    [SerializeField] private float speed = 0.5f;

    private bool movement = true;
    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    void Update()
    {
        if (movement)
        {
            transform.localPosition = startPosition + swing * Mathf.Sin(Time.time * speed);
        }
    }

    public void MovementSetUp(bool state)
    {
        movement = state;
    }

    public void resetPosition()
    {
        transform.localPosition = startPosition;
        transform.localRotation = startRotation;
    }
}
