/*
 * Spins the player container around a centre point every frame. When no camera move or shake is
 * running, it drives the main camera back to one of two fixed local poses, chosen by whether
 * GameManager has a boss level. ChangeRotation periodically reverses the spin and refreshes the
 * colour scheme. MoveUp lifts the container by one floor. The isMovingToPos flag keeps Update from
 * starting overlapping camera coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContainerMovement : MonoBehaviour
{
    //param
    int rotationSpeed = 10;
    [SerializeField] float movingUpSpeed = 10f;
    [SerializeField] Vector3 rotationVector = Vector3.down;

    [SerializeField] GameObject rotationCenter;
    [SerializeField] GameObject colorChangeObj;
    [SerializeField] GameManager gameManager;
    bool isMovingUp = false;
    public bool SetMovingUp { set {  isMovingUp = value; } }

    bool isMovingToPos = false;
    void Start()
    {
        // The online parameter replaces the default of 10. RotateAround takes degrees, so the
        // value is degrees per second.
        rotationSpeed = GarvotroUtils.OnlineParametersIntByGarvotroSDK(StaticOnlineParams.rotationSpeed);
        Debug.Log($"rotationSpeed=={rotationSpeed}");
    }

    void Update()
    {
        transform.RotateAround(rotationCenter.transform.position, rotationVector, rotationSpeed * Time.deltaTime);

        // While a camera move or shake is running the check is skipped. Otherwise a new coroutine
        // would start every frame and fight the shake.
        if (!isMovingToPos &&
            !Camera.main.gameObject.GetComponent<CameraShake>().IsShake)
        {
            // Unity's Vector3 inequality is approximate. After MoveCameraToPosition snaps exactly
            // onto the target, this check stays false and no new move starts.
            if (Camera.main.transform.localPosition != new Vector3(0, 10, 10)
            && gameManager.BossLevel == null)
            {
                Debug.Log("Camera update");
                StartCoroutine(MoveCameraToPosition(new Vector3(0, 10, 10), new Vector3(41, 180, 0)));
            }
            if (Camera.main.transform.localPosition != new Vector3(0, 3, 10)
                && gameManager.BossLevel != null)
            {
                Debug.Log("Camera update");
                StartCoroutine(MoveCameraToPosition(new Vector3(0, 3, 10), new Vector3(20, 180, 0)));
            }
        }
    }

    int rotationChange = 0;
    public void ChangeRotation()
    {
        // The first reversal happens on the sixth call. On that call the counter is 5, which is
        // above 4, so it resets to 0 and then increments to 1. After that the spin reverses every
        // fifth call, while the colour update runs on every call.
        if (rotationChange > 4)
        {
            if (rotationVector == Vector3.down)
            {
                rotationVector = Vector3.up;
            }
            else
            {
                rotationVector = Vector3.down;
            }
            rotationChange = 0;
        }
        rotationChange++;
        colorChangeObj.GetComponent<ChangeColorScheme>().UpdateWorld();
    }

    public void MoveUp(float floorHeight, float speed)
    {
        StartCoroutine(MoveUpCoroutine(floorHeight, speed));
    }

    IEnumerator MoveUpCoroutine(float floorHeight, float speed)
    {
        // The target height is fixed once at the start. The loop overshoots by up to one step and
        // then snaps to moveTo.
        Vector3 moveTo = transform.position + new Vector3(0, floorHeight, 0);
        isMovingUp = true;
        while (transform.position.y <= moveTo.y)
        {
            transform.position += transform.up * speed * Time.deltaTime;
            yield return new WaitForFixedUpdate();
            // If the game leaves InGame, the coroutine stops mid-climb. The position is not
            // snapped and isMovingUp stays true.
            if (gameManager.GameState != GameState.InGame)
            {
                yield break;
            }
        }
        transform.position = moveTo;
        isMovingUp = false;
    }

    public IEnumerator MoveCameraToPosition(Vector3 camPos, Vector3 angle)
    {
        float speed = 1f;
        // The flag is set before the first yield, so Update in the same frame already sees the
        // move in progress.
        isMovingToPos = true;
        yield return new WaitForEndOfFrame();
        float distance = (Camera.main.transform.localPosition - camPos).magnitude;

        while (distance > 0.01f)
        {
            // Each frame covers speed * deltaTime of the remaining gap, so the move eases out. At
            // 60 fps it covers about 1.7% of the gap per frame and finishes once within 0.01
            // units.
            Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, camPos, speed * Time.deltaTime);
            Camera.main.transform.localRotation = Quaternion.Euler(Vector3.Lerp(Camera.main.transform.localRotation.eulerAngles, angle, speed * Time.deltaTime));

            distance = (Camera.main.transform.localPosition - camPos).magnitude;
            yield return new WaitForEndOfFrame();
        }
        // The final snap makes the pose exact, which the Update equality checks rely on.
        Camera.main.transform.localPosition = camPos;
        Camera.main.transform.localRotation = Quaternion.Euler(angle);
        isMovingToPos = false;
        yield return new WaitForEndOfFrame();
    }
}
