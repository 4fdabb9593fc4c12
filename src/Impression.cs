/*
 * Logs an impression design event with its sort and position each time it is enabled.
 */
using Garvotro;
using UnityEngine;

public class Impression : MonoBehaviour
{
    public string sort;
    public string position;


    private void OnEnable()
    {
        GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, sort, "impression", position, false, "");
    }
}
