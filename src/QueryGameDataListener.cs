/*
 * Base class for receiving the raw JSON string of an onResourceResult message.
 */
using  UnityEngine;

public abstract class QueryGameDataListener : MonoBehaviour
{
    public abstract void onResourceResult(string msg);
}
