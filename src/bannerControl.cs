/*
 * Shows a banner through SDK.Banner("0") when enabled and hides it with "2" when disabled, but
 * only if _honor is ALL or matches SDK.Instance._honor by enum position.
 */
using UnityEngine;

public class bannerControl : MonoBehaviour
{
    //开启平台
    [Header("开启平台")]
    public Honor _honor = Honor.ALL;

    private void OnEnable()
    {
       
        if (_honor == Honor.ALL || (int)_honor == (int)SDK.Instance._honor)
        {
            SDK.Instance.Banner("0");
        }
    }
    private void OnDisable()
    {
        if (_honor == Honor.ALL || (int)_honor == (int)SDK.Instance._honor)
        {
            SDK.Instance.Banner("2");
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
