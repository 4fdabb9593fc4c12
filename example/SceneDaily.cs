// The daily quests window and the login reward window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Builder;

namespace Example
{
    public static partial class Scene
    {
        static void BuildDaily()
        {
            GameObject daily = Window("DAYLY_window").Hidden();
            Daily dailyUI = daily.Add<Daily>();
            List<object> quests = new List<object>();
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Ui("Quest " + (i + 1), daily, 0.05f, 0.6f - i * 0.15f, 0.95f, 0.73f - i * 0.15f);
                int id = i;
                QuestUI quest = row.Add<QuestUI>(
                    "questID", i,
                    "questOn", Obj("On", row),
                    "questOff", Obj("Off", row).Hidden(),
                    "questText", Label(row, "Text", "", 0, 0.5f, 0.6f, 1).gameObject,
                    "questProgressBar", Image(row, "Progress", 0, 0, 0.6f, 0.2f),
                    "questSkipButton", Button(row, "Skip by video", () => dailyUI.SkipQuestAd(id), 0.65f, 0, 1, 0.5f),
                    "questClaimButton", Button(row, "Claim", () => dailyUI.ClaimQuestPrize(id), 0.65f, 0.5f, 1, 1),
                    "questMoney", Label(row, "Prize", "", 0.6f, 0.5f, 0.65f, 1).gameObject,
                    "questNumberText", Label(row, "Progress text", "", 0, 0.2f, 0.6f, 0.5f).gameObject,
                    "attention", Image(row, "Attention").Hidden(),
                    "moneyIcon", Image(row, "Money icon"),
                    "completedText", Label(row, "Completed", "完成", 0.65f, 0, 1, 1).gameObject.Hidden(),
                    "uiBack", Image(row, "Back"));
                quests.Add(quest);
            }
            GameObject mainPrize = Ui("Main prize", daily, 0.05f, 0.1f, 0.95f, 0.25f);
            DailyMainPrize prize = mainPrize.Add<DailyMainPrize>();
            GameObject inProgress = Ui("In progress", mainPrize, 0, 0, 1, 1);
            GameObject claim = Ui("Claim layout", mainPrize, 0, 0, 1, 1).Hidden();
            Set(prize,
                "mainProgressBar", Image(inProgress, "Progress"),
                "mainClaimAdButton", Button(claim, "Claim gun by video", () => prize.ClaimGunAd(), 0, 0, 1, 1),
                "mainQuestNumberText", Label(inProgress, "Quests done", "", 0, 0, 1, 1).gameObject,
                "inProgressLayout", inProgress,
                "claimLayout", claim,
                "claimPrizeButton", Obj("Claim prize", claim),
                "shopPreviewPosition", Preview(mainPrize),
                "claimPrizeLayout", Window("Daily prize claimed").Hidden(),
                "tomorrowText", Label(mainPrize, "Tomorrow", "明天再来", 0, 0, 1, 1).gameObject,
                "money", Image(mainPrize, "Money"),
                "coinClaimStartPosition", Ui("Coin start", mainPrize),
                "coinCollectPoint", coinCollectPoint,
                "moneyLayer", Ui("Money layer", daily, 0, 0, 1, 1));
            Set(dailyUI,
                "questUis", quests.ToArray(),
                "timeLeft", Label(daily, "Time left", "", 0.3f, 0.8f, 0.7f, 0.85f).gameObject,
                "moneyLayer", Ui("Money layer", daily, 0, 0, 1, 1),
                "coinCollectPoint", coinCollectPoint,
                "mainPrize", mainPrize);
            Button(daily, "Close", () => UIManager.CloseDaily(), 0.85f, 0.9f, 0.98f, 0.95f);
            Field("daily", daily);
        }

        static void BuildDailyReward()
        {
            GameObject window = Window("Daily reward").Hidden();
            DailyReward reward = window.Add<DailyReward>();
            List<object> fields = new List<object>
            {
                "nextRewardTimeText", Label(window, "Next reward time", "", 0.3f, 0.85f, 0.7f, 0.9f),
                "nextRewardTimeTextII", Label(window, "Next reward time II", "", 0.3f, 0.8f, 0.7f, 0.85f),
                "prizeFirst", Label(window, "Prize day 1", "", 0.05f, 0.6f, 0.3f, 0.65f),
                "prizeSecond", Label(window, "Prize day 2", "", 0.37f, 0.6f, 0.63f, 0.65f),
            };
            string[] names = { "First", "Second", "Third" };
            for (int i = 0; i < 3; i++)
            {
                int id = i + 1;
                GameObject day = Ui("Day " + id, window, 0.05f + i * 0.32f, 0.4f, 0.3f + i * 0.32f, 0.6f);
                fields.AddRange(new object[]
                {
                    "day" + names[i] + "On", Obj("On", day),
                    "day" + names[i] + "Claimed", Label(day, "Claimed", "已领取", 0, 0, 1, 1).gameObject.Hidden(),
                    "day" + id + "Soon", Label(day, "Soon", "即将", 0, 0, 1, 1).gameObject.Hidden(),
                    "day" + id + "ClaimButton", Button(day, "Claim", () => reward.ClaimReward(id), 0, 0, 1, 0.3f).Hidden(),
                });
            }
            fields.AddRange(new object[]
            {
                "mainPrize", Resources.Load("Evvadex/ShopItems/Guns/Legendary/Cannon_legendary_1"),
                "timeButton", Obj("Time button", window),
                "shopPreviewPosition", Preview(window),
                "moneyLayer", Ui("Money layer", window, 0, 0, 1, 1),
                "coinCollectPoint", coinCollectPoint,
                "claimPrizeLayout", Window("Login prize claimed").Hidden(),
            });
            Set(reward, fields.ToArray());
            Button(window, "Close", () => UIManager.CloseDailyReward(), 0.85f, 0.9f, 0.98f, 0.95f);
            Field("dailyReward", window);
        }
    }
}
