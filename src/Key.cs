/*
 * Animates a key toward the top-right of the screen once a rocket hits it, shrinking it as it
 * closes in. It then reports the key to GameManager and destroys itself. The GameManager is found
 * by object name in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Key : MonoBehaviour
{
    GameManager gameManager;
    bool isMove;

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void HitByRocket()
    {
        // isMove blocks repeated hits from starting a second flight, and so from counting the key
        // twice.
        if(isMove == false)
        {
            StartCoroutine(MoveToCollectPoint());
        }
    }

    IEnumerator MoveToCollectPoint()
    {
        isMove = true;
        float speed = 10f;
        // The initial distance is measured to the viewport corner (1,1), while the flight aims at
        // (0.9,0.9). The scale below therefore starts a little under 1. Viewport z = 1 places both
        // points one unit in front of the camera.
        float distance = (Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 1)) - transform.position).magnitude;
        bool stopScale = false;

        while (isMove)
        {
            Vector3 direction = Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0.9f, 1)) - transform.position;
            transform.position += direction.normalized * speed * Time.deltaTime;
            if(stopScale == false)
            {
                // The scale is the remaining distance divided by the initial distance; for
                // example, half the way left gives 0.5. Shrinking freezes once the scale reaches
                // 0.1 or below.
                float scale = (100 * direction.magnitude / distance) / 100;
                gameObject.transform.localScale = new Vector3(scale, scale, scale);
                if (scale <= 0.1f)
                {
                    stopScale = true;
                }
            }
            yield return new WaitForEndOfFrame();
            // A squared distance of 0.03 is about 0.17 units. The target is recomputed every
            // frame, so it follows a moving camera.
            if (direction.sqrMagnitude <= 0.03f)
            {
                isMove = false;
            }
        }

        gameManager.AddNewKey();
        Destroy(gameObject);
        
        yield return new WaitForEndOfFrame();
    }
}
