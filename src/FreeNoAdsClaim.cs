/*
 * Grants the free ad removal: the button is disabled, IsFreeNoADs is set and saved, and the free
 * no-ads button refreshes and hides itself. The banner and the square are then removed, the buy
 * button is hidden and this panel fades out.
 */
using UnityEngine;

public class FreeNoAdsClaim : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Button button;
    [SerializeField] private GameObject freeNoAdsButton;
    [SerializeField] private GameObject buyNoAdsButton;

    //claim button for remove ads
    public void Claim()
    {
        button.interactable = false;
        MainValues.mainValues.IsFreeNoADs = true;
        GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
        freeNoAdsButton.GetComponent<FreeNoAdsButton>().UpdateAttention();
        AnalyticsAndAdsTelbetor.HideBanner();
        UISquareManager.uISquare.RemoveSquare();
        buyNoAdsButton.SetActive(false);
        //hide
        GetComponent<FadeInOutUI>().FadeOut();
    }
}
