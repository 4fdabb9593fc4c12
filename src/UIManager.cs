/*
 * Switches the game's screen layers by game state: ShowUIfor toggles the lobby, in-game, free-key,
 * win and lose widgets, and Awake publishes the instance through the static ui field. A win starts
 * WinSequence. That coroutine shows the victory panel and then waits on the static WinSequenceNext
 * flag at each stage: coin claim, fill-box prize, chest box and random prize. Handlers such as
 * ClaimCoroutine, ClaimAndGetPrizeFillBox, ClaimFillBoxNoThanks and CloseChestBox set the flag to
 * move it on. Fill-box progress, coins and counters live in MainValues and are read and written
 * here. Other handlers open and close the shop, daily quests, daily reward and power-up windows,
 * and several of them release GameManager.StartSequenceNext.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other scripts reach this instance without holding a reference.
	/// </summary>
	public static UIManager ui;

	[Header("UI Layers")]
	[SerializeField] private GameObject victory;
	[SerializeField] private GameObject chestBox;
	[SerializeField] private GameObject gameOver;

	[SerializeField] private GameObject shop;

	[SerializeField] private GameObject gunLeft;
	[SerializeField] private GameObject gunRight;

	[SerializeField] private GameObject topHalf;

	[SerializeField] private GameObject devMenuBG;

	[SerializeField] private GameObject daily;
	[SerializeField] private GameObject dailyReward;

	[SerializeField] private GameObject randomPrize;

	[SerializeField] private GameObject powerUp;

	[Header("Small parts")]
	[SerializeField] private GameObject levelBar;
	[SerializeField] private GameObject shopButton;
	[SerializeField] private GameObject keyBar;
	[SerializeField] private GameObject lvlText;
	[SerializeField] private GameObject tutor;

	[SerializeField] private GameObject coinsText;
	[SerializeField] private GameObject coinsTextInShop;
	[SerializeField] private Text coinsWinForLevelText;

	[SerializeField] private GameObject coinClaimStartPosition;
	[SerializeField] private GameObject coinCollectPoint;
	[SerializeField] private GameObject moneyLayer;

	[SerializeField] private GameObject lastMoney;
	[SerializeField] private GameObject dailyButton;

	[SerializeField] private GameObject adsButton;

	[SerializeField] private GameObject freeKeyButton;

	[SerializeField] private GameObject upgradeWindow;

	[Header("Fill Box")]
	[SerializeField] private GameObject fillBox = default;
	[SerializeField] private Text fillBoxText = default;
	[SerializeField] private List<Sprite> filBoxColors = new List<Sprite>();
	private int selectedFillBoxColor;

	[Header("Defeat buttons")]
	[SerializeField] private GameObject defeatAdButton;

	[Header("Loading")]
	public GameObject loadingIco;

	[Header("FreeNoAds")]
	public GameObject bonusButton;
	public GameObject bonusWidget;

	GameManager gameManager;
	MainValues mainValues;
	/// <summary>
	/// WinSequence spins on this flag at each stage and clears it after each pass; setting it true
	/// lets the sequence move to its next stage.
	/// </summary>
	public static bool WinSequenceNext = false;

	public GameObject noImage, superImage,prGood;
	/// <summary>
	/// Set when the shop closes into the power-up window, so that ClosePowerUp retries the square
	/// afterwards.
	/// </summary>
	bool showSquare;
	void Awake()
	{
		ui = this;
	}

	// Start is called before the first frame update
	void Start()
	{		
		gameManager = GetComponent<GameManager>();
		mainValues = GetComponent<MainValues>();
		victory.SetActive(false);
		// The shop stays active but fully transparent rather than disabled; OpenShop later fades
		// it in and turns on raycast blocking.
		shop.SetActive(true);
		shop.GetComponent<CanvasGroup>().alpha = 0;
	}

	public void ClearUI()
	{		
		gameOver.SetActive(false);      
	}

	public void ShowOld(GameState _gameState)
	{
		ClearUI();
		if (_gameState == GameState.Lose)
		{
			gameOver.SetActive(true);
		}
	}

	/// <summary>
	/// The branches are separate tests on one value, so only the one that matches gameState runs;
	/// any other state changes nothing.
	/// </summary>
	public void ShowUIfor(GameState gameState)
	{
		if (gameState == GameState.Lobby)
		{
			SetTutorState(true);

			shopButton.SetActive(true);
			bonusButton.SetActive(true);
			// The ad button appears only when neither no-ads flag is set; the free no-ads flag is
			// read through the static MainValues.mainValues instance, not the local component.
			if (!mainValues.NoAds && !MainValues.mainValues.IsFreeNoADs)
			{
				adsButton.SetActive(true);
			}
			freeKeyButton.SetActive(true);

			if (mainValues.MainLevel >= mainValues.LevelToShowUpgradesButtons)
			{
				upgradeWindow.SetActive(true);
			}
			UpdateCoinText();
		}

		if (gameState == GameState.InGame)
		{
			bonusButton.SetActive(false);
			shopButton.SetActive(false);
			dailyButton.SetActive(false);
			adsButton.SetActive(false);
			freeKeyButton.SetActive(false);

			upgradeWindow.SetActive(false);
		}

		// Hides the same widgets as InGame except the free-key button, which keeps its current
		// state.
		if (gameState == GameState.FreeKeys)
		{
			bonusButton.SetActive(false);
			shopButton.SetActive(false);
			dailyButton.SetActive(false);
			adsButton.SetActive(false);
			upgradeWindow.SetActive(false);
		}

		if (gameState == GameState.Win)
		{
			StartCoroutine(WinSequence());
			mainValues.DeathOnOneLevel = 0;
		}

		if (gameState == GameState.Lose)
		{
			gameOver.SetActive(true);
			// DeathOnOneLevel counts losses on the current level. At 0 the first-death view shows.
			// From the second loss on, the ad button is disabled and turned back on only if a
			// rewarded video is ready. The count rises after the branch, so the first loss leaves
			// it at 1.
			if (mainValues.DeathOnOneLevel > 0)
			{
				defeatAdButton.GetComponent<Button>().interactable = false;
				gameOver.GetComponent<DefeatUI>().NotFirstDeath();
				if (AnalyticsAndAdsTelbetor.IsRewardedVideoAvailable())
				{
					defeatAdButton.GetComponent<Button>().interactable = true;
				}
			}
			else
			{
				gameOver.GetComponent<DefeatUI>().FirstDeath();
			}
			mainValues.DeathOnOneLevel++;
		}
	}

	/// <summary>
	/// Stages run in a fixed order: coin claim, then the fill-box prize if the box is full, then
	/// the chest box if Keys equals 3, then the random prize. The fill-box and chest stages each
	/// suppress the random prize. The sequence always ends with gameManager.NextLevel.
	/// </summary>
	IEnumerator WinSequence()
	{
		bool showRandomPrize = true;
		// Cleared first so that a true left over from earlier cannot skip the first wait.
		WinSequenceNext = false;

		victory.SetActive(true);
		victory.GetComponent<VictoryUI>().adClicked = false;
		lastMoney.gameObject.SetActive(true);

		victory.GetComponent<Fade>().SetActiveState(true);
		
		coinsWinForLevelText.text = "+" + mainValues.CoinsForLevel;

		victory.GetComponent<VictoryUI>().ShowVicAdButton();

		//update fill box
		StartCoroutine(UpdateFillBox());

		//Wait while player don't click on a button 
		while (!WinSequenceNext)
		{
			// This first wait ends when ClaimCoroutine finishes paying out and sets the flag;
			// UpdateFillBox animates alongside it.
			yield return new WaitForEndOfFrame();
		}
		WinSequenceNext = false;

		if (upgradeWindow.activeSelf)
		{
			upgradeWindow.GetComponent<UpgradeButtonsUI>().UpdateButtons();
		}

		//Check if fillBox == full fillBox
		if (mainValues.LevelsToFillBox[mainValues.FillBoxNumber] == mainValues.FillBoxFilled)
		{
			// The box is full when FillBoxFilled equals the target for the current FillBoxNumber.
			// After a one-second pause the prize view waits for ClaimAndGetPrizeFillBox or
			// ClaimFillBoxNoThanks.
			yield return new WaitForSeconds(1);
			victory.GetComponent<Animator>().SetTrigger("WinPrize");
			victory.GetComponent<VictoryUI>().ShowPrizeAdButton();
			showRandomPrize = false;
			while (!WinSequenceNext)
			{
				yield return new WaitForEndOfFrame();
			}
			WinSequenceNext = false;
		}

		victory.GetComponent<Fade>().SetActiveState(false);

		// The chest stage waits for CloseChestBox to set the flag, then blocks touch controls
		// again, which CloseChestBox had just released.
		if (mainValues.Keys == 3)
		{
			//Chest box
			StartCoroutine(OpenChestBox());

			showRandomPrize = false;
			while (!WinSequenceNext)
			{
				yield return new WaitForEndOfFrame();
			}
			WinSequenceNext = false;
			gameManager.GetComponent<TouchControls>().SetBlockTouchControls(true);
		}

		// Reaching the threshold resets the counter to 0. For example, LevelsWithoutAds 3 with
		// CurrentLevelsWithoutAds 3 shows the prize.
		if (showRandomPrize && mainValues.CurrentLevelsWithoutAds >= mainValues.LevelsWithoutAds)
		{
			mainValues.CurrentLevelsWithoutAds = 0;

			randomPrize.SetActive(true);
			randomPrize.GetComponent<RandomPrize>().UpdatePrize();

			randomPrize.GetComponent<Fade>().SetActiveState(true);
			while (!WinSequenceNext)
			{
				yield return new WaitForEndOfFrame();
			}
			WinSequenceNext = false;
		}

		gameManager.NextLevel();
		yield return new WaitForEndOfFrame();
	}

	public void UpdateLevelText()
	{
		// Shown one-based: MainLevel 0 displays as level 1.
		lvlText.GetComponent<Text>().text = "关卡 " + (mainValues.MainLevel + 1);
		levelBar.GetComponent<LevelBar>().SetCurrentPoint(mainValues.StageLevel);
	}

	/// <summary>
	/// If the tutorial overlay is still visible, the call counts as the player starting the level:
	/// the state switches to InGame, the in-game UI is applied and start and stage-enter events are
	/// logged before visibility changes. ShowUIfor(InGame) never calls back here, so no loop forms.
	/// </summary>
	public void SetTutorState(bool state)
	{
		if (tutor.activeSelf)
		{
			gameManager.GameState = GameState.InGame;
			ShowUIfor(GameState.InGame);

			GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Basic", "click", "start", false, "");
			GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Stage", "enter", string.Format("{0}", mainValues.MainLevel + 1), false, "");
		}
		tutor.SetActive(state);

		// prGood follows the tutorial's visibility only on the fifth level (MainLevel 4); on every
		// other level it is hidden.
		if (gameObject.GetComponent<MainValues>().MainLevel+1 == 5)
		{
			prGood.SetActive(state);
		}
        else
        {
			prGood.SetActive(false);
        }

		if (state)
		{
			shop.GetComponent<ShopUI>().BlockAdButton = false;
		}
	}

	public void UpdateCoinText()
	{
		coinsText.GetComponent<Text>().text = mainValues.Coins.ToString();

		if (upgradeWindow.activeSelf)
		{
			upgradeWindow.GetComponent<UpgradeButtonsUI>().UpdateButtons();
		}

		// coinsTextInShop is optional; when set, its parent moves onto the main coin text's
		// position so both counters line up.
		if (coinsTextInShop)
		{
			coinsTextInShop.transform.parent.gameObject.transform.position = coinsText.transform.position;
			coinsTextInShop.GetComponent<Text>().text = mainValues.Coins.ToString();
		}
	}

	/// <summary>
	/// Pays only the base CoinsForLevel, with no multiplier, and requests an interstitial through
	/// SDK.Instance.Inters.
	/// </summary>
	public void ClaimButtonClick()
	{
		victory.GetComponent<VictoryUI>().adClicked = true;
		victory.GetComponent<VictoryUI>().DisableClaimButtonsVictory();
		StartCoroutine(ClaimCoroutine(mainValues.CoinsForLevel));
		SDK.Instance.Inters();

		GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "click", "Next", false, "");
	}

	/// <summary>
	/// Every 0.07 s it spawns a coin worth coinWeight while the remainder covers one; from the
	/// sixth step on, the weight doubles each step. With 100: six coins of 10 leave 40 and the
	/// weight becomes 20, a seventh coin of 20 leaves 20 and the weight becomes 40, and the loop
	/// stops. That 20, plus gameManager.goodReward, is added to Coins directly.
	/// </summary>
	IEnumerator ClaimCoroutine(int prizeCoins)
	{
		int coinWeight = 10;
		int number = 0;

		while (prizeCoins >= coinWeight)
		{
			if (prizeCoins - coinWeight >= 0)
			{
				InstantiateCoin(coinWeight, coinClaimStartPosition.transform.position);
				prizeCoins -= coinWeight;
				coinsWinForLevelText.text = "+ " + prizeCoins;
				if (prizeCoins >= coinWeight)
				{
					lastMoney.gameObject.SetActive(false);
				}
			}
			number++;
			if (number > 5)
			{
				coinWeight *= 2;
			}
			yield return new WaitForSeconds(0.07f);
		}

		lastMoney.gameObject.SetActive(false);
		prizeCoins += gameManager.goodReward;
		if (prizeCoins != 0)
		{
			mainValues.Coins += prizeCoins;
			Daily.MoneyEarned(prizeCoins);
			coinsWinForLevelText.text = "+ 0";
			lastMoney.gameObject.SetActive(false);
		}

		//wait some seconds and let player to see hollow coin text
		yield return new WaitForSeconds(1);
		// Releases the first wait in WinSequence one second after the payout.
		WinSequenceNext = true;
	}

	void InstantiateCoin(int coinWeight, Vector3 position)
	{
		// Loads the coin prefab from Resources on every call and parents it under moneyLayer;
		// MoneyMove receives the weight, the game manager object and the collect target.
		GameObject coin = (GameObject)Instantiate(Resources.Load("Evvadex/UI/Money"), moneyLayer.transform);
		coin.transform.position = position;
		coin.GetComponent<MoneyMove>().CoinWeight = coinWeight;
		coin.GetComponent<MoneyMove>().SetGameManager = gameManager.transform.gameObject;
		coin.GetComponent<MoneyMove>().CollectPoint = coinCollectPoint;
	}

	/// <summary>
	/// Counts this win toward the current box, then animates the text and bar from LastFillPercent
	/// up to the new percentage at 20 points per second.
	/// </summary>
	IEnumerator UpdateFillBox()
	{
		int maxFill = mainValues.LevelsToFillBox[mainValues.FillBoxNumber];
		mainValues.FillBoxFilled++;
		// Both operands are int, so this is integer division. With maxFill 3 and two levels filled
		// it gives 33 * 2 = 66, so a full box can stop short of 100; the check after the loop sets
		// the text and the bar to 100 then.
		float fillPercent = 100 / maxFill * mainValues.FillBoxFilled;
		float fillSpeed = 20.0f;
		float filled = mainValues.LastFillPercent;
		fillBoxText.text = Mathf.RoundToInt(filled) + "%";
		fillBox.GetComponent<Image>().fillAmount = filled / 100;
		yield return new WaitForSeconds(0.7f);
		// The loop ends only because filled is clamped to fillPercent once it reaches it, which
		// makes the comparison exact.
		while (filled != fillPercent)
		{
			filled += fillSpeed * Time.deltaTime;
			fillBoxText.text = Mathf.RoundToInt(filled) + "%";
			fillBox.GetComponent<Image>().fillAmount = filled / 100;
			yield return new WaitForFixedUpdate();
			if (filled >= fillPercent)
			{
				filled = fillPercent;
			}
		}
		if (mainValues.LevelsToFillBox[mainValues.FillBoxNumber] == mainValues.FillBoxFilled)
		{
			fillPercent = 100;
			fillBoxText.text = 100 + "%";
			fillBox.GetComponent<Image>().fillAmount = 1;
		}
		// Stored so the next win's animation starts where this one stopped; after a full box it
		// stays 100 until a claim or a decline resets it to 0.
		mainValues.LastFillPercent = Mathf.RoundToInt(fillPercent);
		yield return new WaitForFixedUpdate();
	}

	/// <summary>
	/// Runs the same coin payout with CoinsForLevel multiplied by the victory panel's claimValue.
	/// </summary>
	public void ClaimAfterAdMoney(int goodReward = 0)
	{
		StartCoroutine(ClaimCoroutine(mainValues.CoinsForLevel * victory.GetComponent<VictoryUI>().claimValue));
	}

	/// <summary>
	/// With an epic gun queued, every gun is deactivated and the next queued epic gun is equipped,
	/// opened and made active. The box then moves to its next target and WinSequenceNext is set.
	/// With the queue empty, VictoryUI.GetMoneyFromFillBox handles the reward and this method
	/// leaves the flag alone.
	/// </summary>
	public void ClaimAndGetPrizeFillBox()
	{
		if (mainValues.EpicGunsQueue.Count != 0)
		{
			//watch ad and open gun
			int gunPrizeNumber;

			// Indexes EpicGunsList with ClassicGunsList's count, so it needs at least as many epic
			// entries as classic ones.
			for (int i = 0; i < mainValues.ClassicGunsList.Count; i++)
			{
				mainValues.EpicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
				mainValues.ClassicGunsList[i].GetComponent<ShopItem>().ItemActive = false;
			}
			for (int i = 0; i < mainValues.LegendaryGunsList.Count; i++)
			{
				mainValues.LegendaryGunsList[i].GetComponent<ShopItem>().ItemActive = false;
			}

			gunPrizeNumber = mainValues.EpicGunsQueue.Dequeue();
			gameManager.GetPlayer.GetComponent<Player>().ChangeGuns(mainValues.EpicGunsList[gunPrizeNumber]);
			mainValues.EpicGunsList[gunPrizeNumber].GetComponent<ShopItem>().ItemOpen = true;
			mainValues.EpicGunsList[gunPrizeNumber].GetComponent<ShopItem>().ItemActive = true;

			AnalyticsAndAdsTelbetor.SendEvent("Gun_purchased_e", (gunPrizeNumber + 1).ToString());

			mainValues.FillBoxFilled = 0;
			mainValues.LastFillPercent = 0;
			mainValues.FillBoxNumber++;
			// Wraps after the last target: with three targets FillBoxNumber runs 0, 1, 2, 0.
			if (mainValues.FillBoxNumber + 1 > mainValues.LevelsToFillBox.Count)
			{
				mainValues.FillBoxNumber = 0;
			}
			victory.GetComponent<Fade>().SetActiveState(false);
			WinSequenceNext = true;
        }
        else
        {
			//watch ad and claim money
			victory.GetComponent<VictoryUI>().GetMoneyFromFillBox();
        }
	}

	public void ClaimFillBoxNoThanks()
	{
		//Move number of gun
		if (mainValues.EpicGunsQueue.Count != 0)
		{
			// Declining moves the front gun to the back of the queue, so the same gun comes up
			// again next only when it is the only one.
			int gun = mainValues.EpicGunsQueue.Dequeue();
			mainValues.EpicGunsQueue.Enqueue(gun);
		}
		
		//clear fill box
		mainValues.FillBoxFilled = 0;
		mainValues.LastFillPercent = 0;
		mainValues.FillBoxNumber++;
		if (mainValues.FillBoxNumber + 1 > mainValues.LevelsToFillBox.Count)
		{
			mainValues.FillBoxNumber = 0;
		}
		victory.GetComponent<Fade>().SetActiveState(false);
		WinSequenceNext = true;
	}

	public void AddNewKey()
	{
		keyBar.GetComponent<KeyBar>().AddNewKey();
	}

	public void UpdateKeysBar()
	{
		keyBar.GetComponent<KeyBar>().UpdateKeys();
	}

	/// <summary>
	/// Opens the chest outside the win sequence and removes the UISquareManager square first.
	/// </summary>
	public void OpenChestBoxC()
    {
		StartCoroutine(OpenChestBox());
		UISquareManager.uISquare.RemoveSquare();
	}

	public IEnumerator OpenChestBox()
	{
		keyBar.SetActive(false);
		levelBar.SetActive(false);
		chestBox.SetActive(true);
		chestBox.GetComponent<Fade>().SetActiveState(true);
		yield return new WaitForSeconds(0.1f);
		chestBox.GetComponent<ChestBox>().GetNewPrize();
		chestBox.GetComponent<ChestBox>().UpdateKeys();
		chestBox.GetComponent<ChestBox>().ActivateAllBoxes();

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// With key false the chest and its fade are left alone, but the bars return and
	/// WinSequenceNext is set in every case. A chest opened through free keys also restores the
	/// lobby UI and clears that flag.
	/// </summary>
	public void CloseChestBox(bool key = true)
	{
		gameManager.GetComponent<TouchControls>().SetBlockTouchControls(false);
		if (key)
		{
			chestBox.GetComponent<ChestBox>().CloseChest();
			chestBox.GetComponent<Fade>().SetActiveState(false);
		}
		keyBar.SetActive(true);
		levelBar.SetActive(true);
		keyBar.GetComponent<KeyBar>().UpdateKeys();
		WinSequenceNext = true;
		if (FreeKeysButton.freeKeysOpenChestBox)
		{
			ShowUIfor(GameState.Lobby);
			FreeKeysButton.freeKeysOpenChestBox = false;
		}
	}

	public void RestartGame()
	{
		gameOver.SetActive(false);
		gameManager.RestartGame();
	}

	public void SkipLevel()
	{
		gameOver.SetActive(false);
		mainValues.DeathOnOneLevel = 0;
		gameManager.GameState = GameState.Win;
		ShowUIfor(gameManager.GameState);
	}

	public void OpenShop()
	{
		UISquareManager.uISquare.RemoveSquare();
		// The second entry of Camera.allCameras draws the skybox while the shop is open; CloseShop
		// switches it back to a solid colour 0.3 s after closing, through Invoke.
		Camera.allCameras[1].clearFlags = CameraClearFlags.Skybox;
		shop.SetActive(true);
		shop.GetComponent<Fade>().SetActiveState(true);
		gameManager.gameObject.GetComponent<TouchControls>().SetBlockTouchControls(true);
		shop.GetComponent<CanvasGroup>().blocksRaycasts = true;
		shop.GetComponent<ShopUI>().OpenGunsTab();
		gameManager.GetComponent<TouchControls>().SetBlockTouchControls(true);
		ShopUI.shopOpen = true;

		GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "User-Processes", "click", "Shop", false, "");

	}

	public void CloseShop()
	{
		shop.GetComponent<CanvasGroup>().blocksRaycasts = false;
		gameManager.GetComponent<TouchControls>().SetBlockTouchControls(false);
		shop.GetComponent<Fade>().SetActiveState(false);

		Invoke("SetCameraSolid", 0.3f);

		ShopUI.shopOpen = false;
		// A pending power-up window opens 0.3 s after the shop closes, and the square waits for
		// ClosePowerUp; with none pending, the square is tried at once.
		if (PowerUp.showPowerUpWindow)
		{
			StartCoroutine(OpenPowerUpLater(0.3f));
			PowerUp.showPowerUpWindow = false;
			showSquare = true;
		}
        else
        {
			UISquareManager.uISquare.TryToShowSquare();
		}
	}

	void SetCameraSolid()
    {
		Camera.allCameras[1].clearFlags = CameraClearFlags.SolidColor;
	}

	public void UpdateShopAttention()
	{
		shop.GetComponent<ShopUI>().UpdateAttentionIcons();
	}

	/// <summary>
	/// Alpha moves by 4 per second of frame time, so a full fade takes about 0.25 s; the loop stops
	/// once alpha reads exactly the target. FadeOutObject mirrors this down to 0.
	/// </summary>
	public IEnumerator FadeInObject(GameObject _obj)
	{
		int NeedAlpha = 1;
		float Speed = 4.0f;
		while (_obj.GetComponent<CanvasGroup>().alpha != NeedAlpha)
		{
			_obj.GetComponent<CanvasGroup>().alpha += Speed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}

	public IEnumerator FadeOutObject(GameObject _obj)
	{
		int NeedAlpha = 0;
		float Speed = 4.0f;
		while (_obj.GetComponent<CanvasGroup>().alpha != NeedAlpha)
		{
			_obj.GetComponent<CanvasGroup>().alpha -= Speed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Applies only from LevelToShowDaily on. When no quests were set up for the day, new ones are
	/// made, the window opens, StartSequenceNext is cleared to hold the start sequence, and the
	/// game is saved. A pending lobby request opens the window the same way, and CloseDaily
	/// releases the sequence again.
	/// </summary>
	public void CheckShowDaily()
	{
		if (mainValues.MainLevel >= mainValues.LevelToShowDaily)
		{
			dailyButton.SetActive(true);
			if (Daily.initQuestsForDay == 0)
			{
				Daily.InitNewQuests();
				ShowDaily();
				GameManager.StartSequenceNext = false;
				gameManager.GetComponent<LoadSave>().SaveGame();
			}
			Daily.AttentionCheck();
			if (Daily.showDailyWindowInLobby)
			{
				Daily.showDailyWindowInLobby = false;
				GameManager.StartSequenceNext = false;
				ShowDaily();
			}
		}
	}

	public void ShowDaily()
	{
		UISquareManager.uISquare.RemoveSquare();
		daily.SetActive(true);
		daily.GetComponent<Fade>().SetActiveState(true);
		daily.GetComponent<Daily>().UpdateQuestUI();

		GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "User-Processes", "click", "Daily", false, "");

	}

	public void CloseDaily()
	{
		Daily.AttentionCheck();
		daily.GetComponent<Fade>().SetActiveState(false);
		Daily.showDailyWindowInLobby = false;
		upgradeWindow.GetComponent<UpgradeButtonsUI>().UpdateButtons();
		UISquareManager.uISquare.TryToShowSquare();
		GameManager.StartSequenceNext = true;
	}

	/// <summary>
	/// With no reward due, StartSequenceNext is released at once; otherwise CloseDailyReward
	/// releases it. CloseOnlyDailyReward hides the window without releasing it.
	/// </summary>
	public void ShowDailyReward()
	{
		DailyReward.CheckIfToShow();
		if (DailyReward.showDailyReward)
		{
			dailyReward.SetActive(true);
			dailyReward.GetComponent<Fade>().SetActiveState(true);
			dailyReward.GetComponent<DailyReward>().UpdateUI();
		}
		else
			GameManager.StartSequenceNext = true;
	}

	public void CloseDailyReward()
	{
		dailyReward.GetComponent<Fade>().SetActiveState(false);
		DailyReward.showDailyReward = false;
		GameManager.StartSequenceNext = true;
	}

	public void CloseOnlyDailyReward()
	{
		dailyReward.GetComponent<Fade>().SetActiveState(false);
		DailyReward.showDailyReward = false;
	}

	public IEnumerator OpenPowerUpLater(float timeout)
	{

		yield return new WaitForSeconds(timeout);
		OpenPowerUp();
	}

	public void OpenPowerUp()
	{
		powerUp.SetActive(true);
		powerUp.GetComponent<Fade>().SetActiveState(true);
		topHalf.SetActive(false);

		// If the tutorial overlay is visible, this runs SetTutorState's start-level branch, which
		// switches the state to InGame and logs the start events.
		SetTutorState(false);
		shopButton.SetActive(false);
		adsButton.SetActive(false);
		freeKeyButton.SetActive(false);
		upgradeWindow.SetActive(false);

		AnalyticsAndAdsTelbetor.SendEvent("powerup_window_open");

		GarvotroAnalyticsManager.DesignEvent(GarvotroLogType.GarvotroSdk, "Ad", "impression", "Ignite", false, "");
	}

	/// <summary>
	/// Restores the lobby widgets under the same conditions as ShowUIfor(Lobby), except that the
	/// free no-ads flag comes from the local component, and then releases StartSequenceNext.
	/// </summary>
	public void ClosePowerUp()
	{
		powerUp.GetComponent<Fade>().SetActiveState(false);
		SetTutorState(true);
		topHalf.SetActive(true);

		shopButton.SetActive(true);
		if (!mainValues.NoAds && !mainValues.IsFreeNoADs)
		{
			adsButton.SetActive(true);
		}
		freeKeyButton.SetActive(true);
		if (mainValues.MainLevel >= mainValues.LevelToShowUpgradesButtons)
		{
			upgradeWindow.SetActive(true);
		}
		if (showSquare)
        {
			showSquare = false;
			UISquareManager.uISquare.TryToShowSquare();
		}		
		GameManager.StartSequenceNext = true;
	}

	/// <summary>
	/// Moves the single shared loading icon under parent and centres it there; hiding it leaves it
	/// under its last parent.
	/// </summary>
	public void LoadingIcon(Transform parent, bool isActive)
	{
		loadingIco.SetActive(isActive);
		if (isActive)
		{
			loadingIco.transform.parent = parent;
			loadingIco.GetComponent<RectTransform>().localPosition = Vector3.zero;
		}
	}

	public void AddViewToFreeNoAds(int value)
	{
		// The free no-ads panel counts each watched video, also while it is hidden.
		for (int i = 0; i < value; i++) FindObjectOfType<FreeNoAds>(true).Add();
	}
}
