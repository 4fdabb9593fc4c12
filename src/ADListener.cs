/*
 * Base class for components that receive the rewarded-video result codes forwarded by MarReceive.
 */
using UnityEngine;

public abstract class ADListener: MonoBehaviour
{
    public abstract void RewardVideo(string code);
}
