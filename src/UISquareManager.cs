/*
 * Keeps a static handle to the instance that woke last and a removed flag. TryToShowSquare clears
 * the flag when the level, no-ads and free-no-ads checks allow, and RemoveSquare and ResetSquare
 * set it back; TryToShowSquare requests a banner on every call.
 */
using UnityEngine;

public class UISquareManager : MonoBehaviour
{
    public static UISquareManager uISquare;

    public Transform squareTransform;
    private bool removed = true;

    private void Awake()
    {

        uISquare = this;
        ResetSquare();

    }

    public void NotifyEndAnimation()
    {

    }

    public void ResetSquare()
    {
      
        removed = true;

    }

    public void TryToShowSquare()
    {
        Debug.Log("Show square");
        if (MainValues.mainValues.MainLevel >= 3 &&
            removed &&
            !MainValues.mainValues.NoAds &&
            !MainValues.mainValues.IsFreeNoADs)
        {
            removed = false;
        }
        SDK.Instance.Banner("0");
    }

    public void RemoveSquare()
    {
        if (removed)
        {
            return;
        }
        ResetSquare();
    }
}
