/*
 * Declares shared ad enums and ADData, the request that SDK.Video queues; its SuccessCallback
 * later receives whether the video finished, along with OperValue.
 */
using System.Linq.Expressions;
using UnityEngine;

public class AReward : MonoBehaviour
{
    //广告类型
    public enum ADtype { Banner = 0, Native, Inters, Vides };
    //操作类型
    public enum operType { Resurrection, Recharge, Buy };

    public enum SwitchValue { off, on };

    //广告数据结构
    public struct ADData
    {
        public ADtype adtype;
        public System.Action<bool, int> SuccessCallback;
        public int OperValue;
    }

}
