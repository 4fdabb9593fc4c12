/*
 * Keeps this object's Button clickable only while a rewarded video is available. It sets the state
 * when enabled, then follows MainValues.AdsStateChanged until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsButtons : MonoBehaviour
{
    private void OnEnable()
    {
        MainValues.AdsStateChanged += ChangeButtonState;
        ChangeButtonState(AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable());
    }

    private void OnDisable()
    {
        // Unsubscribing stops the event from reaching a disabled or destroyed button.
        MainValues.AdsStateChanged -= ChangeButtonState;
    }

    private void ChangeButtonState(bool value)
    {
        if (value)
        {
            this.GetComponent<Button>().interactable = true;
        }
        else
        {
            this.GetComponent<Button>().interactable = false;
        } 
    }
}
