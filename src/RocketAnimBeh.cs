/*
 * Wobbles an object's rotation around its starting angles using sine and cosine waves. Each
 * instance picks its own randomised frequencies in Start, so several objects do not move in step.
 */
using UnityEngine;

public class RocketAnimBeh : MonoBehaviour
{
    [SerializeField] float amplitude = 15f;
    [SerializeField] float freq = 1f;

    private float xFreq;
    private float yFreq;
    private float zFreq;

    private Vector3 defaultEuler;
    private float lifeTime;

    private void Start()
    {
        // Each base frequency is scaled by a random factor from 0.5 to 1.5. With freq 1, the x
        // axis gets between 3.55 and 10.65 radians per second.
        xFreq = 7.1f * Random.Range(0.5f, 1.5f) * freq;
        yFreq = 3.9f * Random.Range(0.5f, 1.5f) * freq;
        zFreq = 1f * Random.Range(0.5f, 1.5f) * freq;

        defaultEuler = transform.localEulerAngles;
    }

    private void Update()
    {
        lifeTime += Time.deltaTime;
        // The z term is multiplied by 5, so with amplitude 15 it swings up to 75 degrees, against
        // 15 degrees on x and y.
        transform.localEulerAngles = defaultEuler + new Vector3(Mathf.Sin(lifeTime * xFreq), Mathf.Sin(lifeTime * yFreq), Mathf.Cos(lifeTime * zFreq) * 5) * amplitude;
    }

    [ContextMenu("Restart Anim")]
    private void DebugRestartAnim()
    {
        // Start would take the current animated angles as the rest pose, so the rest pose is kept.
        Vector3 rest = defaultEuler;
        Start();
        defaultEuler = rest;
        lifeTime = 0f;
    }
}
