/*
 * Serializable copy of an Adjust attribution. Its seven string fields are serialized by Unity and
 * default to empty. The constructor overwrites each of them from the SDK object.
 */
using System;
using com.adjust.sdk;

/// <summary>
/// Garvotro adjust attribution
/// </summary>
[System.Serializable]
public class GarvotroAdjustAttribution
{
    [UnityEngine.SerializeField] public string trackerToken = "";
    [UnityEngine.SerializeField] public string adgroup = "";
    [UnityEngine.SerializeField] public string creative = "";
    [UnityEngine.SerializeField] public string adid = "";
    [UnityEngine.SerializeField] public string clickLabel = "";
    [UnityEngine.SerializeField] public string network = "";
    [UnityEngine.SerializeField] public string trackerName = "";

    /// <summary>
    /// Copies each value as it is, so a null field in the attribution stays null here; a null
    /// argument throws on the first read.
    /// </summary>
    public GarvotroAdjustAttribution(AdjustAttribution attribution)
    {
        this.trackerToken = attribution.trackerToken;
        this.adgroup = attribution.adgroup;
        this.creative = attribution.creative;
        this.adid = attribution.adid;
        this.clickLabel = attribution.clickLabel;
        this.network = attribution.network;
        this.trackerName = attribution.trackerName;
    }
}
