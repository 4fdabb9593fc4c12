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

            game.Run("wait 1");
            TestGame.Values.IsSoundOn = false;
            audio.Play("Shoot");
            Assert.Empty(audio.GetComponents<AudioSource>());

            TestGame.Values.IsSoundOn = true;
            audio.Play("Nothing");
            Assert.Contains("Warning: Wrong sound name:Nothing", EngineHost.Logs);
        }
    }
}
