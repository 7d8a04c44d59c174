using System.IO;
using Assets.Scripts.Settings;
using Xunit;

namespace Tests
{
    public class PlayerSettingsTests
    {
        [Fact]
        public void FirstStartWritesDefaultsAndALaterStartReadsAChangeBack()
        {
            Game.NewInstall();
            PlayerSettingsManager.Instance.Initialize();

            Assert.True(PlayerSettingsManager.Instance.Initialized);
            Assert.True(File.Exists(Game.SavedFile(PlayerSettingsManager.PLAYER_SETTINGS_PATH)));
            Assert.Equal(100, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);

            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume = 40;
            PlayerSettingsManager.Instance.SavePlayerSettings();

            Game.Restart();
            PlayerSettingsManager.Instance.Initialize();
            Assert.Equal(40, PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
            Assert.Equal(100, PlayerSettingsManager.Instance.PlayerSettings.SFXVolume);
        }

        [Fact]
        public void AnUnreadableSettingsFileIsReplacedWithDefaults()
        {
            Game.NewInstall();
            File.WriteAllText(Game.SavedFile(PlayerSettingsManager.PLAYER_SETTINGS_PATH), "not xml");

            PlayerSettingsManager.Instance.Initialize();

            Assert.Equal(4, PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing);
            Assert.Contains("<PlayerSettings", File.ReadAllText(Game.SavedFile(PlayerSettingsManager.PLAYER_SETTINGS_PATH)));
        }
    }
}
