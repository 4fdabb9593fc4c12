/*
 * Shows one of two defeat layers and logs a stage finish event and a stage fail event carrying the
 * one-based level number (MainLevel + 1). Only the repeat-death path also logs an ad impression
 * for skipping the level. A successful rewarded video started by ShowAd then skips the level
 * through UIManager.
 */
using UnityEngine;

public class DefeatUI : MonoBehaviour
{
   [SerializeField] private GameObject firstTimeDeadLayer;
   [SerializeField] private GameObject notFirstTimeDeadLayer;
   [SerializeField] private GameObject gameManagerObject;
   private GameManager gameManager;

   private void Start()
   {
       gameManager = gameManagerObject.GetComponent<GameManager>();
   }

   
       public void FirstDeath()
       {
           GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "finish", "all");
           // FirstDeath reaches MainValues through gameManagerObject rather than the cached
           // gameManager, so it does not depend on Start having run.
           GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "fail", string.Format("{0}", gameManagerObject.GetComponent<GameManager>().gameObject.GetComponent<MainValues>().MainLevel + 1));
           
           firstTimeDeadLayer.SetActive(true);
       
           notFirstTimeDeadLayer.SetActive(false);
       }

       public void NotFirstDeath()
       {
           GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "finish", "all");
           GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "fail", string.Format("{0}", gameManager.gameObject.GetComponent<MainValues>().MainLevel + 1));
           
           firstTimeDeadLayer.SetActive(false);
           
           notFirstTimeDeadLayer.SetActive(true);
           GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "SkipLevel");
       }

    
    /// <summary>
    /// Only a successful video skips the level and sends its event; a failed one leaves the defeat
    /// screen as it is.
    /// </summary>
    public void callback(bool isSuccess, int value)
    {
        if (isSuccess)
        {
            SkipLevel();
            AnalyticsAndAdsTelbetor.SendEvent("Video_skip_level");
        }
    }

    public void ShowAd()
    {
        AReward.ADData data = default(AReward.ADData);
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data);
    }

    private void SkipLevel()
   {
       gameManagerObject.GetComponent<UIManager>().SkipLevel();
   }
}
