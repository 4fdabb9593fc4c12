// The shop (J7) and the upgrade window (J8), through the example's scene.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        // A game started again from a save with these coins, at this level (zero-based).
        static TestGame Saved(int coins, int level = 0)
        {
            TestGame game = new TestGame();
            TestGame.Values.Coins = coins;
            TestGame.Values.MainLevel = level;
            // Coins and level are written before SaveGame, because the restart reloads the game
            // from the save.
            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            game.Run("restart");
            return game;
        }

        static ShopItem Item(GameObject prefab) => prefab.GetComponent<ShopItem>();

        /// <summary>
        /// Child names are joined with commas in hierarchy order, so an assert on the result checks
        /// their count, order and exact names.
        /// </summary>
        static string Children(string name) => string.Join(",", GameObject.Find(name).transform.Cast<Transform>().Select(t => t.name));

        [Fact]
        public void BuyingAClassicGunForCoinsRollsOpensAndEquipsItAndAnEquippedItemSurvivesARestart()
        {
            using TestGame game = Saved(150);
            // The purchase counter is a static total, so only its change over this test is
            // checked.
            int purchased = Daily.itemsPurchased;
            game.Run("click Shop button", "wait 1", "tap 0.5 0.5", "wait 1");
            string screen = game.Screen();
            Assert.Contains("Shop coins \"150\"", screen);
            Assert.Contains("Buy [button] \"100\"", screen);
            Assert.Contains("Cell 1 [button] (Cannon_classic_1)", screen);
            Assert.Contains("Cell 2 [button: not interactable] (locked)", screen);
            Assert.Equal("Cannon_classic_1 preview(Clone)", Children("ShopItems"));
            // On opening, the shop previews the first gun only, and the Rockets container is
            // empty.
            Assert.Equal(0, GameObject.Find("Rockets").transform.childCount);

            game.Run("click Buy", "wait 5");
            var guns = TestGame.Values.ClassicGunsList;
            // The bought gun is drawn at random from the locked ones, so it is never index 0.
            int bought = guns.FindIndex(g => Item(g).ItemActive);
            Assert.NotEqual(0, bought);
            Assert.Equal(2, guns.Count(g => Item(g).ItemOpen));
            // The coins go from 150 to 50 for a price of 100. The price step moves to 1 and the
            // next price shows as 200, out of reach.
            Assert.Equal(50, TestGame.Values.Coins);
            Assert.Equal(1, TestGame.Values.LastGunPrice);
            Assert.Equal(purchased + 1, Daily.itemsPurchased);
            // The equipped gun's left clone follows ShotPoint under the left pivot.
            Assert.Contains("ShotPoint," + guns[bought].name + " left(Clone)", Children("LeftPivot"));
            screen = game.Screen();
            Assert.Contains("Cell " + (bought + 1) + " [button] (" + guns[bought].name + ")", screen);
            Assert.Contains("Buy [button: not interactable] \"200\"", screen);
            Assert.Contains("Shop coins \"50\"", screen);

            // Clicking Cell 1 equips the first gun again, and the restart shows that choice was
            // saved.
            game.Run("click Cell 1", "click Shop/Close", "wait 1", "restart");
            // The list is read again after the restart.
            guns = TestGame.Values.ClassicGunsList;
            Assert.True(Item(guns[0]).ItemActive);
            Assert.True(Item(guns[bought]).ItemOpen);
            Assert.False(Item(guns[bought]).ItemActive);
            Assert.Equal("ShotPoint,Cannon_classic_1 left(Clone)", Children("LeftPivot"));
        }

        [Fact]
        public void TooFewCoinsBuyNothingWhileAWatchedVideoUnlocksForFree()
        {
            using TestGame game = Saved(99);
            game.Run("click Shop button", "wait 1", "click Rockets", "wait 0.5");
            Assert.Contains("Buy [button: not interactable] \"100\"", game.Screen());
            // Run returns the harness's text, which reports the disabled Buy button. The price
            // step stays 0.
            Assert.Contains("cannot click Buy", game.Run("click Buy", "wait 5"));
            Assert.Equal(0, TestGame.Values.LastBulletPrice);

            // The early-closed video opens nothing beyond the one rocket already open.
            game.Run("closevideo", "click Get by video", "wait 5");
            Assert.Equal(1, TestGame.Values.ClassicBulletsList.Count(r => Item(r).ItemOpen));

            game.Run("click Get by video", "wait 5");
            var rockets = TestGame.Values.ClassicBulletsList;
            Assert.Equal(2, rockets.Count(r => Item(r).ItemOpen));
            Assert.Same(rockets.Find(r => Item(r).ItemActive), TestGame.Manager.GetPlayer.GetComponent<Player>().GetBullet());
            Assert.Equal(99, TestGame.Values.Coins);
            // A watched video opens and equips a second rocket for free: the coins stay at 99, yet
            // the price step moves to 1 as a purchase would.
            Assert.Equal(1, TestGame.Values.LastBulletPrice);
        }

        [Fact]
        public void WhenThePriceListRunsOutNothingMoreCanBeBought()
        {
            using TestGame game = new TestGame();
            TestGame.Values.Coins = 10000;
            // At price step 8 the gun tab shows neither Buy nor the video, even with 10000 coins.
            TestGame.Values.LastGunPrice = 8;
            game.Run("click Shop button", "wait 1");
            string screen = game.Screen();
            Assert.DoesNotContain("Buy", screen);
            Assert.DoesNotContain("Get by video", screen);

            game.Run("click Rockets", "wait 0.5");
            // The rocket tab keeps its own price step, still at its first price of 100.
            Assert.Contains("Buy [button] \"100\"", game.Screen());
        }

        [Fact]
        public void SubTabsWrapBothWaysByKeyOrSwipeAndEquippingClearsTheOtherLists()
        {
            using TestGame game = new TestGame();
            var values = TestGame.Values;
            // The gun is opened directly, without buying it.
            Item(values.EpicGunsList[2]).ItemOpen = true;
            game.Run("click Shop button", "wait 1", "key Left", "wait 0.1");
            string screen = game.Screen();
            Assert.Contains("Tab name \"特殊枪\"", screen);
            Assert.Contains("Unlock as you play", screen);
            Assert.DoesNotContain("Buy", screen);
            Assert.Contains("Cell 3 [button] (Cannon_epic_3)", screen);

            game.Run("click Cell 3", "wait 0.1");
            // Equipping a gun from one list deactivates the classic gun, and both the pivot and
            // the preview switch to the epic gun.
            Assert.True(Item(values.EpicGunsList[2]).ItemActive);
            Assert.False(Item(values.ClassicGunsList[0]).ItemActive);
            Assert.Equal("ShotPoint,Cannon_epic_3 left(Clone)", Children("LeftPivot"));
            Assert.Equal("Cannon_epic_3 preview(Clone)", Children("ShopItems"));

            game.Run("key Right", "key Right", "wait 0.1");
            Assert.Contains("Tab name \"传奇枪\"", game.Screen());
            // The drag from left to right acts as a swipe between tabs.
            game.Run("press 0.2 0.5", "drag 0.8 0.5", "release", "wait 0.1");
            Assert.Contains("Tab name \"特殊枪\"", game.Screen());

            game.Run("click Rockets", "wait 0.1");
            Assert.Contains("Tab name \"经典子弹\"", game.Screen());

            // A swipe while the random unlock rolls leaves the tab as it is.
            game.Run("click Get by video", "wait 0.5", "key Left", "wait 5");
            Assert.Contains("Tab name \"经典子弹\"", game.Screen());
            Assert.StartsWith("Rocket_classic_", TestGame.Manager.GetPlayer.GetComponent<Player>().GetBullet().name);
        }

        [Fact]
        public void UpgradesFromLevelTwoBuyMoneyAndPowerForCoinsRaisingPriceAndReward()
        {
            using TestGame game = Saved(40, 1);
            string screen = game.Screen();
            Assert.Contains("Upgrade window", screen);
            Assert.Contains("Buy money [button]", screen);

            game.Run("click Buy money", "wait 2.5", "click Buy power", "wait 2.5");
            var values = TestGame.Values;
            // The coins drop from 40 to 5: 25 for money and 10 for power.
            Assert.Equal(5, values.Coins);
            Assert.Equal((110, 135), (values.MoneyPercent, values.MoneyUpgradePrice));
            Assert.Equal((110, 120), (values.PowerPercent, values.PowerUpgradePrice));
            screen = game.Screen();
            Assert.Contains("Percent \"110%\"", screen);
            // Once the next price is out of reach, the video button is offered.
            Assert.Contains("Money by video [button]", screen);

            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            game.Run("restart");
            // After the restart, 10 coins per level at 110% give 11.
            Assert.Equal(11, TestGame.Values.CoinsForLevel);
        }

        [Fact]
        public void UpgradesHideBeforeLevelTwoAndWithTooFewCoinsAWatchedVideoGivesThem()
        {
            // A fresh game sits below level two, so the window stays hidden. The first game is
            // disposed before the second is created.
            using (TestGame first = new TestGame())
            {
                Assert.DoesNotContain("Upgrade window", first.Screen());
            }
            using TestGame game = Saved(0, 1);
            Assert.Contains("cannot click Buy power", game.Run("click Buy power"));
            // The power video is watched, but the money video is closed early, so only power
            // rises: to 110% at a price of 120.
            game.Run("click Power by video", "wait 0.5", "closevideo", "click Money by video", "wait 0.5");
            var values = TestGame.Values;
            Assert.Equal((110, 120), (values.PowerPercent, values.PowerUpgradePrice));
            Assert.Equal((100, 25), (values.MoneyPercent, values.MoneyUpgradePrice));
            // Both upgrades taken by video cost no coins.
            Assert.Equal(0, values.Coins);
        }
    }
}
