/*
 * Flies one coin from its spawn point to CollectPoint. It starts in a random direction, and each
 * frame it moves at speed scaled by speedChange and turns toward the target by directionChange.
 * Within 30 units of the target it adds CoinWeight to Coins, reports it to Daily, refreshes the
 * coin text and destroys itself. CollectPoint and SetGameManager must be set before Start's
 * coroutine first runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoneyMove : MonoBehaviour
{
    private Vector3 direction = Vector3.zero;
    private GameObject collectPoint;
    
    [SerializeField] private float speed = 10f;
    [SerializeField] private AnimationCurve directionChange;
    [SerializeField] private AnimationCurve speedChange;

    [SerializeField] private float duration = 1f;
    private float startTime;

    private GameObject gameManager;
    private int coinWeight = 10;
    private float rotationSpeed = 100f;

    private MainValues mainValues;

    #region Properties
    /// <summary>
    /// Setting StartTime beforehand has no effect, because the coroutine overwrites it when it
    /// begins.
    /// </summary>
    public float StartTime { get { return startTime; } set { startTime = value; } }
    public float Speed { get { return speed; } set { speed = value; } }
    public float Duration { get { return duration; } set { duration = value; } }
    public GameObject CollectPoint { get { return collectPoint; } set { collectPoint = value; } }
    public GameObject SetGameManager { set { gameManager = value; } }
    public int CoinWeight { get { return coinWeight; } set { coinWeight = value; } }
    #endregion

    void Start()
    {
        // Int overload of Random.Range picks -10 to 9 on each axis; if both are 0 the direction is
        // zero until directionChange steers it.
        direction = new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0f).normalized;
        StartCoroutine(CoinsMoveCoroutine());

        //get random rotation
        if (Random.Range(0, 100) >= 50)
            rotationSpeed *= -1f;
    }

    //coroutine for move, smooth move and check distance
    private IEnumerator CoinsMoveCoroutine()
    {
        mainValues = gameManager.GetComponent<MainValues>();
        startTime = Time.time;
        //flag
        bool isMove = true;

        while (isMove)
        {
            //simple moving
            transform.position += direction * speed * speedChange.Evaluate((Time.time - startTime) / duration) * Time.deltaTime;
            //get direction to final point
            Vector3 finalDirection = (collectPoint.transform.position - transform.position).normalized;
            //return value between direction & finalDirection
            direction = Vector3.LerpUnclamped(direction, finalDirection, directionChange.Evaluate((Time.time - startTime) / duration));

            // Distance is checked only after a frame has passed, so the coin always moves at least
            // once.
            yield return new WaitForEndOfFrame();
            if ((collectPoint.transform.position - transform.position).magnitude <= 30f)
                isMove = false;
        }
        // Coins are credited only on arrival, so a claimed prize lands gradually, coin by coin.
        mainValues.Coins += CoinWeight;
        Daily.MoneyEarned(CoinWeight);
        gameManager.GetComponent<UIManager>().UpdateCoinText();
        //destroy
        Destroy(gameObject);
        yield return new WaitForEndOfFrame();
    }
}
