/*
 * Starts a TestGame and checks the lobby screen, the first save file, and what restarts read back
 * from that save, including upgraded older save versions and the dev menu's delete. Each test
 * edits TestGame.Values, writes them with LoadSave.SaveGame and then restarts, so the assertions
 * see only what came back from the file.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshStartReachesTheLobbyAndRestartComesBackFromTheSave()
        {
            using TestGame game = new TestGame();
            string screen = game.Screen();
            Assert.Contains("state Lobby", screen);
            Assert.Contains("\"关卡 1\"", screen);
            Assert.Contains("Coins \"0\"", screen);
            Assert.Contains("Tutor", screen);
            Assert.Contains("Shop button [button]", screen);
            Assert.Contains("banner", AndroidHost.LastShown);
            Assert.True(File.Exists(Path.Combine(game.App.DataPath, "SavedData.sav")));

            // The level label is one above MainLevel: a saved MainLevel of 2 comes back as label
            // 3.
            TestGame.Values.MainLevel = 2;
            TestGame.Values.Coins = 70;
            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            game.Run("restart");
            Assert.Contains("\"关卡 3\"", game.Screen());
            Assert.Contains("Coins \"70\"", game.Screen());
        }

        [Fact]
        public void OldVersionSavesGetTheNewLegendaryItemsQueued()
        {
            using TestGame game = new TestGame();
            string file = Path.Combine(game.App.DataPath, "SavedData.sav");
            // The same EncryptDecrypt call both decodes and re-encodes the file here, so the test
            // relies on it being its own inverse.
            string json = LoadSave.EncryptDecrypt(File.ReadAllText(file));
            json = json.Replace("\"version\":\"8\"", "\"version\":\"7\"");
            // The queue is forced to [0,1] so the upgrade's additions, 6, 7 and 8, show up after
            // the kept entries.
            json = System.Text.RegularExpressions.Regex.Replace(json, "\"legendaryGunsQueue\":\\[[^\\]]*\\]", "\"legendaryGunsQueue\":[0,1]");
            File.WriteAllText(file, LoadSave.EncryptDecrypt(json));

            game.Run("restart");
            Assert.Equal(new[] { 0, 1, 6, 7, 8 }, TestGame.Values.LegendaryGunsQueue.ToArray());

            // A version 5 save goes through the later steps too.
            File.WriteAllText(file, LoadSave.EncryptDecrypt(json.Replace("\"version\":\"7\"", "\"version\":\"5\"")));
            Assert.DoesNotContain("Exception", game.Run("restart", "wait 1"));
            Assert.Equal(new[] { 0, 1, 6, 7, 8 }, TestGame.Values.LegendaryGunsQueue.ToArray());
        }

        [Fact]
        public void ResetDataWipesTheSaveAndReloadsTheScene()
        {
            using TestGame game = new TestGame();
            TestGame.Values.Coins = 50;
            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            // The key is set by hand so its removal shows the delete clears PlayerPrefs as well as
            // the saved values.
            PlayerPrefs.SetString("Init Daily Reward", "true");

            game.Run("click Dev menu button", "click Delete save", "wait 1");
            Assert.False(PlayerPrefs.HasKey("Init Daily Reward"));
            Assert.Equal(0, TestGame.Values.Coins);
            Assert.Contains("state Lobby", game.Screen());
        }
    }
}
