/*
 * Drives the daily login reward and the daily quest window through the TestGame harness. Each test
 * saves a game at a chosen main level and restarts it, so the lobby sequence runs. It then issues
 * scripted clicks, waits and restarts, and checks the rendered screen text along with the shared
 * static state in TestGame.Values and Daily. NextDay stands in for time passing: it rewrites the
 * encrypted save file so its stored dates lie one day back, then restarts the app so the game
 * reads them.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DailyTests
    {
        // A game saved at this main level and started again: the lobby sequence has run.
        static TestGame AtLevel(int level)
        {
            TestGame game = new TestGame();
            // MainLevel is set before SaveGame so the written save carries it, and the restart
            // below then loads the game from that save.
            TestGame.Values.MainLevel = level;
            TestGame.Values.GetComponent<LoadSave>().SaveGame();
            game.Run("restart", "wait 1");
            return game;
        }

        // Writes the save's login reward dates, quest day and quest deadline one day earlier, as if
        // the player came back tomorrow, and starts the app again.
        static void NextDay(TestGame game)
        {
            // The save lives in the app's data path as SavedData.sav, and NextDay edits the same
            // file that SaveGame writes and the restart reads.
            string file = Path.Combine(game.App.DataPath, "SavedData.sav");
            // EncryptDecrypt is used in both directions: here it turns the file text into JSON,
            // and when writing it turns the edited JSON back into file text.
            JsonObject save = JsonNode.Parse(LoadSave.EncryptDecrypt(File.ReadAllText(file))).AsObject();
            foreach (string day in new[] { "firstDay", "secondDay", "thirdDay" })
            {
                // Each date is parsed and rewritten with the current culture's default format,
                // shifted by exactly one day, so a claim made at 20:00 today reads as 20:00
                // yesterday.
                save[day] = DateTime.Parse((string)save[day]).AddDays(-1).ToString();
            }
            // Yesterday's day of the month is stored, rather than the old value minus one. On the
            // 1st of March this gives 28 or 29, not 0.
            save["dayNumber"] = DateTime.Today.AddDays(-1).Day;
            // A late-evening start gives the first quests a deadline a few hours on.
            DateTime deadline = DateTime.Parse((string)save["firstQuestLowTime"]);
            // A deadline in year 1, such as the default DateTime, is left alone: moving the
            // earliest possible date back a day falls below DateTime.MinValue and throws.
            if (deadline.Year != 1)
            {
                save["firstQuestLowTime"] = deadline.AddDays(-1).ToString();
            }
            File.WriteAllText(file, LoadSave.EncryptDecrypt(save.ToJsonString()));
            // The restart makes the game load the shifted dates, so the screen checked afterwards
            // is the next day's lobby.
            game.Run("restart", "wait 1");
        }

        /// <summary>
        /// The gun is looked up by its index in the list, not by its position in the queue.
        /// </summary>
        static ShopItem LegendaryGun(int id) => TestGame.Values.LegendaryGunsList[id].GetComponent<ShopItem>();

        [Fact]
        public void LoginRewardGivesCoinsThenMoreCoinsThenTheLegendaryGun()
        {
            using TestGame game = AtLevel(3);
            string screen = game.Screen();
            // The label must show a countdown in hh:mm:ss digits.
            Assert.Matches("Next reward time \"下次奖励 \\d\\d:\\d\\d:\\d\\d\"", screen);
            Assert.Contains("Soon", screen);
            game.Run("click Daily reward/Day 1/Claim", "wait 3");
            // Day one pays 100 coins to a fresh save.
            Assert.Equal(100, TestGame.Values.Coins);
            // Once claimed, the window does not come back on the same day.
            Assert.DoesNotContain("Daily reward", game.Screen());

            NextDay(game);
            Assert.Contains("Daily reward", game.Screen());
            game.Run("click Daily reward/Day 2/Claim", "wait 3");
            // Day two raises the total from 100 to 300, so it pays 200.
            Assert.Equal(300, TestGame.Values.Coins);

            NextDay(game);
            // A quest day that passed without its prize moved the gun to the back of the queue.
            TestGame.Values.LegendaryGunsQueue.Enqueue(TestGame.Values.LegendaryGunsQueue.Dequeue());
            game.Run("click Daily reward/Day 3/Claim", "wait 1");
            Assert.Contains("Login prize claimed", game.Screen());
            game.Run("click Login prize claimed/Continue", "wait 1");
            // Although the queue was rotated, the claimed gun is the one at list index 0.
            Assert.True(LegendaryGun(0).ItemActive);

            NextDay(game);
            // After day three, a further day brings no window and no coins: the total stays at
            // 300.
            Assert.DoesNotContain("Daily reward", game.Screen());
            Assert.Equal(300, TestGame.Values.Coins);
            Assert.True(LegendaryGun(0).ItemOpen && LegendaryGun(0).ItemActive);
            // Gun 0 is now open and active, and the queue's head has become 1.
            Assert.Equal(1, TestGame.Values.LegendaryGunsQueue.Peek());
        }

        [Fact]
        public void DailyQuestsCountClaimSkipPayTheMainPrizeAndRenewNextDay()
        {
            using TestGame game = AtLevel(8);
            // At level 8 the login reward window opens over the quest window and must be closed
            // first.
            game.Run("click Daily reward/Close", "wait 1");
            string screen = game.Screen();
            Assert.Contains("Progress text \"0/10\"", screen);
            Assert.Contains("Progress text \"0/7\"", screen);
            // Three fresh quests: kills toward 10, a second goal of 7, and none of the three done.
            Assert.Contains("Quests done \"0/3\"", screen);

            // What the play code calls for each kill.
            game.Run("click DAYLY_window/Close", "wait 1");
            // Ten calls bring the kill quest exactly to its goal of 10.
            for (int i = 0; i < 10; i++)
            {
                Daily.KilledEnemy();
            }
            game.Run("click Daily button", "wait 1");
            Assert.Contains("Progress text \"10/10\"", game.Screen());
            int coins = TestGame.Values.Coins;
            game.Run("click Quest 1/Claim", "wait 3");
            // The claim pays exactly the prize stored for the first quest.
            Assert.Equal(coins + Daily.questsToDo[0].prize, TestGame.Values.Coins);
            Assert.Contains("Completed", game.Screen());

            // Skipping by video completes a quest outright: the second quest jumps to 7/7 without
            // any play.
            game.Run("click Quest 2/Skip by video", "wait 1", "click Quest 3/Skip by video", "wait 1");
            Assert.Contains("Progress text \"7/7\"", game.Screen());
            // With all three quests done, the main prize video grants legendary gun 0.
            game.Run("click Claim gun by video", "wait 1");
            Assert.Contains("Daily prize claimed", game.Screen());
            Assert.True(LegendaryGun(0).ItemActive);
            game.Run("click Daily prize claimed/Continue", "wait 1", "click Daily button", "wait 1");
            // Once the main prize is taken, the window shows a wait until tomorrow.
            Assert.Contains("Tomorrow", game.Screen());

            NextDay(game);
            game.Run("click Daily reward/Close", "wait 1");
            screen = game.Screen();
            Assert.Contains("DAYLY_window", screen);
            Assert.Contains("Text \"购买\"", screen);
            // The next day brings new quests, one of them with a goal of 1, and the done count
            // starts again from zero.
            Assert.Contains("Progress text \"0/1\"", screen);
            Assert.Contains("Quests done \"0/3\"", screen);
        }

        [Fact]
        public void LoginRewardWaitsForItsClaimAndThenForTheNextDay()
        {
            using TestGame game = AtLevel(3);
            // Closing the reward without claiming it leaves it pending, so it opens again after
            // the restart.
            game.Run("click Daily reward/Close", "restart", "wait 1");
            Assert.Contains("Daily reward", game.Screen());
            // After a claim, a restart on the same day shows no window.
            game.Run("click Daily reward/Day 1/Claim", "wait 3", "restart", "wait 1");
            Assert.DoesNotContain("Daily reward", game.Screen());
            // With the reward settled, the lobby sequence moves on to its next step.
            Assert.True(GameManager.StartSequenceNext);

            // Day three waits a day after day two's claim.
            NextDay(game);
            game.Run("click Daily reward/Day 2/Claim", "wait 3", "restart", "wait 1");
            Assert.DoesNotContain("Daily reward", game.Screen());
        }

        [Fact]
        public void CountersStopAtTheGoalAndAVideoClosedEarlySkipsNothing()
        {
            using TestGame game = AtLevel(8);
            game.Run("click Daily reward/Close", "wait 1", "click DAYLY_window/Close", "wait 1");
            // Twelve kills are counted toward a goal of 10, and the counter stops at 10.
            for (int i = 0; i < 12; i++)
            {
                Daily.KilledEnemy();
            }
            Daily.MoneyEarned(5);
            Daily.ItemPurchased();
            // A purchase and an opened box leave the second quest at 0/7, and 5 coins earned show
            // as 5/100.
            Daily.BoxOpen();
            game.Run("click Daily button", "wait 1");
            string screen = game.Screen();
            Assert.Contains("Progress text \"10/10\"", screen);
            Assert.Contains("Progress text \"0/7\"", screen);
            Assert.Contains("Progress text \"5/100\"", screen);
            Assert.Equal(10, Daily.killedEnemies);

            // The closevideo command makes the next video close early: the quest keeps its 0/7 and
            // its skip button.
            game.Run("closevideo", "click Quest 2/Skip by video", "wait 1");
            Assert.Contains("Progress text \"0/7\"", game.Screen());
            Assert.Contains("Skip by video [button]", game.Screen());

            // The badge is lit for the finished quest until it is claimed.
            game.Run("click DAYLY_window/Close", "wait 1");
            Assert.Contains("ATTENTION_Daily (attention)", game.Screen());
            // Claiming the finished quest clears the badge.
            game.Run("click Daily button", "wait 1", "click Quest 1/Claim", "wait 2", "click DAYLY_window/Close", "wait 1");
            Assert.DoesNotContain("ATTENTION_Daily", game.Screen());
        }

        [Fact]
        public void MainPrizePaysCoinsWhenNoLegendaryGunIsLeft()
        {
            using TestGame game = AtLevel(8);
            game.Run("click Daily reward/Close", "wait 1");
            // The queue is emptied only in memory, for this run.
            TestGame.Values.LegendaryGunsQueue.Clear();
            game.Run("click Quest 1/Skip by video", "wait 1", "click Quest 2/Skip by video", "wait 1", "click Quest 3/Skip by video", "wait 1");
            int coins = TestGame.Values.Coins;
            game.Run("click Claim gun by video", "wait 3");
            // With no legendary gun to give, the main prize pays three times the coins for a
            // level.
            Assert.Equal(coins + 3 * TestGame.Values.CoinsForLevel, TestGame.Values.Coins);
            Assert.True(Daily.todayPrizeReceived);
            // After the prize is taken, the quest window closes by itself.
            Assert.DoesNotContain("DAYLY_window", game.Screen());
        }
    }
}
