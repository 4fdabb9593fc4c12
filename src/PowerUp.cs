/*
 * Grants a speed power-up after a rewarded video. A successful video sets powerUpOffLevel three
 * levels past the current one, and GetSpeedPowerUp returns 3 below that level and 1 otherwise.
 * Enabling the window previews the player's current bullet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PowerUp : MonoBehaviour
{
    public static PowerUp obj;
    private static int powerUpDurationLevels = 3; // длительность в уровнях
    /// <summary>
    /// With 0, the bonus is inactive at every level of zero or more.
    /// </summary>
    public static int powerUpOffLevel = 0; // при каком бы уровне бонус пропал 
    private static float speedPowerUp = 3;
    public GameObject shopPreviewPosition;
    public static bool showPowerUpWindow = false;

    void Awake ()
    {
        PowerUp.obj = this;
    }

    void Start()
    {}

    void Update()
    {}

    void OnEnable()
    {
        foreach (Transform child in shopPreviewPosition.transform)
        {
            Destroy(child.gameObject);
        }
        GameObject itemPreview = Instantiate(MainValues.mainValues.GetComponent<GameManager>().GetPlayer.GetComponent<Player>().GetBullet().GetComponent<ShopItem>().ShopPreviewItem, shopPreviewPosition.transform);
        itemPreview.GetComponent<ItemView>().SelectItemView(ItemView.ItemSelected.PowerUp);
    }

    public static bool IsActive()
    {
        // Example: a video watched at level 5 sets the off level to 8, so levels 5 to 7 are
        // boosted.
        if (PowerUp.powerUpOffLevel <= MainValues.mainValues.MainLevel)
        {
            return false;
        }
        return true;
    }

    public static float GetSpeedPowerUp()
    {
        if (IsActive())
        {
            return PowerUp.speedPowerUp;
        }
        return 1;
    }

    public  void callback(bool isSuccess, int value)
    {
        if (isSuccess) {
            // A failed video leaves the off level unchanged; the window closes either way.
            PowerUp.powerUpOffLevel = MainValues.mainValues.MainLevel + PowerUp.powerUpDurationLevels;
            AnalyticsAndAdsTelbetor.SendEvent("Video_powerup");
        }
        MainValues.mainValues.GetComponent<UIManager>().ClosePowerUp();
    }

    //при нажатии на кнопку Ok
    public void PowerUpAd()
    {
        // Closes this window before requesting the video, whose result arrives in callback.
        gameObject.GetComponent<UiHelper>().SelfClose();
        // ReSharper disable once UseObjectOrCollectionInitializer
        AReward.ADData data = default(AReward.ADData);
        data.adtype = AReward.ADtype.Vides;
        data.SuccessCallback = callback;
        SDK.Instance.Video(data);
    }
}
