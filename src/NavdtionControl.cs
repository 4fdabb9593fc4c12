/*
 * Asks SDK.NativeAd to show a native ad on enable and hide it on disable when _honor is ALL or
 * equals SDK.Instance._honor by int value; NativeAd itself still filters by channel code.
 */
using UnityEngine;

public class NavdtionControl : MonoBehaviour
{
    //开启平台
    [Header("开启平台")]
    public Honor _honor = Honor.ALL;

    private void OnEnable()
    {
        if (_honor == Honor.ALL || (int) _honor == (int) SDK.Instance._honor)
        {
            SDK.Instance.NativeAd("show");
        }
    }
    private void OnDisable()
    {
        if (_honor == Honor.ALL || (int)_honor == (int)SDK.Instance._honor)
        {
            SDK.Instance.NativeAd("hide");
        }
    }


    //广告显示平台
    public enum Honor
    {
        XIAOMI,
        OPPO,
        VIVO,
        HUAWEI,
        OTHER,
        ALL,
    }
}
