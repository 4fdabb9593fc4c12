/*
 * Checks the prizes that follow a win and the ones given by video: the chest room paid for with
 * keys, the fill box, declined offers, the random prize, the speed power-up and the drone.
 * WinAndClaim forces the Win state instead of playing the level, then claims the coins. Fire taps
 * once and returns the single rocket that did not exist before the tap. Which item is offered next
 * comes from queues of item indices in TestGame.Values: tests Peek at a queue's head before the
 * win and then check where that index ends up.
 */
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PrizeTests
    {
        static UIManager UI => TestGame.Manager.GetComponent<UIManager>();

        // Play starts with a tap, and the level is won; the victory's coins are claimed.
        static void WinAndClaim(TestGame game)
        {
            game.Run("tap 0.1 0.3");
            // The state is set and the Win UI shown directly, so no enemy needs to be killed.
            TestGame.Manager.GameState = GameState.Win;
            UI.ShowUIfor(GameState.Win);
            game.Run("wait 3", "click Claim", "wait 3");
        }

        static Rocket Fire(TestGame game)
        {
            // Rockets already in the scene are recorded so that the new one can be picked out
            // afterwards.
            Rocket[] before = Object.FindObjectsOfType<Rocket>();
            // The half-second wait spaces this shot from any earlier one.
            game.Run("wait 0.5", "tap 0.3 0.4");
            // Single throws unless exactly one new rocket appeared.
            return Object.FindObjectsOfType<Rocket>().Except(before).Single();
        }

        /// <summary>
        /// Only direct children are checked, since enumerating a Transform yields its immediate
        /// children.
        /// </summary>
        static bool HasFireTrail(Rocket rocket) => rocket.transform.Cast<Transform>().Any(child => child.name.StartsWith("Trails_scene"));

        [Fact]
        public void ChestRoomAfterAWinSpendsKeysGivesPrizesAndGoesOnToTheNextLevel()
        {
            using TestGame game = new TestGame();
            TestGame.Values.Keys = 3;
            int epicRocket = TestGame.Values.EpicBulletsQueue.Peek();
            WinAndClaim(game);
            // The three keys show in the chest room, and its Close button stays hidden while keys
            // are left.
            Assert.Contains("Key 3 (key)", game.Screen());
            Assert.DoesNotContain("Chest box/Close", game.Screen());

            // The first visit: two boxes pay coins, the third holds the epic rocket.
            int coins = TestGame.Values.Coins;
            game.Run("click Box 1", "wait 1.5", "click Box 2", "wait 1.5", "click Box 3", "wait 1.5");
            // Each box opened spends one key: 3 becomes 0.
            Assert.Equal(0, TestGame.Values.Keys);
            Assert.True(TestGame.Values.Coins > coins);
            // An opened box can no longer be clicked.
            Assert.Contains("Box 1 [button: not interactable]", game.Screen());
            game.Run("click Claim prize", "wait 0.5");
            // Rocket prefabs are numbered from 1, so queue index 0 names Rocket_epic_1.
            Assert.Equal("Rocket_epic_" + (epicRocket + 1), TestGame.Manager.GetPlayer.GetComponent<Player>().GetBullet().name);
            // The granted rocket is removed from the queue, so it is not offered again.
            Assert.DoesNotContain(epicRocket, TestGame.Values.EpicBulletsQueue);

            // More keys by video, and the room closes once they are spent.
            game.Run("click More keys by video", "wait 0.5");
            // The video refills the keys to 3.
            Assert.Equal(3, TestGame.Values.Keys);
            game.Run("click Box 4", "click Box 5", "click Box 6", "wait 1.5", "click Chest box/Close", "wait 1");
            // Closing the spent room moves on: MainLevel becomes 1.
            Assert.Equal(1, TestGame.Values.MainLevel);
            Assert.DoesNotContain("Chest box", game.Screen());
        }

        [Fact]
        public void FreeKeysButtonShowsOnlyWithTwoKeysAndItsVideoFillsThemAndOpensTheChestRoom()
        {
            using TestGame game = new TestGame();
            Assert.DoesNotContain("Free keys button", game.Screen());

            TestGame.Values.Keys = 2;
            // Two keys are saved, and after the restart the lobby shows the button.
            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            game.Run("restart");
            Assert.Contains("Free keys button [button]", game.Screen());

            // A video closed early gives nothing and leaves the button as it was.
            game.Run("closevideo", "click Free keys button", "wait 0.5");
            Assert.Equal(2, TestGame.Values.Keys);
            Assert.DoesNotContain("Chest box", game.Screen());
            Assert.Contains("Free keys button [button]", game.Screen());

            game.Run("click Free keys button", "wait 0.5");
            // The watched video brings the keys to 3 and opens the chest room, and the button
            // disappears.
            Assert.Equal(3, TestGame.Values.Keys);
            Assert.Contains("Box 9 [button]", game.Screen());
            Assert.DoesNotContain("Free keys button", game.Screen());
        }

        [Fact]
        public void FullFillBoxGivesTheNextEpicGunByVideo()
        {
            using TestGame game = new TestGame();
            // The fill counter is set one below the first threshold, so this win fills it: a
            // threshold of 3 means 2 becomes 3, shown as 100%.
            TestGame.Values.FillBoxFilled = TestGame.Values.LevelsToFillBox[0] - 1;
            int gun = TestGame.Values.EpicGunsQueue.Peek();
            WinAndClaim(game);
            Assert.Contains("Percent \"100%\"", game.Screen());

            game.Run("click Get prize by video", "wait 1");
            Assert.True(TestGame.Values.EpicGunsList[gun].GetComponent<ShopItem>().ItemActive);
            Assert.DoesNotContain(gun, TestGame.Values.EpicGunsQueue);
            // The filled counter returns to 0 and the box number advances to 1.
            Assert.Equal(new[] { 0, 1 }, new[] { TestGame.Values.FillBoxFilled, TestGame.Values.FillBoxNumber });
            Assert.Equal(1, TestGame.Values.MainLevel);
        }

        [Fact]
        public void NoThanksMovesTheOfferedItemToTheBackOfItsQueue()
        {
            using TestGame game = new TestGame();
            TestGame.Values.FillBoxFilled = TestGame.Values.LevelsToFillBox[0] - 1;
            // Levels without ads are at their limit, so a random prize falls due.
            TestGame.Values.CurrentLevelsWithoutAds = TestGame.Values.LevelsWithoutAds;
            int gun = TestGame.Values.EpicGunsQueue.Peek();
            WinAndClaim(game);
            game.Run("wait 2", "click Victory/No thanks", "wait 1");
            // Declining puts the gun at the back of its queue, and the box number still advances.
            Assert.Equal(gun, TestGame.Values.EpicGunsQueue.Last());
            Assert.Equal(1, TestGame.Values.FillBoxNumber);
            // The fill box prize was shown, so no random prize this win.
            Assert.Equal(1, TestGame.Values.MainLevel);

            int rocket = TestGame.Values.LegendaryBulletsQueue.Peek();
            WinAndClaim(game);
            Assert.Contains("Random prize", game.Screen());
            game.Run("click Random prize/No thanks", "wait 1");
            // Declining the random prize on the next win also moves the rocket to the back of its
            // queue.
            Assert.Equal(rocket, TestGame.Values.LegendaryBulletsQueue.Last());
            Assert.Equal(2, TestGame.Values.MainLevel);
        }

        [Fact]
        public void RandomPrizeGivesTheLegendaryRocketOrTripleCoinsByVideo()
        {
            using TestGame game = new TestGame();
            TestGame.Values.CurrentLevelsWithoutAds = TestGame.Values.LevelsWithoutAds;
            int rocket = TestGame.Values.LegendaryBulletsQueue.Peek();
            WinAndClaim(game);
            game.Run("click Claim by video", "wait 1");
            // The video equips the rocket from the queue's head, and the ad counter restarts at 0.
            Assert.Equal("Rocket_legendary_" + (rocket + 1), TestGame.Manager.GetPlayer.GetComponent<Player>().GetBullet().name);
            Assert.Equal(0, TestGame.Values.CurrentLevelsWithoutAds);
            Assert.Equal(1, TestGame.Values.MainLevel);

            // With no legendary rocket left, the video pays three times the level's coins.
            TestGame.Values.LegendaryBulletsQueue.Clear();
            TestGame.Values.CurrentLevelsWithoutAds = TestGame.Values.LevelsWithoutAds;
            WinAndClaim(game);
            Assert.Contains("Amount \"+ " + TestGame.Values.CoinsForLevel * 3 + "\"", game.Screen());
            // The expected balance is worked out before the claim: current coins plus three times
            // the level's coins.
            int coins = TestGame.Values.Coins + TestGame.Values.CoinsForLevel * 3;
            game.Run("click Claim by video", "wait 3");
            Assert.Equal(coins, TestGame.Values.Coins);
            Assert.Equal(2, TestGame.Values.MainLevel);
        }

        [Fact]
        public void SpeedPowerUpByVideoTriplesRocketSpeedForThreeLevels()
        {
            using TestGame game = new TestGame();
            // The shop asked for the power-up window: it opens when the shop closes.
            PowerUp.showPowerUpWindow = true;
            // Closing the shop is what opens the power-up window.
            game.Run("click Shop button", "wait 0.5", "click Shop/Close", "wait 1");
            Assert.Contains("Ignite", game.Screen());
            game.Run("click Speed by video", "wait 1");
            Assert.DoesNotContain("Ignite", game.Screen());

            Rocket rocket = Fire(game);
            // The speed is read from the rocket by the field name "speed".
            float fast = Builder.Get<float>(rocket, "speed");
            Assert.True(HasFireTrail(rocket));
            // MainLevel is changed in memory only, and each later shot reads it.
            TestGame.Values.MainLevel = 2;
            Assert.Equal(fast, Builder.Get<float>(Fire(game), "speed"));
            TestGame.Values.MainLevel = 3;
            rocket = Fire(game);
            // At MainLevel 3 the speed drops to a third, compared to three decimals: a fast speed
            // of 30 becomes 10, and the fire trail is gone.
            Assert.Equal(fast / 3, Builder.Get<float>(rocket, "speed"), 3);
            Assert.False(HasFireTrail(rocket));
        }

        [Fact]
        public void PowerUpVideoClosedEarlyClosesTheWindowWithoutThePowerUp()
        {
            using TestGame game = new TestGame();
            // The window is opened directly rather than from the shop.
            UI.OpenPowerUp();
            game.Run("closevideo", "click Speed by video", "wait 1");
            Assert.DoesNotContain("Ignite", game.Screen());
            // An early-closed video closes the window and leaves the power-up off.
            Assert.False(PowerUp.IsActive());
        }

        [Fact]
        public void TapOnTheFlyingDroneFreezesTimeForARewardedVideo()
        {
            using TestGame game = new TestGame();
            Assert.Null(Object.FindObjectOfType<DronePowerUp>());
            // The drone appears only once play starts with a tap.
            game.Run("tap 0.3 0.4");
            DronePowerUp drone = Object.FindObjectOfType<DronePowerUp>();
            Transform body = drone.transform.Find("Container/Drone");
            // The test waits in 0.1 s steps until the drone's body is no further right than 80% of
            // the screen width.
            while (Camera.main.WorldToViewportPoint(body.position).x > 0.8f)
            {
                game.Run("wait 0.1");
            }
            Rocket[] rockets = Object.FindObjectsOfType<Rocket>();

            // On its way in, the drone is not yet flying its route: a tap on it does nothing.
            Assert.False(drone.iTweenFly);
            Vector3 view = Camera.main.WorldToViewportPoint(body.position);
            game.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", view.x, view.y));
            Assert.True(drone.gameObject.activeSelf);
            Assert.NotEqual("rewarded video", AndroidHost.LastShown);
            // That tap also fires no rocket.
            Assert.Empty(Object.FindObjectsOfType<Rocket>().Except(rockets));

            game.Run("wait 4");
            Assert.True(drone.iTweenFly);
            view = Camera.main.WorldToViewportPoint(body.position);
            // Player.Shoot is called with a ray through the drone, rather than a tap, once the
            // drone flies its route.
            TestGame.Manager.GetPlayer.GetComponent<Player>().Shoot(Camera.main.ViewportPointToRay(view));
            // The hit freezes time and hides the drone at once.
            Assert.Equal(0, Time.timeScale);
            Assert.False(drone.gameObject.activeSelf);
            game.Run("wait 0.1");
            Assert.Equal("rewarded video", AndroidHost.LastShown);
            // After 0.1 s the rewarded video has been shown and time runs again.
            Assert.Equal(1, Time.timeScale);
        }
    }
}
