/*
 * Keeps the free no-ads button's attention marker in step with the prizes. The marker is lit when
 * any of the first six stages is reached but unclaimed, and it is refreshed on enable and by
 * FreeNoAds and FreeNoAdsClaim.
 */
using UnityEngine;

public class FreeNoAdsButton : MonoBehaviour
{
    [SerializeField] private GameObject attention;

    private void OnEnable()
    {
        UpdateAttention();
    }

    //method for update attention icon on button
    public void UpdateAttention()
    {
        if (MainValues.mainValues.IsFreeNoADs)
        {
            // The button hides itself once the reward is taken, but the method goes on and still
            // updates the marker.
            gameObject.SetActive(false);
        }
        //flag
        bool hasUnclaimedPrize = false;
        // The fixed count of 6 needs Stage and ClaimPrize to hold at least six entries, and unlike
        // FreeNoAds it includes index 5.
        for (int i = 0; i < 6; i++)
        {
            if (MainValues.mainValues.CountFreeNoADs >= MainValues.mainValues.Stage[i] && !MainValues.mainValues.ClaimPrize[i])
            {
                hasUnclaimedPrize = true;
            }
        }
        //show attention
        attention.SetActive(hasUnclaimedPrize);
    }
}
