/*
 * Slides a UI element between its starting anchored position and endPos using iTween value tweens:
 * PopUp snaps back to the start and eases out, HideTween eases back, and each frame's value
 * reaches the RectTransform through MoveUI.
 */
using UnityEngine;

public class PopUpUI : MonoBehaviour
{
    private Vector2 startPos;
    public Vector2 endPos;
    public float time;
    public iTween.EaseType easeType;


    private void Awake()
    {
        startPos = GetComponent<RectTransform>().anchoredPosition;
    }

    private void OnDisable()
    {
        
    }

    public void PopUp()
    {
        // Snapping back first makes each PopUp play from the start, even after an interrupted
        // tween.
        GetComponent<RectTransform>().anchoredPosition = startPos;

        iTween.ValueTo(gameObject,
            iTween.Hash(
           "from", GetComponent<RectTransform>().anchoredPosition,
           "to", endPos,
           "time", time,
           "delay", 0.1f,
           "easeType", easeType,
           "onupdate", "MoveUI"
        ));
    }

    /// <summary>
    /// iTween calls this by the name given as "onupdate", passing each frame's Vector2.
    /// </summary>
    public void MoveUI(Vector2 position)
    {
        GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void HideTween()
    {
        iTween.ValueTo(gameObject,
            iTween.Hash(
           "from", GetComponent<RectTransform>().anchoredPosition,
           "to", startPos,
           "time", time,
           "delay", 0.1f,
           "easeType", easeType,
           "onupdate", "MoveUI"
        ));
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
