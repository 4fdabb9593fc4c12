/*
 * Keeps the no-ads button in step with the purchase state and applies a bought or restored no-ads
 * purchase. Update shows the button once the store listener has finished initializing and NoAds is
 * still off. Both handlers set NoAds, hide the banner and button, store the flag in PlayerPrefs
 * and save.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchase : MonoBehaviour
{
    private MainValues mainValues;
    private GameObject noAdsButton;
    // Start is called before the first frame update
    void Start()
    {
        mainValues = GameObject.Find("GameManager").GetComponent<MainValues>();
        noAdsButton = GameObject.Find("ADS_Button");
    }

    private void Update()
    {
        // The Image is only switched on here and never off, so hiding it after a purchase is left
        // to the two handlers.
        if (noAdsButton != null && MainValues.mainValues.NoAds == false && CodelessIAPStoreListener.initializationComplete == true 
            && noAdsButton.GetComponent<Image>().enabled == false)
        {
            noAdsButton.GetComponent<Image>().enabled = true;
        }
    }

    public void BoughtNoAds()
    {
        MainValues.mainValues.NoAds = true;
        AnalyticsAndAdsTelbetor.HideBanner();
        noAdsButton.GetComponent<Image>().enabled = false;

        MainValues.mainValues.gameObject.GetComponent<LoadSave>().SaveGame();
        PlayerPrefs.SetString(LoadSave.EncryptDecrypt("noads"), LoadSave.EncryptDecrypt("true"));

        MainValues.mainValues.GetComponent<LoadSave>().SaveGame();
    }
    public void RestoreNoAds()
    {
        MainValues.mainValues.NoAds = true;

        PlayerPrefs.SetString(LoadSave.EncryptDecrypt("noads"), LoadSave.EncryptDecrypt("true"));

        GameObject.Find("AppLovin").GetComponent<AppLovinMAX>().HideBanner();
        MainValues.mainValues.gameObject.GetComponent<LoadSave>().SaveGame();

        noAdsButton.GetComponent<Image>().enabled = false;

        MainValues.mainValues.GetComponent<LoadSave>().SaveGame();
    }
}
