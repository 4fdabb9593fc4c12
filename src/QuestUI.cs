/*
 * View for one quest row, with setters for its name, value text, progress fill and prize. The row
 * switches between a claim button, a rewarded-ad skip button and a completed state. HideAllButtons
 * clears the prize and shows the completed text, and ShowQuestUIDef restores the icon and
 * background but neither the buttons nor the prize text.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestUI : MonoBehaviour
{
    [Header("Quest UI elements")]
    [SerializeField] private int questID;
    [SerializeField] private GameObject questOn;
    [SerializeField] private GameObject questOff;
    [SerializeField] private GameObject questText;
    [SerializeField] private GameObject questProgressBar;
    public GameObject questSkipButton;
    [SerializeField] private GameObject questClaimButton;
    [SerializeField] private GameObject questMoney;
    [SerializeField] private GameObject questNumberText;
    [SerializeField] private GameObject attention;
    [SerializeField] private GameObject moneyIcon;
    [SerializeField] private GameObject completedText;
    [SerializeField] private GameObject uiBack;

    private GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void Awake()
    {
        // Looks up the object named exactly GameManager; running in Awake makes it ready before
        // Start.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void QuestName(string text)
    {
        questText.GetComponent<Text>().text = text;
    }
    public void ShowClaimButton()
    {
        questClaimButton.SetActive(true);
        questSkipButton.SetActive(false);
    }

    public void QuestValueText(string text)
    {
        questNumberText.GetComponent<Text>().text = text;
    }

    public void ShowAdButton()
    {
        questClaimButton.SetActive(false);
        questSkipButton.SetActive(true);

        // Availability is checked only at the call, so the skip button's state is not refreshed
        // later.
        if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
            questSkipButton.GetComponent<Button>().interactable = true;
        else
            questSkipButton.GetComponent<Button>().interactable = false;

        //analytics ads view
        string placement = "Skip";
		// An impression is logged on every call, even when the skip button ends up not
		// interactable.
		GarvotroAnalyticsManager.DesignEvent(
			GarvotroLogType.GarvotroSdk,
			"Ad",
			"impression",
			placement,
			false,
			"");
    }

    public void HideAllButtons()
    {
        questClaimButton.SetActive(false);
        questSkipButton.SetActive(false);
        moneyIcon.SetActive(false);
        questMoney.GetComponent<Text>().text = "";
        uiBack.SetActive(false);
        completedText.SetActive(true);
    }

    public void ShowQuestUIDef()
    {
        moneyIcon.SetActive(true);
        uiBack.SetActive(true);
        completedText.SetActive(false);
    }

    public void SetProgressBar(float value)
    {
        // Image.fillAmount keeps values within 0 to 1.
        questProgressBar.GetComponent<Image>().fillAmount = value;
    }

    public void SetPrizeText(string prize)
    {
        // Example: "50" is shown as "+50".
        questMoney.GetComponent<Text>().text = "+" + prize;
    }

    public GameObject GetMoneyStartPosition()
    {
        // Returns the prize text object itself, so callers read its current transform rather than
        // a stored position.
        return questMoney;
    }
}
