using System.Linq;
using System.Reflection;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Logging;
using Assets.Scripts.Props;
using DarkTonic.MasterAudio;
using Host;
using log4net;
using log4net.Core;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The pacing events in the Host's gameplay room: while the player does well the lights cut out
    /// and the alarm clock rings until the player turns it off; the emergency light comes on for the
    /// last minute.
    /// </summary>
    public class PacingTests
    {
        public PacingTests()
        {
            NewInstall();
        }

        /// <summary>
        /// The Needy section's mission, which has pacing events, started from the binder on a fixed
        /// seed; the given number of its modules passed as their expert's answers would make them.
        /// </summary>
        private static FacilityRoom StartRound(int passed)
        {
            StartInSetupRoom("firsttime", "somethingoldsomethingnew");
            GameplayState.BombSeedToUse = 1;
            Type("a", "down", "down", "down", "down", "a", "up");
            Assert.Equal("[mainScene] selected: MissionEntry(Clone) | One Step Up | 3.1", GameHost.Describe());
            Type("a", "a");
            Run(20f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
            foreach (BombComponent module in bomb.BombComponents.Where(c => c.IsSolvable).Take(passed))
            {
                typeof(BombComponent).GetMethod("HandlePass", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(module, null);
            }
            return (FacilityRoom)SceneManager.Instance.GameplayState.Room;
        }

        private static string Lighting(FacilityRoom room)
        {
            return room.GetComponent<LightmapRoom>().CurrentLightingConfig.Name;
        }

        private static bool Playing(string soundGroup)
        {
            return MasterAudio.GrabGroup(soundGroup).GetComponentsInChildren<AudioSource>().Any(source => source.isPlaying);
        }

        [Fact]
        public void WhileThePlayerDoesWellTheLightsBuzzGoOutAndComeBack()
        {
            FacilityRoom room = StartRound(2);
            Run(200f, () => Lighting(room) == FacilityRoom.LIGHTS_BUZZ_NAME);
            Assert.True(Playing("light_buzz"));
            Run(2f);
            Assert.Equal(FacilityRoom.LIGHTS_OFF_NAME, Lighting(room));
            Run(12f);
            Assert.Equal(FacilityRoom.LIGHTS_NORMAL_NAME, Lighting(room));
            Assert.True(Playing("light_buzz_short"));
            // The game's own log of the round, in the Needy section's mission, holds no error.
            Assert.Empty(LogManager.GetRepository(typeof(Bomb).Assembly).GetAppenders().OfType<SaveOnRequestAppender>().Single().GetEvents().Where(e => e.Level >= Level.Error).Select(e => e.RenderedMessage));
        }

        [Fact]
        public void TheEmergencyLightComesOnForTheLastMinute()
        {
            FacilityRoom room = StartRound(0);
            EmergencyLight emergencyLight = room.GetComponentInChildren<EmergencyLight>();
            Run(200f, () => SceneManager.Instance.GameplayState.Bomb.GetTimer().TimeRemaining < 61f);
            Assert.False(emergencyLight.LampObjects[0].activeSelf);
            Run(2f);
            Assert.True(emergencyLight.LampObjects[0].activeSelf);
            Assert.Equal(FacilityRoom.LIGHTS_EMERGENCY_NAME, Lighting(room));
            Assert.True(Playing("emergencyalarm"));
        }

        [Fact]
        public void TheAlarmClockRingsUntilThePlayerTurnsItOff()
        {
            FacilityRoom room = StartRound(2);
            AlarmClock clock = room.GetComponentInChildren<AlarmClock>();
            Run(200f, () => clock.RingingIndicator.activeSelf);
            Assert.True(Playing("alarm_clock_beep"));

            Press("left");
            Assert.Equal("[gameplayScene] selected: AlarmClock(Clone)", GameHost.Describe());
            Press("a");
            Assert.False(clock.RingingIndicator.activeSelf);
            Assert.False(Playing("alarm_clock_beep"));
            Assert.True(Playing("alarm_clock_snooze"));
        }
    }
}
