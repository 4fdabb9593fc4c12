// The victory and defeat screens, and the in-game lose button.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        static void BuildVictory()
        {
            // The window stays active while its children are built and is switched off only at the
            // end.
            GameObject victory = Window("Victory");
            // VictoryUI is added before the buttons so their lambdas can capture it; ShowAd and
            // ShowAdFillBox run on a press, not during the build.
            VictoryUI victoryUI = victory.Add<VictoryUI>();
            GameObject fillBox = Image(victory, "Fill box", 0.3f, 0.6f, 0.7f, 0.65f);
            Field("fillBox", fillBox);
            // Here the recorded value is a Text, and in the next pair an array of two sprites,
            // rather than a GameObject as in most pairs.
            Field("fillBoxText", Label(fillBox, "Percent", "0%", 0, 0, 1, 1));
            Field("filBoxColors", new object[] { Assets.BlankSprite("fill 1"), Assets.BlankSprite("fill 2") });
            Text coins = Label(victory, "Coins for level", "", 0.3f, 0.5f, 0.7f, 0.55f);
            Field("coinsWinForLevelText", coins);
            // The video button shows its multiplier in its second child.
            GameObject adButton = Button(victory, "Claim x3 by video", () => victoryUI.ShowAd(), 0.3f, 0.3f, 0.7f, 0.35f);
            // The icon is created before the Multiplier label; swapping these two lines changes
            // the child order.
            Image(adButton, "Video icon", 0, 0, 0.2f, 1);
            Label(adButton, "Multiplier", "", 0.2f, 0, 1, 1);
            // Starts hidden over the same area as the Coins for level label.
            GameObject moneyBar = Ui("Money bar", victory, 0.3f, 0.5f, 0.7f, 0.55f).Hidden();
            Label(moneyBar, "Money", "", 0, 0, 1, 1);
            GameObject preview = Preview(victory);
            preview.Add<ShopItemRotate>();
            // The Claim and No thanks buttons share one area, as do the two video buttons, and the
            // prize pair starts hidden; the money layer and Last money label are the window's own,
            // while coinCollectPoint is the one BuildHud made.
            Set(victoryUI,
                "victoryClaimButton", Button(victory, "Claim", () => UIManager.ClaimButtonClick(), 0.3f, 0.2f, 0.7f, 0.25f),
                "victoryAdButton", adButton,
                "prizeClaimButton", Button(victory, "No thanks", () => UIManager.ClaimFillBoxNoThanks(), 0.3f, 0.2f, 0.7f, 0.25f).Hidden(),
                "prizeAdButton", Button(victory, "Get prize by video", () => victoryUI.ShowAdFillBox(), 0.3f, 0.3f, 0.7f, 0.35f).Hidden(),
                "gameManager", gameManagerObject,
                "victoryStage", Obj("Victory stage", victory),
                "shopPreviewPosition", preview,
                "moneyLayer", Ui("Money layer", victory, 0, 0, 1, 1),
                "moneyBar", moneyBar,
                "moneyStartPoint", Ui("Money start", victory),
                "coinCollectPoint", coinCollectPoint,
                "lastMoney", Label(victory, "Last money", "", 0.4f, 0.45f, 0.6f, 0.5f).gameObject,
                "goodText", Label(victory, "Hostage bonus", "", 0.3f, 0.4f, 0.7f, 0.45f));
            // SetActive is used rather than Fade.SetActiveState, so no CanvasGroup exists yet;
            // Fade adds one on its first call.
            victory.SetActive(false);
            Field("victory", victory);
        }

        static void BuildDefeat()
        {
            GameObject defeat = Panel("Game over", canvas).Hidden();
            DefeatUI defeatUI = defeat.Add<DefeatUI>();
            // Both layers fill the panel, the first-death one shown and the other hidden, and each
            // has a Restart button in the same place.
            GameObject first = Ui("First death", defeat, 0, 0, 1, 1);
            Button(first, "Restart", () => UIManager.RestartGame(), 0.3f, 0.3f, 0.7f, 0.35f);
            GameObject notFirst = Ui("Not first death", defeat, 0, 0, 1, 1).Hidden();
            GameObject skip = Button(notFirst, "Skip level by video", () => defeatUI.ShowAd(), 0.3f, 0.4f, 0.7f, 0.45f);
            Button(notFirst, "Restart", () => UIManager.RestartGame(), 0.3f, 0.3f, 0.7f, 0.35f);
            Set(defeatUI, "firstTimeDeadLayer", first, "notFirstTimeDeadLayer", notFirst, "gameManagerObject", gameManagerObject);
            Field("gameOver", defeat);
            Field("defeatAdButton", skip);

            // The in-game give-up button: the player loses the level (GameManager.KillGreenLose).
            Button(canvas, "Lose button", () => GameManager.KillGreenLose(), 0.02f, 0.65f, 0.12f, 0.7f);
        }
    }
}
