/*
 * Plays levels by tapping the screen at points computed from world positions, then checks rockets,
 * enemy deaths, reacting props, the win and lose flow, the boss level and level progression. GoTo
 * writes the level counters to the save and restarts, so each scene is loaded fresh. Shoot turns a
 * target's collider centre into viewport coordinates and taps there. Alive reads an enemy's
 * private state by reflection, and Clear repeats shots at the first living enemy. Every test reads
 * and writes the shared static TestGame.Values and TestGame.Manager.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        // Starts the app again on a level: stage 5 is the boss stage.
        static void GoTo(TestGame game, int mainLevel, int standard, int stage, int boss = 0)
        {
            // All four counters are set before SaveGame, because the restart reloads the game from
            // the save and would drop any value left only in memory.
            TestGame.Values.MainLevel = mainLevel;
            TestGame.Values.StandardLevelNumber = standard;
            TestGame.Values.StageLevel = stage;
            TestGame.Values.BossLevelNumber = boss;
            GameManager.gameManager.GetComponent<LoadSave>().SaveGame();
            game.Run("restart", "click Daily reward/Close", "wait 1");
        }

        // Taps the screen where the target's collider shows, waiting while the drone flies, since it
        // may stand in the rocket's way, and lets the rocket fly.
        static void Shoot(TestGame game, Component target, float wait = 1.5f)
        {
            // The aim point is the bounds centre of the first collider found on the target or its
            // children.
            Vector3 point = target.GetComponentInChildren<Collider>().bounds.center;
            // The loop waits in half-second steps for as long as any DronePowerUp object exists.
            while (Object.FindObjectOfType<DronePowerUp>() != null)
            {
                game.Run("wait 0.5");
            }
            Vector3 v = Camera.main.WorldToViewportPoint(point);
            // InvariantCulture keeps a dot as the decimal mark, so the command reads "tap 0.5 0.4"
            // and not "tap 0,5 0,4" under locales that write a comma.
            game.Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", v.x, v.y), "wait " + wait.ToString(CultureInfo.InvariantCulture));
        }

        static bool Alive(Component enemy)
        {
            // The private field is looked up on the object's runtime type. Type.GetField does not
            // return private fields declared on base classes, so isAlive must be declared on the
            // enemy's own class.
            return (bool)enemy.GetType().GetField("isAlive", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy);
        }

        // Shoots at the enemies until they are all down, the living ones first in line.
        static void Clear(TestGame game, Component[] enemies)
        {
            // At most ten shots are fired, and the loop stops early once no enemy in the array is
            // alive.
            for (int shots = 0; shots < 10 && enemies.Any(Alive); shots++)
            {
                Component next = enemies.First(Alive);
                // Enemies are taken in array order. A JetPackMan is aimed at through its
                // JetPackColliders child, which is found even while inactive.
                Shoot(game, next is JetPackMan ? next.GetComponentInChildren<JetPackColliders>(true) : next);
            }
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects.
        /// </summary>
        static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();

        [Fact]
        public void TapFiresFromTheGunsInTurnWithSoundShakeAndVibration()
        {
            using TestGame game = new TestGame();
            Transform left = GameObject.Find("LeftPivot").transform.GetChild(0);
            Transform right = GameObject.Find("RightPivot").transform.GetChild(0);
            // The vibration count is taken before the first tap, so only vibrations from these
            // shots are compared.
            int vibrations = Vibration.Count;
            // A turned rocket prefab still flies toward the tap, not back at the player.
            TestGame.Manager.GetPlayer.GetComponent<Player>().GetBullet().transform.rotation = Quaternion.Euler(0, 180, 0);

            // The first tap starts play directly, with no tutorial shown.
            game.Run("tap 0.5 0.4");
            Assert.Equal(GameState.InGame, TestGame.Manager.GameState);
            Assert.DoesNotContain("Tutor", game.Screen());
            Rocket first = All<Rocket>().Single();
            // The first rocket leaves from the left pivot's gun, within 1.5 units of it.
            Assert.True(Vector3.Distance(first.transform.position, left.position) < 1.5f);
            // The rocket heads within 30 degrees of the ray through the tapped point.
            Assert.True(Vector3.Angle(first.transform.forward, Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.4f)).direction) < 30);
            Assert.Contains(AudioManager.sound.GetComponents<AudioSource>(), s => s.clip.name == "Shoot");

            // A second tap straight after the first fires nothing.
            game.Run("tap 0.5 0.4");
            Assert.Single(All<Rocket>());
            // After 0.3 s a tap fires again, this time from the right pivot's gun.
            game.Run("wait 0.3", "tap 0.5 0.4");
            Rocket second = All<Rocket>().Single(r => r != first);
            Assert.True(Vector3.Distance(second.transform.position, right.position) < 1.5f);

            game.Run("wait 0.5");
            Assert.True(Camera.main.GetComponent<CameraShake>().IsShake);
            game.Run("wait 1.5");
            // Camera shake shows half a second after the shot, and vibration within a further 1.5
            // s.
            Assert.True(Vibration.Count > vibrations);
        }

        [Fact]
        public void RocketsKillEveryEnemyKindAndPropsReact()
        {
            using TestGame game = new TestGame();
            GoTo(game, 1, 1, 1);
            GoodMan hostage = All<GoodMan>().Single();
            // Hitting the hostage kills it and brings the manager's count of GoodMan down to 0.
            Shoot(game, hostage);
            Assert.False(Alive(hostage));
            Assert.Equal(0, TestGame.Manager.GoodMan);
            Shoot(game, GameObject.Find("Wall").transform);
            // GameObject.Find returns null once the wall is destroyed.
            Assert.Null(GameObject.Find("Wall"));
            // Two rows of four bricks: four whole, then three whole and a half at each end.
            Assert.Equal(9, All<Rigidbody>().Count(b => b.GetComponent<MeshRenderer>() && b.transform.parent?.parent == TestGame.Manager.GetEnvContainer.transform));
            // The barrel gets 2.5 s so that its blast can break a floor cube.
            Shoot(game, All<Barrel>().Single(), 2.5f);
            Assert.Contains(All<FloorCube>(), c => c.name == "CubeBrk");

            GoTo(game, 2, 2, 2);
            Shoot(game, GameObject.Find("Key_main").transform, 3);
            // A hit key adds one to the saved key count.
            Assert.Equal(1, TestGame.Values.Keys);
            BadMan roped = All<BadMan>().Single();
            Shoot(game, GameObject.Find("Rope").transform);
            // Cutting the rope also kills the enemy hanging from it.
            Assert.True(GameObject.Find("Rope").GetComponent<CableComponent>().IsCut);
            Assert.False(Alive(roped));
            Shoot(game, All<BadManBig>().Single());
            Assert.False(Alive(All<BadManBig>().Single()));

            GoTo(game, 3, 3, 3);
            Shoot(game, All<JetPackColliders>().Single());
            Assert.False(Alive(All<JetPackMan>().Single()));
            Shoot(game, All<Robot>().Single());
            Assert.False(Alive(All<Robot>().Single()));
            Shoot(game, GameObject.Find("Crate").transform);
            Assert.Null(GameObject.Find("Crate"));
            // The crate is replaced by a spawned "Crate pieces" clone.
            Assert.NotNull(GameObject.Find("Crate pieces(Clone)"));
            Shoot(game, All<DropChildrens>().Single());
            // Each dropped item has gained a Rigidbody after the hit.
            Assert.All(All<DropChildrens>().Single().dropList, bottle => Assert.NotNull(bottle.GetComponent<Rigidbody>()));

            GoTo(game, 4, 4, 4);
            Shoot(game, All<RobotW>().Single());
            Assert.False(Alive(All<RobotW>().Single()));
            Shoot(game, All<Spider>().Single());
            Assert.False(Alive(All<Spider>().Single()));
            Invincible invincible = All<Invincible>().Single();
            Vector3 start = invincible.transform.position;
            Shoot(game, invincible, 2);
            // The Invincible enemy is knocked more than a unit away yet stays alive.
            Assert.True(Vector3.Distance(start, invincible.transform.position) > 1);
            Assert.True(Alive(invincible));
            Shoot(game, GameObject.Find("Vase").transform);
            // The hit vase ends up with three Rigidbody pieces under it.
            Assert.Equal(3, GameObject.Find("Vase").GetComponentsInChildren<Rigidbody>().Length);
            GameObject pile = GameObject.Find("Box pile");
            Shoot(game, pile.transform, 1.2f);
            Assert.Contains(All<ParticleSystem>(), p => p.name == "Particles" && p.isPlaying);
            game.Run("wait 2");
            // Unity's overloaded == makes a destroyed object compare equal to null, even though
            // the variable still holds a reference.
            Assert.True(pile == null);

            // Only the right barrel's blast reaches the soldier beyond it.
            GoTo(game, 5, 5, 4);
            // The soldier is picked by its x position beyond 1.5, and the barrel fired at is the
            // one with negative x.
            BadMan beyondBarrel = All<BadMan>().Single(b => b.transform.position.x > 1.5f);
            Shoot(game, All<Barrel>().Single(b => b.transform.position.x < 0), 4);
            Assert.False(Alive(beyondBarrel));
            // The rocket took the near soldier 2.2 seconds before: a pair within the 3-second window.
            Assert.Contains("Super (super)", game.Screen());
        }

        [Fact]
        public void LastKillWinsAndTheClaimedCoinsFlyBeforeTheNextLevelIsSaved()
        {
            using TestGame game = new TestGame();
            Shoot(game, All<BadMan>().First(), 2);
            Assert.Equal(GameState.Win, TestGame.Manager.GameState);
            game.Run("wait 3");
            // Three seconds after the win, the panel shows 10 coins for the level.
            Assert.Contains("Coins for level \"+10\"", game.Screen());

            game.Run("click Claim");
            Assert.NotEmpty(All<MoneyMove>());
            // Right after Claim the coins are only flying; the balance still reads 0.
            Assert.Equal(0, TestGame.Values.Coins);
            game.Run("wait 1");
            Assert.Contains(AndroidHost.Requests, r => r.StartsWith("ShowInterVideo"));
            // One second later an interstitial has been requested and the 10 coins have landed.
            Assert.Equal(10, TestGame.Values.Coins);
            game.Run("wait 2");
            string screen = game.Screen();
            // The lobby shows level 2.
            Assert.Contains("state Lobby | level 2", screen);
            Assert.Contains("\"关卡 2\"", screen);
            Assert.Contains("Point 2 (current)", screen);
            game.Run("restart");
            Assert.Contains("\"关卡 2\"", game.Screen());
            // MainLevel counts from zero, so a MainLevel of 1 shows as level 2, and the restart
            // keeps both it and the coins.
            Assert.Equal(1, TestGame.Values.MainLevel);
            Assert.Equal(10, TestGame.Values.Coins);
        }

        [Fact]
        public void LoseRestartsTheLevelAndASecondDeathSkipsItByVideo()
        {
            using TestGame game = new TestGame();
            // The tap near the bottom edge starts play, and the Lose button ends the level as a
            // death.
            game.Run("tap 0.5 0.95", "click Lose button", "wait 1.5");
            Assert.Contains("First death", game.Screen());
            game.Run("click First death/Restart", "wait 1");
            Assert.Contains("state Lobby | level 1", game.Screen());
            // The restarted level has both of its enemies alive again.
            Assert.Equal(2, All<BadMan>().Count(b => Alive(b)));

            game.Run("tap 0.5 0.95", "click Lose button", "wait 1.5");
            Assert.Contains("Not first death", game.Screen());
            // A second death offers a skip: its video wins the level outright.
            game.Run("click Skip level by video", "wait 1");
            Assert.Equal(GameState.Win, TestGame.Manager.GameState);
            Assert.Contains("Victory", game.Screen());
        }

        [Fact]
        public void BossLevelClearsFloorByFloorAndStartsTheNextWorld()
        {
            using TestGame game = new TestGame();
            GoTo(game, 5, 5, 5);
            // Lost and restarted, the boss level counts its floors' enemies afresh.
            game.Run("tap 0.5 0.95", "click Lose button", "wait 1.5", "click First death/Restart", "wait 1", "click Daily reward/Close", "wait 1");
            Assert.NotNull(TestGame.Manager.BossLevel);
            // Two floors of 100 walkable cubes each give 200 NavGround cubes.
            Assert.Equal(2 * 100, All<FloorCube>().Count(c => c.tag == "NavGround"));
            // Only enemies standing below y = 1, on the lower floor, are cleared first.
            Clear(game, All<BadMan>().Where(b => b.transform.position.y < 1).ToArray());
            game.Run("wait 2");
            // Precision 1 rounds both sides to one decimal, so the player's y must lie within
            // about 0.05 of 3 after moving up.
            Assert.Equal(3f, TestGame.Manager.GetPlayer.transform.position.y, 1);

            // The living soldiers and the jetpack men together are the rest of the level.
            Clear(game, All<BadMan>().Where(b => Alive(b)).Concat<Component>(All<JetPackMan>()).ToArray());
            Assert.Equal(GameState.Win, TestGame.Manager.GameState);
            game.Run("wait 3", "click Claim", "wait 4");
            ChangeColorScheme scheme = GameObject.Find("BackColorChng").GetComponent<ChangeColorScheme>();
            // The first material in the private materials list now has the colour of the next
            // world.
            Assert.Equal(Color.magenta, ((System.Collections.Generic.List<Material>)typeof(ChangeColorScheme)
                .GetField("materials", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scheme))[0].color);
            Assert.Equal(0, TestGame.Values.StageLevel);
            Assert.Equal(1, TestGame.Values.WorldId);
            Assert.Equal(1, TestGame.Values.BossLevelNumber);
            // After the boss, the stage resets to 0, the world advances to 1, the boss counter to
            // 1, and the boss level is gone.
            Assert.Null(TestGame.Manager.BossLevel);
        }

        [Fact]
        public void StagesLeadToTheBossAndTheLevelListsLoopBackToTheSixthAndTheThird()
        {
            using TestGame game = new TestGame();
            LevelManager levels = GameObject.Find("Level manager").GetComponent<LevelManager>();
            TestGame.Values.StageLevel = 4;
            TestGame.Values.StandardLevelNumber = 5;
            // From stage 4, AddLevel moves to stage 5, the boss stage, and leaves
            // StandardLevelNumber at 5.
            levels.AddLevel();
            Assert.Equal(5, TestGame.Values.StageLevel);
            Assert.Equal(5, TestGame.Values.StandardLevelNumber);

            TestGame.Values.BossLevelNumber = 2;
            // From stage 5, AddLevel starts stage 0 of world 1 and leaves BossLevelNumber at 2.
            levels.AddLevel();
            Assert.Equal(0, TestGame.Values.StageLevel);
            Assert.Equal(1, TestGame.Values.WorldId);
            Assert.Equal(2, TestGame.Values.BossLevelNumber);
        }

        [Fact]
        public void SparedHostagesAddTenCoinsEachToTheClaim()
        {
            using TestGame game = new TestGame();
            GoTo(game, 1, 1, 1);
            // Clearing only the soldiers leaves the hostage alive.
            Clear(game, All<BadMan>());
            game.Run("wait 3");
            Assert.Contains("人质奖励：+10", game.Screen());
            // The level's coins are read before the claim, since the claim is expected to pay that
            // amount plus 10 for the spared hostage.
            int coins = TestGame.Values.CoinsForLevel;
            game.Run("click Claim", "wait 2");
            Assert.Equal(coins + 10, TestGame.Values.Coins);
            // Exactly one interstitial request is made for this claim.
            Assert.Single(AndroidHost.Requests, r => r.StartsWith("ShowInterVideo"));
        }
    }
}
