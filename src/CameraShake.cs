/*
 * Jitters this object's local position for a set time: LateUpdate records the resting position on
 * idle frames, offsets it randomly while the countdown from ShakeCamera runs, then snaps back.
 */
using UnityEngine;

/// <summary>
/// Shakes the camera around its resting local position while shakeDuration runs down.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public float shakeDuration;
    [SerializeField] private float shakeAmount = 0.2f;

    private Vector3 restPosition;

    public bool IsShake { get { return shakeDuration > 0; } }

    public void ShakeCamera(float duration)
    {
        shakeDuration = duration;
    }

    void LateUpdate()
    {
        if (shakeDuration <= 0)
        {
            // Captured on every idle frame, so a shake starts from wherever the camera last stood.
            restPosition = transform.localPosition;
            return;
        }
        shakeDuration -= Time.deltaTime;
        // On the frame the countdown drops to zero or below, the position returns exactly to rest.
        transform.localPosition = shakeDuration > 0 ? restPosition + Random.insideUnitSphere * shakeAmount : restPosition;
    }
}
