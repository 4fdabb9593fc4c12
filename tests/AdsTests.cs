using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class AdsTests
    {
        // J14: a watched video adds 5; a reached stage's prize is paid once.
        [Fact]
        public void WatchedVideoFillsFreeNoAdsAndAReachedPrizeIsPaidOnce()
        {
            using TestGame game = new TestGame();
            TestGame.Values.CountFreeNoADs = 5;
            game.Run("click Shop button", "wait 1", "click Get by video", "wait 2", "click Shop/Close", "wait 1",
                "click Free no-ads button", "wait 1");
            string screen = game.Screen();
            Assert.Contains("Count \"10/90\"", screen);
            Assert.Contains("Prize \"50\"", screen);

            int coins = TestGame.Values.Coins;
            game.Run("click Free no-ads/Claim", "wait 3");
            Assert.Equal(coins + 50, TestGame.Values.Coins);
            Assert.Contains("Claim [button: not interactable]", game.Screen());
            Assert.Equal(new[] { true, false }, TestGame.Values.ClaimPrize.Take(2));
        }

        // J15: the store answers unpaid; only a reported purchase removes the ads, for good.
        [Fact]
        public void OnlyAReportedPurchaseRemovesTheAdsAndARestartKeepsIt()
        {
            using TestGame game = new TestGame();
            Assert.Contains("ADS_Button [button]", game.Screen());
            Assert.Contains("answered unpaid", game.Run("click ADS_Button", "wait 1"));
            Assert.False(TestGame.Values.NoAds);
            Assert.True(AndroidHost.BannerShown);

            StoreHost.ReportPurchase("noads");
            game.Run("wait 1");
            Assert.True(TestGame.Values.NoAds);
            Assert.False(AndroidHost.BannerShown);
            Assert.Contains("ADS_Button [button: hidden]", game.Screen());

            Assert.DoesNotContain("Exception", game.Run("restart"));
            Assert.True(TestGame.Values.NoAds);
            Assert.DoesNotContain("ADS_Button [button]", game.Screen());
        }

        // J18: on OPPO a banner at the start, "more games" and contact in the options, a native ad
        // on the defeat screen; Back opens the channel's exit dialog, or quits without one.
        [Fact]
        public void OppoChannelShowsItsAdsAndMoreGamesAndBackQuits()
        {
            using TestGame game = new TestGame();
            Assert.Contains("BannerAD 0", AndroidHost.Requests);
            game.Run("click Options button", "click Gengduo");
            Assert.Contains("Contact", game.Screen());
            Assert.Equal("more games", AndroidHost.LastShown);

            game.Run("click Lose button", "wait 1");
            Assert.True(AndroidHost.NativeShown);
            AndroidHost.SupportsExit = true;
            game.Run("key Escape");
            Assert.Equal("exit dialog", AndroidHost.LastShown);
            Assert.False(game.App.Quit);
            AndroidHost.SupportsExit = false;
            game.Run("key Escape");
            Assert.True(game.App.Quit);
        }

        // J19: leaving the app schedules the reminders once per session.
        [Fact]
        public void LeavingTheAppSchedulesTheRemindersOnce()
        {
            using TestGame game = new TestGame();
            game.Run("leave", "return", "leave", "restart", "leave");
            Assert.Equal(8, NotificationService.Scheduled.Count);
            Assert.All(NotificationService.Scheduled, n => Assert.Equal("garvotro-rocketshooter-notification", n.ChannelId));
            Assert.All(NotificationService.Scheduled, n => Assert.Equal("火箭射手", n.Title));
            Assert.Contains(NotificationService.Scheduled, n => n.Text.StartsWith("今天的签到奖励"));
            Assert.True(NotificationService.Scheduled.All(n => n.RepeatDaily && n.FireTime > System.DateTime.Now));
        }

        // J20: design events reach the analytics; pause, resume and quit reach Umeng.
        [Fact]
        public void DesignEventsAndLifecycleReachTheAnalytics()
        {
            using TestGame game = new TestGame();
            GarvotroAnalyticsManager.Events.Clear();
            Umeng.Analytics.Calls.Clear();
            game.Run("click Lose button", "wait 1", "leave", "return", "quit");
            Assert.Contains(GarvotroAnalyticsManager.Events, e => e.Category == "Stage" && e.Action == "fail");
            Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.Calls);
        }

        // J20: the Adjust records take their fields from the JSON or the attribution.
        [Fact]
        public void AdjustRecordsAreBuiltFromJson()
        {
            AdjustSessionSuccess success = new AdjustSessionSuccess("{\"adid\":\"a1\",\"message\":\"ok\",\"timestamp\":\"t\",\"jsonResponse\":{\"k\":\"v\",\"n\":{\"x\":\"1\"}}}");
            Assert.Equal("a1", success.Adid);
            Assert.Equal("ok", success.Message);
            Assert.Equal("v", success.JsonResponse["k"]);
            Assert.Contains("\"x\"", success.GetJsonResponse());

            AdjustSessionFailure failure = new AdjustSessionFailure(new Dictionary<string, string> { ["adid"] = "a2", ["willRetry"] = "TRUE", ["jsonResponse"] = "[1]" });
            Assert.True(failure.WillRetry);
            Assert.Null(failure.JsonResponse);
            Assert.Null(failure.Message);
            Assert.Throws<System.FormatException>(() => new AdjustSessionFailure("{\"willRetry\":\"maybe\"}"));
            Assert.Null(new AdjustSessionSuccess("not json").Adid);

            GarvotroAdjustAttribution attribution = new GarvotroAdjustAttribution(new AdjustAttribution("{\"network\":\"Organic\",\"trackerToken\":\"tt\"}"));
            Assert.Equal("Organic", attribution.network);
            Assert.Equal("tt", attribution.trackerToken);
            Assert.Null(attribution.creative);
        }

        // A video closed early shows the toast and counts nothing; the test channel answers at once
        // with the inspector's value, without asking the SDK.
        [Fact]
        public void EarlyClosedVideoGivesNothingAndTestChannelAnswersAtOnce()
        {
            using (TestGame game = new TestGame())
            {
                game.Run("closevideo", "click Shop button", "wait 1", "click Get by video", "wait 2");
                Assert.Single(AndroidHost.Toasts);
                Assert.Equal(0, TestGame.Values.CountFreeNoADs);
            }
            using (TestGame game = new TestGame("1000"))
            {
                game.Run("click Shop button", "wait 1", "click Get by video", "wait 2");
                Assert.Equal(5, TestGame.Values.CountFreeNoADs);
                Assert.DoesNotContain("ShowRewardedVideo", AndroidHost.Requests);
                Assert.DoesNotContain(AndroidHost.Requests, r => r.StartsWith("BannerAD"));
            }
        }

        // XIAOMI has the native ad but no contact and no "more games"; VIVO has no native ad.
        [Theory]
        [InlineData("1005", true)]
        [InlineData("1008", false)]
        public void ChannelDecidesContactMoreGamesAndNativeAd(string channel, bool native)
        {
            using TestGame game = new TestGame(channel);
            game.Run("click Options button");
            string screen = game.Screen();
            Assert.DoesNotContain("Gengduo", screen);
            Assert.Equal(channel != "1005", screen.Contains("Contact"));
            game.Run("click Lose button", "wait 1");
            Assert.Equal(native, AndroidHost.NativeShown);
        }

        // A restore arrives with no button pressed and removes the ads the same way.
        [Fact]
        public void ReportedRestoreRemovesTheAds()
        {
            using TestGame game = new TestGame();
            StoreHost.ReportRestore("noads");
            game.Run("wait 1");
            Assert.True(TestGame.Values.NoAds);
            Assert.False(AndroidHost.BannerShown);
            Assert.DoesNotContain("ADS_Button [button]", game.Screen());
        }

        // At 90 the five prizes pay in full, then the widget offers no-ads; claiming it hides both
        // buttons and the banner, and it is saved.
        [Fact]
        public void NinetyWatchedAdsOfferFreeNoAds()
        {
            using TestGame game = new TestGame();
            TestGame.Values.CountFreeNoADs = 85;
            game.Run("click Shop button", "wait 1", "click Get by video", "wait 2", "click Shop/Close", "wait 1",
                "click Free no-ads button", "wait 1");
            int coins = TestGame.Values.Coins;
            game.Run("click Free no-ads/Claim", "wait 3");
            Assert.Equal(coins + 750, TestGame.Values.Coins);
            Assert.Contains("Free no-ads widget", game.Screen());
            game.Run("click Claim no ads", "wait 1");
            Assert.True(TestGame.Values.IsFreeNoADs);
            Assert.False(AndroidHost.BannerShown);
            string screen = game.Screen();
            Assert.DoesNotContain("Free no-ads button", screen);
            Assert.DoesNotContain("ADS_Button", screen);

            game.Run("restart");
            Assert.True(TestGame.Values.IsFreeNoADs);
            Assert.DoesNotContain("ADS_Button", game.Screen());
        }
    }
}
