/*
 * Sets the CanvasScaler's width/height match from the screen's aspect ratio, 0.1 s after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchCanvas : MonoBehaviour
{
    //Match width vs height
    float match = 0.5f;
    private void Start()
    {
        StartCoroutine(SetMatchAfterDelay());
    }

     private IEnumerator SetMatchAfterDelay()
    {
        yield return new WaitForSeconds(0.1f);
        // 0.5625 is 9:16, so 1080×1920 gives 0.5 and 1440×1920 gives 0.5 + (1.333 − 1) × 1.5 =
        // 1.0; taller screens fall below 0.5 and are clamped.
        match = 0.5f + ((float)Screen.width / Screen.height / 0.5625f - 1) * 1.5f;
        Debug.Log(match);
        match = Mathf.Clamp(match, 0.5f, 1f);
        GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = match;
    }
}
