/*
 * Base class for the SDK init and login outcomes, which MarReceive forwards without any data.
 */
using UnityEngine;

public abstract class LoginListener : MonoBehaviour
{
    public abstract void InitSDKSuccessful();
    public abstract void InitSDKFail();
    public abstract void LoginSuccess();
    public abstract void LoginFail();
}
