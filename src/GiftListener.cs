/*
 * Base class for components that receive the redeem results MarReceive parses from incoming JSON.
 */
using UnityEngine;

public abstract class GiftListener : MonoBehaviour
{
    public abstract void onRedeemResult(int propNumber, string propType, string msg);
}
