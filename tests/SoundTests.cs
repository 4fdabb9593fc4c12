/*
 * Drives AudioManager through a running TestGame and judges each Play call by the AudioSource
 * components it leaves on the manager, with sound switched on and off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundTests
    {
        [Fact]
        public void NamedSoundsPlayOnlyWhileSoundIsOn()
        {
            using TestGame game = new TestGame();
            AudioManager audio = AudioManager.sound;

            audio.Play("Shoot");
            Assert.Contains(audio.GetComponents<AudioSource>(), source => source.clip.name == "Shoot" && source.isPlaying);

            // The wait lets the first Shoot source finish and be removed, so an empty list
            // afterwards shows that the muted call added nothing.
            game.Run("wait 1");
            TestGame.Values.IsSoundOn = false;
            audio.Play("Shoot");
            Assert.Empty(audio.GetComponents<AudioSource>());

            TestGame.Values.IsSoundOn = true;
            audio.Play("Nothing");
            Assert.Contains("Warning: Wrong sound name:Nothing", EngineHost.Logs);

            // A half-pitch sound plays twice its clip's length before its source goes.
            audio.sounds.First(s => s.name == "Shoot").pitch = 0.5f;
            audio.Play("Shoot");
            game.Run("wait 0.75");
            Assert.Contains(audio.GetComponents<AudioSource>(), source => source.isPlaying);
        }
    }
}
