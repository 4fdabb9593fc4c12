/*
 * Requests an interstitial through SDK.Inters each time the object is enabled, when _honor is ALL
 * or matches SDK.Instance._honor by int value.
 */
using UnityEngine;

public class InsterControl : MonoBehaviour
{
    //开启平台
    [Header("开启平台")]
    public Honor _honor = Honor.ALL;

    private void OnEnable()
    {
        if (_honor == Honor.ALL || (int)_honor == (int)SDK.Instance._honor)
        {
            SDK.Instance.Inters();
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
