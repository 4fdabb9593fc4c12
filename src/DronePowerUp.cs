/*
 * Flies a drone power-up with iTween. On enable it starts at startPos and moves to a random point
 * inside area, then keeps hopping to new random points until flyTime has passed, when it flies to
 * endPos and disables itself. A second, ping-pong tween bobs the container up and down meanwhile.
 */
using UnityEngine;

public class DronePowerUp : MonoBehaviour {
    public Vector3 startPos;
    public Vector3 endPos;
    /// <summary>
    /// Speed of the wandering hops; the first and last moves use a fixed 3.
    /// </summary>
    public float speed = 3; 
    /// <summary>
    /// Seconds of wandering, counted from the arrival at the first random point.
    /// </summary>
    public float flyTime = 10.0f;
    public bool iTweenFly;
    [SerializeField]
    private GameObject area;
    [SerializeField]
    private GameObject container;
    private float flyStartTime;

    void OnEnable() {
        transform.localPosition = startPos;
        iTween.MoveTo(gameObject, iTween.Hash("name", "DronePowerUpTween", "position", RandomPointInBox(area.transform.localPosition,
            area.transform.localScale), "speed", 3f, "delay", 1f,"easetype", iTween.EaseType.easeInOutQuad, "islocal", true,
            "oncomplete", "OnPosition"));
        iTween.MoveTo(container, iTween.Hash("name", "DronePowerUpTween_2", "position", container.transform.localPosition + container.transform.up / 3, "time", 1f, "easetype", 
        iTween.EaseType.easeInOutQuad, "islocal", true, "looptype", iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Stops the named tweens if they are still running. The container tween is only checked when
    /// this object itself has a tween.
    /// </summary>
    void OnDisable() {
        if (GetComponent<iTween>()) {
            if (GetComponent<iTween>()._name == "DronePowerUpTween") {
                iTween.StopByName("DronePowerUpTween");
            }
            if (container.GetComponent<iTween>()._name == "DronePowerUpTween_2")
            {
                iTween.StopByName("DronePowerUpTween_2");
            }
        }
    }

    void OnPosition() {
        flyStartTime = Time.time;
        ToRandomPoint();
    }

    void ToRandomPoint() {
        // Runs once per hop through oncomplete. A hop started just before the limit still
        // finishes, so the flight can run past flyTime.
        if (flyStartTime + flyTime >= Time.time) {
            iTweenFly = true;
            iTween.MoveTo(gameObject, iTween.Hash("name", "DronePowerUpTween", "position", RandomPointInBox(area.transform.localPosition, 
                area.transform.localScale), "speed", speed, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true, "oncomplete", 
                "ToRandomPoint"));
            return;
        }
        else {
            iTweenFly = false;
            iTween.MoveTo(gameObject, iTween.Hash("name", "DronePowerUpTween", "position", endPos, "speed", 3f,"easetype",
                iTween.EaseType.easeInOutQuad, "islocal", true, "oncomplete", "OnEndPosition"));
        }
    }

    void OnEndPosition() {
        iTween.StopByName("DronePowerUpTween_2");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns a uniform point in a box of the given size around center, so size 4 on x gives x
    /// between center-2 and center+2.
    /// </summary>
    static Vector3 RandomPointInBox(Vector3 center, Vector3 size) {
        return center + new Vector3(
           (Random.value - 0.5f) * size.x,
           (Random.value - 0.5f) * size.y,
           (Random.value - 0.5f) * size.z
        );
    }

    void Update () {}
}
