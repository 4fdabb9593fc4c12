using UnityEngine;
using UnityEngine.UI;

public class Rotate : MonoBehaviour
{
    //控制速度
    public int speed = 2;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Turns speed degrees every frame, so the rate depends on frame rate. With speed 2 at 60
        // fps, that is 120° per second.
        this.transform.Rotate(Vector3.back * speed);
    }
}
