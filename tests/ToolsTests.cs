/*
 * Exercises the in-game tools through TestGame scripts: the rate-us dialog and its threshold, the
 * options switches, the hidden-tap way into the dev menu and what its buttons change, and the
 * creative and promo setups. Script steps click labelled buttons, tap or drag at fractions of the
 * screen, or wait in seconds. Most tests change TestGame.Values, save and restart, so the checked
 * state is what start-up read back.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// A following restart only sees changes made before this call.
        /// </summary>
        static void Save() => GameManager.gameManager.GetComponent<LoadSave>().SaveGame();

        static GameObject Find(string name) => GameObject.Find(name);

        [Fact]
        public void RateUsOpensOnItsLevelLaterPushesItBackAndRateOpensTheStore()
        {
            using TestGame game = new TestGame();
            // At MainLevel 6 the dialog opens on restart and holds back the daily reward screen
            // until dismissed.
            TestGame.Values.MainLevel = 6;
            Save();
            game.Run("restart");
            Assert.Contains("Rate us", game.Screen());
            Assert.DoesNotContain("Daily reward", game.Screen());

            game.Run("click Later", "wait 1");
            // Later pushes the threshold from 6 to 36, and the daily reward screen then appears.
            Assert.Equal(36, TestGame.Values.WhenToShowRateUs);
            Assert.DoesNotContain("Rate us", game.Screen());
            Assert.Contains("Daily reward", game.Screen());

            // Setting the threshold back to 6 makes the next restart show the dialog again so the
            // Rate button can be tried.
            TestGame.Values.WhenToShowRateUs = 6;
            Save();
            game.Run("restart");
            string printed = game.Run("click Rate", "wait 1");
            Assert.Contains("OpenURL: market://details?id=com.example.game", printed);
            Assert.True(TestGame.Values.WasShownRateUs);
            Assert.DoesNotContain("Rate us", game.Screen());
            Assert.Contains("Daily reward", game.Screen());
            // Once it is marked shown, a further restart keeps the dialog closed.
            game.Run("restart");
            Assert.DoesNotContain("Rate us", game.Screen());
        }

        [Fact]
        public void RateUsThresholdMovesOnOncePassedAndNeverOpensAfterRating()
        {
            using TestGame game = new TestGame();
            TestGame.Values.MainLevel = 8;
            Save();
            game.Run("restart");
            // Level 8 is already past the threshold of 6, so start-up moves the threshold on to
            // 12.
            Assert.Equal(12, TestGame.Values.WhenToShowRateUs);

            TestGame.Values.MainLevel = 12;
            // Reaching 12 with WasShownRateUs set leaves the threshold at 12 and the dialog
            // closed.
            TestGame.Values.WasShownRateUs = true;
            Save();
            game.Run("restart");
            Assert.DoesNotContain("Rate us", game.Screen());
            Assert.Equal(12, TestGame.Values.WhenToShowRateUs);
        }

        [Fact]
        public void OptionsSwitchSoundAndVibrationOffForGoodOpenThePolicyAndCloseThemselves()
        {
            using TestGame game = new TestGame();
            AudioManager audio = AudioManager.sound;
            int buzzes = Vibration.Count;
            // A tap near screen centre fires, which plays a Shoot sound and, within two seconds,
            // vibrates at least once.
            game.Run("tap 0.5 0.4");
            Assert.Contains(audio.GetComponents<AudioSource>(), source => source.clip.name == "Shoot");
            game.Run("wait 2");
            Assert.True(Vibration.Count > buzzes);

            game.Run("click Options button", "click Sound on", "click Vibration on");
            Assert.Contains("Sound off [button]", game.Screen());
            Assert.Contains("Vibration off [button]", game.Screen());
            buzzes = Vibration.Count;
            game.Run("tap 0.5 0.4");
            Assert.Empty(AudioManager.sound.GetComponents<AudioSource>());
            game.Run("wait 2");
            Assert.Equal(buzzes, Vibration.Count);

            // The restart shows both switches were saved off, not just held in memory.
            game.Run("restart");
            Assert.False(TestGame.Values.IsSoundOn);
            Assert.False(TestGame.Values.IsVibroOn);
            string printed = game.Run("click Options button", "click Privacy");
            Assert.Contains("OpenURL: https://games.example/privacy-policy-cn", printed);
            Assert.Contains("Sound off [button]", game.Screen());
            // Left alone for five seconds, the options panel is gone.
            game.Run("wait 5");
            Assert.Null(Find("Options"));
        }

        [Fact]
        public void DevMenuOpensFromTenHiddenTapsPausesAndRunsItsTools()
        {
            using TestGame game = new TestGame();
            // Ten hidden taps followed by the dev menu button open the menu with time scale 0;
            // closing it restores 1.
            game.Run(Enumerable.Repeat("click Hidden button", 10).Append("click Dev menu button").ToArray());
            Assert.Equal(0f, Time.timeScale);
            game.Run("click Close menu");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Find("Dev menu"));

            // Once opened that way, one tap on the hidden button opens it again.
            game.Run("click Hidden button");
            Assert.Contains("Go to level [button]", game.Screen());
            // Time.time standing still across a second of waiting shows the reopened menu pauses
            // the game as well.
            float pausedAt = Time.time;
            game.Run("wait 1");
            Assert.Equal(pausedAt, Time.time);

            // The typed level counts from one: entering 4 sets MainLevel 3 and shows label 4.
            game.Run("type LevelInput 4", "click Go to level", "wait 1");
            Assert.Equal(3, TestGame.Values.MainLevel);
            Assert.Contains("\"关卡 4\"", game.Screen());

            TestGame.Values.CountFreeNoADs = 3;
            TestGame.Values.IsFreeNoADs = true;
            // Open all unlocks every legendary gun and epic bullet, Reset free no ads clears the
            // count and flag, and Reset game returns to level 0 as a first start with six prize
            // sizes and time running.
            game.Run("click Hidden button", "click Open all", "click Reset free no ads", "click Reset game", "wait 2");
            Assert.All(TestGame.Values.LegendaryGunsList.Concat(TestGame.Values.EpicBulletsList), item => Assert.True(item.GetComponent<ShopItem>().ItemOpen));
            Assert.Equal(0, TestGame.Values.CountFreeNoADs);
            Assert.Equal(6, TestGame.Values.ClaimPrizeSize.Count);
            Assert.False(TestGame.Values.IsFreeNoADs);
            Assert.Equal(0, TestGame.Manager.GetLevel);
            Assert.True(TestGame.Manager.FirstStart);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void HiddenTapsOpenTheMenuOnlyAtExactlyTenWithinTenSeconds()
        {
            using TestGame game = new TestGame();
            string[] Taps(int count) => Enumerable.Repeat("click Hidden button", count).ToArray();

            // The dev menu button checks the count; after that one hidden tap opens the menu only
            // if the count was right.
            bool Opens(params string[] taps)
            {
                game.Run(taps);
                game.Run("click Dev menu button", "click Close menu", "click Hidden button");
                bool open = Find("Dev menu") != null;
                // These clicks leave the menu shut, so each case starts from a closed menu.
                game.Run("click Dev menu button", "click Close menu");
                return open;
            }

            // Nine and eleven taps both fail, so the count must be exactly ten.
            Assert.False(Opens(Taps(9)));
            Assert.False(Opens(Taps(11)));
            // Ten taps split by a ten-second wait fail too, as they must all fall within ten
            // seconds.
            Assert.False(Opens(Taps(5).Append("wait 10").Concat(Taps(5)).ToArray()));
            Assert.True(Opens(Taps(10)));
        }

        [Fact]
        public void BadLevelEntriesAreReportedAndZeroGoesToTheFirstLevel()
        {
            using TestGame game = new TestGame();
            TestGame.Values.MainLevel = 2;
            // An empty or non-numeric entry prints a FormatException, keeps MainLevel at 2 and
            // still unpauses the game.
            foreach (string entry in new[] { "", "abc" })
            {
                string printed = game.Run("click Dev menu button", "type LevelInput " + entry, "click Go to level", "wait 1");
                Assert.Contains("FormatException", printed);
                Assert.Equal(2, TestGame.Values.MainLevel);
                Assert.Equal(1f, Time.timeScale);
            }
            // Zero is not shifted down by one like other entries; it lands on MainLevel 0, the
            // first level.
            game.Run("click Dev menu button", "type LevelInput 0", "click Go to level", "wait 1");
            Assert.Equal(0, TestGame.Values.MainLevel);
        }

        [Fact]
        public void ResetAndPromoRestartFromTheLobbyDoNotWinTheNewLevel()
        {
            using TestGame game = new TestGame();
            game.Run("click Dev menu button", "click Reset game", "wait 2");
            Assert.NotEqual(GameState.Win, TestGame.Manager.GameState);

            // The promo restart is checked both by game state and by the absence of a victory
            // screen.
            game.Run("click Dev menu button", "click Promo tools button", "click Restart promo level", "wait 2");
            Assert.NotEqual(GameState.Win, TestGame.Manager.GameState);
            Assert.DoesNotContain("Victory", game.Screen());

            game.Run("click Back", "choose GameType 1", "choose GameType 0", "click Close menu", "wait 2");
            Assert.NotEqual(GameState.Win, TestGame.Manager.GameState);
        }

        [Fact]
        public void CreativeModeAimsThroughTheScopeAndPromoToolsSetUpTheShot()
        {
            using TestGame game = new TestGame();
            Camera camera = Camera.main;
            // GameType 1 selects the creative type and moves the camera to local (0, 13, 15) with
            // a focal length of 50.
            game.Run("click Dev menu button", "choose GameType 1");
            Assert.Equal(GameType.Сreative4, TestGame.Manager.GameType);
            Assert.Equal(new Vector3(0, 13, 15), camera.transform.localPosition);
            Assert.Equal(50, camera.focalLength, 2);
            // The level turns and the camera settles back at the player's usual spot first.
            game.Run("click Close menu", "wait 8", "tap 0.5 0.5");
            // A plain tap in creative mode fires no rockets; shooting goes through the aim button.
            Assert.Empty(Find("Rockets").GetComponentsInChildren<Rocket>());

            // Pressing the aim button at 0.875, 0.26 swaps it for the scope and zooms the focal
            // length past 79.
            game.Run("press 0.875 0.26", "wait 1");
            Assert.True(Find("Scope") != null && Find("AimButton") == null);
            Assert.True(camera.focalLength > 79);
            float yaw = camera.transform.localEulerAngles.y;
            // Dragging a tenth of the screen width, from 0.875 to 0.975, turns the camera by about
            // 3 degrees.
            game.Run("drag 0.975 0.26");
            Assert.InRange(camera.transform.localEulerAngles.y - yaw, 2.9f, 3.1f);
            // Releasing fires, and a second later the scope closes and the aim button returns.
            game.Run("release");
            Assert.NotEmpty(Find("Rockets").GetComponentsInChildren<Rocket>());
            game.Run("wait 1");
            Assert.True(Find("Scope") == null && Find("AimButton") != null);

            game.Run("click Dev menu button", "choose GameType 0", "click Promo tools button");
            Assert.Equal(GameType.Standart, TestGame.Manager.GameType);
            Player player = TestGame.Manager.GetPlayer.GetComponent<Player>();
            GameObject gun = Builder.Get<GameObject>(player, "leftCannon");
            // GunChoice 2 replaces the left cannon with a new one under LeftPivot, AmmoChoice 1
            // selects Rocket_epic_1, and the typed speed reads back as 30.
            game.Run("click Show spawn point", "choose GunChoice 2", "choose AmmoChoice 1", "type RocketSpeed 30", "click Move forward",
                "choose MoveTarget 1", "click Move up");
            Assert.True(Find("PromoElem").GetComponent<MeshRenderer>().enabled);
            Assert.NotSame(gun, Builder.Get<GameObject>(player, "leftCannon"));
            Assert.Same(Find("LeftPivot").transform, Builder.Get<GameObject>(player, "leftCannon").transform.parent);
            Assert.Equal("Rocket_epic_1", player.GetBullet().name);
            Assert.Equal(30, Builder.Get<int>(player, "rocketSpeed"));
            // After Move forward the camera readout shows (0.00, 10.00, 9.00), and Move up with
            // MoveTarget 1 lifts the promo element to y 0.5.
            Assert.Contains("Camera position \"Camera position: (0.00, 10.00, 9.00)\"", game.Screen());
            Assert.Equal(0.5f, Find("PromoElem").transform.position.y);
            // PromoChoice 1 with MoveTarget 2 moves the promo object instead, which Move up puts
            // at y 1.
            game.Run("choose PromoChoice 1", "choose MoveTarget 2", "click Move up");
            Assert.Equal(1f, Find("PromoObject").transform.position.y);
        }
    }
}
