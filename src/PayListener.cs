/*
 * Base class for purchase results: the result code, product id and order id parsed by MarReceive.
 */
using UnityEngine;

public abstract class PayListener : MonoBehaviour
{
    public abstract void PayResult(int code, string productId, string orderId);
}
