using UnityEngine;

public class RocketAnimBeh : MonoBehaviour
{
    [SerializeField] float amplitude = 15f;
    [SerializeField] float freq = 1f;

    private float p1;
    private float p2;
    private float p3;

    private Vector3 defaultEuler;
    private float lifeTime;

    private void Start()
    {
        p1 = 7.1f * Random.Range(0.5f, 1.5f) * freq;
        p2 = 3.9f * Random.Range(0.5f, 1.5f) * freq;
        p3 = 1f * Random.Range(0.5f, 1.5f) * freq;

        defaultEuler = transform.localEulerAngles;
    }

    private void Update()
    {
        lifeTime += Time.deltaTime;
        transform.localEulerAngles = defaultEuler + new Vector3(Mathf.Sin(lifeTime * p1), Mathf.Sin(lifeTime * p2), Mathf.Cos(lifeTime * p3) * 5) * amplitude;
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
