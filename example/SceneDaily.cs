// The daily quests window and the login reward window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>
        /// Builds the daily quests window on the canvas and registers it with Field under "daily".
        /// The three quest rows and the main prize panel each get their own component, and both
        /// components share one coin layer. The "Daily button/ATTENTION_Daily" child and
        /// coinCollectPoint must already exist: if Find returns null, the .gameObject access
        /// throws.
        /// </summary>
        static void BuildDaily()
        {
            // The daily button's badge (made in BuildHud) stays on; Daily.AttentionCheck switches its image.
            GameObject attention = canvas.transform.Find("Daily button/ATTENTION_Daily").gameObject;
            attention.SetActive(true);
            attention.GetComponent<Image>().sprite = Assets.BlankSprite("attention");
            // The object is active but its Image is disabled, so the badge draws nothing until the
            // Image is enabled. The blank "attention" sprite is already in place by then.
            attention.GetComponent<Image>().enabled = false;

            // The main prize is made before its window, so that its Start (which resets its layouts)
            // runs before Daily's Start fills them on the window's first showing.
            GameObject mainPrize = Ui("Main prize", canvas, 0.05f, 0.1f, 0.95f, 0.25f);
            DailyMainPrize prize = mainPrize.Add<DailyMainPrize>();
            GameObject daily = Window("DAYLY_window").Hidden();
            // SetParent is called with worldPositionStays false, so the anchors given to Ui stay
            // relative to the new parent. The 0.05–0.95 by 0.1–0.25 box therefore lands inside the
            // window instead of keeping its place on the canvas.
            mainPrize.transform.SetParent(daily.transform, false);
            Daily dailyUI = daily.Add<Daily>();
            Label(daily, "Title", "每日任务", 0.3f, 0.9f, 0.7f, 0.95f);
            List<object> quests = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                // Each row steps down by 0.15. Row 0 spans y 0.6–0.73, row 1 spans 0.45–0.58 and
                // row 2 spans 0.3–0.43. That makes each row 0.13 tall with a 0.02 gap, all above
                // the main prize at 0.1–0.25.
                GameObject row = Ui("Quest " + (i + 1), daily, 0.05f, 0.6f - i * 0.15f, 0.95f, 0.73f - i * 0.15f);
                // The closures below capture id, a fresh copy on each pass. Capturing the loop
                // variable i instead would make every row's Skip and Claim buttons pass 3 once the
                // loop ends.
                int id = i;
                GameObject back = Image(row, "Back", 0, 0, 1, 1);
                GameObject money = Image(row, "Money icon", 0.6f, 0.5f, 0.65f, 1);
                money.GetComponent<Image>().sprite = Assets.BlankSprite("coin");
                // The arguments after the component type alternate between field name and value.
                // questID gets the same index the row's buttons pass to Daily.
                QuestUI quest = row.Add<QuestUI>(
                    "questID", i,
                    "questOn", Ui("On", row),
                    "questOff", Ui("Off", row).Hidden(),
                    "questText", Label(row, "Text", "", 0, 0.5f, 0.6f, 1).gameObject,
                    "questProgressBar", Image(row, "Progress", 0, 0, 0.6f, 0.2f),
                    "questSkipButton", Button(row, "Skip by video", () => dailyUI.SkipQuestAd(id), 0.7f, 0, 1, 0.5f),
                    "questClaimButton", Button(row, "Claim", () => dailyUI.ClaimQuestPrize(id), 0.7f, 0.5f, 1, 1),
                    "questMoney", Label(row, "Prize", "", 0.65f, 0.5f, 0.7f, 1).gameObject,
                    "questNumberText", Label(row, "Progress text", "", 0, 0.2f, 0.6f, 0.5f).gameObject,
                    "attention", Image(row, "Attention").Hidden(),
                    "moneyIcon", money,
                    "completedText", Label(row, "Completed", "完成", 0.7f, 0, 1, 1).gameObject.Hidden(),
                    "uiBack", back);
                // The order of this list becomes the order of questUis, so position i holds the
                // row with questID i.
                quests.Add(quest);
            }

            // The main prize was parented before the title and the rows were added. Moving it to
            // the last sibling makes it draw above them, not under them.
            mainPrize.transform.SetAsLastSibling();
            GameObject inProgress = Ui("In progress", mainPrize, 0, 0, 1, 1);
            // Both layouts fill the same rect. The claim layout starts hidden, and DailyMainPrize
            // gets both so it can switch between them.
            GameObject claim = Ui("Claim layout", mainPrize, 0, 0, 1, 1).Hidden();
            // This one button is handed to the prize twice below, as mainClaimAdButton and as
            // claimPrizeButton, so both fields refer to the same object.
            GameObject claimButton = Button(claim, "Claim gun by video", () => prize.ClaimGunAd(), 0.6f, 0, 1, 1);
            GameObject coins = Image(mainPrize, "Money", 0.4f, 0, 0.6f, 1);
            coins.GetComponent<Image>().sprite = Assets.BlankSprite("coins");
            GameObject gunClaimed = Window("Daily prize claimed").Hidden();
            gunClaimed.Add<UiHelper>();
            Label(gunClaimed, "Text", "获得传说大炮", 0.3f, 0.5f, 0.7f, 0.55f);
            // Continue looks up the UiHelper added two lines above and closes this window through
            // it.
            Button(gunClaimed, "Continue", () => gunClaimed.GetComponent<UiHelper>().SelfClose(), 0.35f, 0.3f, 0.65f, 0.37f);
            Set(prize,
                "mainProgressBar", Image(inProgress, "Progress", 0, 0, 0.6f, 0.3f),
                "mainClaimAdButton", claimButton,
                "mainQuestNumberText", Label(inProgress, "Quests done", "", 0, 0.3f, 0.6f, 1).gameObject,
                "inProgressLayout", inProgress,
                "claimLayout", claim,
                "claimPrizeButton", claimButton,
                "shopPreviewPosition", Preview(mainPrize).Add<ShopItemRotate>().gameObject,
                "claimPrizeLayout", gunClaimed,
                "tomorrowText", Label(mainPrize, "Tomorrow", "明天再来", 0, 0, 0.6f, 1).gameObject,
                "money", coins,
                "coinClaimStartPosition", Ui("Coin start", mainPrize),
                "coinCollectPoint", coinCollectPoint);
            // Set assigns named fields on a component that already exists. Here questUis receives
            // the QuestUI array in row order.
            Set(dailyUI,
                "questUis", quests.ToArray(),
                "timeLeft", Label(daily, "Time left", "", 0.3f, 0.85f, 0.7f, 0.9f).gameObject,
                "coinCollectPoint", coinCollectPoint,
                "mainPrize", mainPrize);
            Button(daily, "Close", () => UIManager.CloseDaily(), 0.85f, 0.9f, 0.98f, 0.95f);
            // Coins fly over the window, and on to the coins bar after it closes.
            GameObject coinLayer = Ui("Daily money layer", canvas, 0, 0, 1, 1);
            // Daily and DailyMainPrize get the same layer, so coins from a quest claim and coins
            // from the main prize fly on one overlay.
            Set(dailyUI, "moneyLayer", coinLayer);
            Set(prize, "moneyLayer", coinLayer);
            Field("daily", daily);
        }

        /// <summary>
        /// Builds the login reward window with three day columns. All field pairs are collected in
        /// one list and assigned to DailyReward in a single Set at the end.
        /// </summary>
        static void BuildDailyReward()
        {
            GameObject window = Window("Daily reward").Hidden();
            DailyReward reward = window.Add<DailyReward>();
            Label(window, "Title", "每日奖励", 0.3f, 0.9f, 0.7f, 0.95f);
            GameObject timeButton = Ui("Time button", window, 0.3f, 0.2f, 0.7f, 0.3f);
            // The entries alternate name and value. Every later AddRange appends whole pairs,
            // which keeps that alternation intact.
            List<object> fields = new List<object>
            {
                "nextRewardTimeText", Label(window, "Next reward time", "", 0.3f, 0.8f, 0.7f, 0.85f),
                "nextRewardTimeTextII", Label(timeButton, "Countdown", "", 0, 0, 1, 1),
                "timeButton", timeButton,
            };
            string[] names = { "First", "Second", "Third" };
            // Only the first two days have a prize label wired to the component. The null for day
            // three selects the fixed-text branch below.
            string[] prizes = { "prizeFirst", "prizeSecond", null };
            for (int i = 0; i < 3; i++)
            {
                // The id is 1-based. It names "Day 1".."Day 3", day1Soon and day1ClaimButton, and
                // it is what ClaimReward receives. A fresh copy per pass keeps each button's
                // value.
                int id = i + 1;
                // Columns step by 0.32: day 1 spans x 0.05–0.3, day 2 spans 0.37–0.62 and day 3
                // spans 0.69–0.94.
                GameObject day = Ui("Day " + id, window, 0.05f + i * 0.32f, 0.4f, 0.3f + i * 0.32f, 0.7f);
                Label(day, "Name", "第" + id + "天", 0, 0.8f, 1, 1);
                GameObject on = Ui("On", day, 0, 0.3f, 1, 0.8f);
                if (prizes[i] != null)
                {
                    fields.AddRange(new object[] { prizes[i], Label(on, "Prize", "", 0, 0, 1, 1) });
                }
                else
                {
                    Label(on, "Prize", "传说大炮", 0, 0, 1, 1);
                }
                // The field names mix both spellings. For i = 0 they are dayFirstOn,
                // dayFirstClaimed, day1Soon and day1ClaimButton. The Claimed, Soon and Claim
                // objects all share the bottom 0–0.3 of the day.
                fields.AddRange(new object[]
                {
                    "day" + names[i] + "On", on,
                    "day" + names[i] + "Claimed", Label(day, "Claimed", "已领取", 0, 0, 1, 0.3f).gameObject.Hidden(),
                    "day" + id + "Soon", Label(day, "Soon", "即将", 0, 0, 1, 0.3f).gameObject.Hidden(),
                    "day" + id + "ClaimButton", Button(day, "Claim", () => reward.ClaimReward(id), 0, 0, 1, 0.3f).Hidden(),
                });
            }
            // The day three prize is told in a window that closes on to the lobby's next step.
            GameObject gunClaimed = Window("Login prize claimed").Hidden();
            gunClaimed.Add<UiHelper>();
            Label(gunClaimed, "Text", "获得传说大炮", 0.3f, 0.5f, 0.7f, 0.55f);
            Button(gunClaimed, "Continue", () => gunClaimed.GetComponent<UiHelper>().SelfCloseAndSequence(), 0.35f, 0.3f, 0.65f, 0.37f);
            fields.AddRange(new object[]
            {
                "mainPrize", Resources.Load("Evvadex/ShopItems/Guns/Legendary/Cannon_legendary_1"),
                "shopPreviewPosition", Preview(window).Add<ShopItemRotate>().gameObject,
                "moneyLayer", Ui("Reward money layer", canvas, 0, 0, 1, 1),
                "coinCollectPoint", coinCollectPoint,
                "claimPrizeLayout", gunClaimed,
            });
            // A single Set assigns every collected pair, including the day fields built in the
            // loop.
            Set(reward, fields.ToArray());
            Button(window, "Close", () => UIManager.CloseDailyReward(), 0.85f, 0.9f, 0.98f, 0.95f);
            Field("dailyReward", window);
        }
    }
}
