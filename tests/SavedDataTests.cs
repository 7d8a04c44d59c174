/*
 * Exercises the game's save-file handling from a fresh install for each test. It checks that
 * corrupt or missing files are replaced, that finished rounds update progression, stats and
 * records, and that each manager writes XML the tests can read back directly with XmlSerializer.
 * Each test initializes only the managers it touches and loads missions through LoadMissions. The
 * record tests drive rounds through PlayRound, which walks RecordManager through start, result and
 * finalize. The last test saves records, starts the game in the setup room, and checks which best
 * times came back with a leaderboard rank.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Assets.Scripts;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Manual;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the game saves, without a scene: player settings, progression, records, stats, demo and
    /// tournament settings, each through the game's own managers and the files they write; and the
    /// saved best times a start through the Host's scenes submits to the leaderboard.
    /// </summary>
    public class SavedDataTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this constructor gives each test its own
        /// fresh install; tests below rely on that, for example expecting no demo settings file and
        /// no beaten missions.
        /// </summary>
        public SavedDataTests()
        {
            Game.NewInstall();
        }

        [Fact]
        public void AnUnreadableSettingsFileIsReplacedWithDefaults()
        {
            // The file exists but cannot be parsed as XML, so Initialize must take its fallback
            // path rather than the missing-file path.
            File.WriteAllText(Game.SavedFile(PlayerSettingsManager.PLAYER_SETTINGS_PATH), "not xml");

            PlayerSettingsManager.Instance.Initialize();

            // An anti-aliasing of 4 is the value expected from the defaults, showing that the bad
            // contents were not kept.
            Assert.Equal(4, PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing);
            // The fallback also rewrites the file, so the next start finds a readable
            // PlayerSettings document.
            Assert.Contains("<PlayerSettings", File.ReadAllText(Game.SavedFile(PlayerSettingsManager.PLAYER_SETTINGS_PATH)));
        }

        [Fact]
        public void SectionsUnlockWhenEnoughOfThePreviousSectionIsBeaten()
        {
            // Progression is set up first; the unlock checks that follow read which missions it
            // records as beaten.
            ProgressionManager.Instance.Initialize();
            LoadMissions();
            List<SectionMetaData> sections = MissionManager.Instance.MissionDB.TableOfContents.Sections;
            SectionMetaData first = sections[0];
            SectionMetaData second = sections[1];

            // Precondition: on a fresh install, neither of the first two sections has any beaten
            // mission.
            foreach (string missionID in first.MissionIDs.Concat(second.MissionIDs))
            {
                Assert.False(ProgressionManager.Instance.HasBeatenMission(missionID));
            }
            MissionManager.Instance.Initialize();
            Assert.True(first.IsUnlocked);
            // With nothing beaten, the second section is open only if it needs zero completions
            // from the first; any positive requirement must leave it locked.
            Assert.Equal(second.PreviousSectionCompletionCountRequiredBeforeUnlock == 0, second.IsUnlocked);

            foreach (string missionID in first.MissionIDs)
            {
                ProgressionManager.Instance.RecordBeatMission(missionID);
            }
            // Unlock state is refreshed by calling Initialize again after the beats; every mission
            // of the first section is now beaten, which meets any requirement up to that section's
            // size.
            MissionManager.Instance.Initialize();

            Assert.True(second.IsUnlocked);
        }

        [Fact]
        public void FinishedRoundsAreRecordedWithTheBestTimeKeptTheNewestHundredAndSaved()
        {
            ProgressionManager.Instance.Initialize();
            StatsManager.Instance.Initialize();
            RecordManager.Instance.Initialize();
            LoadMissions();
            Mission mission = MissionManager.Instance.GetMission("firsttime");
            // Round times below are offsets under this limit, so 90 seconds under beats 60 under,
            // which beats 30 under.
            float timeLimit = mission.GeneratorSetting.TimeLimit;

            GameRecord first = PlayRound(mission, GameResultEnum.Defused, timeLimit - 60f);
            GameRecord slower = PlayRound(mission, GameResultEnum.Defused, timeLimit - 30f);
            // The first defuse is best by default; the one 30 seconds slower is not.
            Assert.True(RecordManager.Instance.IsBestRecord(first));
            Assert.False(RecordManager.Instance.IsBestRecord(slower));
            // A tie with the current best does not replace it, so the earlier record keeps the
            // title.
            GameRecord tie = PlayRound(mission, GameResultEnum.Defused, timeLimit - 60f);
            Assert.False(RecordManager.Instance.IsBestRecord(tie));
            GameRecord exploded = PlayRound(mission, GameResultEnum.ExplodedDueToStrikes, 10f);
            // The exploded round in between does not stop this later, faster defuse from becoming
            // best.
            GameRecord faster = PlayRound(mission, GameResultEnum.Defused, timeLimit - 90f);
            Assert.True(RecordManager.Instance.IsBestRecord(faster));

            Assert.True(ProgressionManager.Instance.HasBeatenMission("firsttime"));
            // Four defuses (first, slower, tie, faster) and one explosion, as counted by the stats
            // manager.
            Assert.Equal(4, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_BOMBS_DEFUSED));
            Assert.Equal(1, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_BOMBS_EXPLODED));
            Assert.True(StatsManager.Instance.GetAchievementUnlocked(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB));

            // The recent records keep the newest hundred, newest first.
            List<int> ids = new List<int> { exploded.RecordID, faster.RecordID };
            // Together with exploded and faster, 98 more rounds make exactly 100, so the three
            // oldest defuses (first, slower, tie) are the ones that must drop out.
            for (int i = 0; i < 98; i++)
            {
                ids.Add(PlayRound(mission, GameResultEnum.ExplodedDueToTime, timeLimit).RecordID);
            }
            RecordManager.Instance.WriteRecordsSaveData();

            // Newest first is checked by sorting IDs in descending order, which assumes each new
            // round gets a larger RecordID.
            Assert.Equal(ids.OrderByDescending(id => id), ReadXml<GameRecord[]>("records.xml").Select(record => record.RecordID));
            // Best times are saved apart from the recent list, keyed by mission ID, and still hold
            // the faster round after 98 time-outs.
            Assert.Equal(faster.RecordID, ReadXml<SerializableDictionary<string, GameRecord>>("best_times.xml")["firsttime"].RecordID);
        }

        [Fact]
        public void StatsAndAchievementsAreRecordedAndSaved()
        {
            StatsManager.Instance.Initialize();
            List<string> changed = new List<string>();
            List<bool> firstTimes = new List<bool>();
            int syncs = 0;
            // Changes are reported as running totals: strikes go 1, then 1 + 2 = 3, and the
            // replaced value arrives as 4.
            StatsManager.Instance.OnStatChanged += (id, data) => changed.Add(id + "=" + data.IntValue);
            StatsManager.Instance.OnAchievementUnlocked += (id, firstTime) => firstTimes.Add(firstTime);
            StatsManager.Instance.OnSyncWithServers += () => syncs++;

            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 1);
            StatsManager.Instance.RecordStatChange(StatsIDs.STAT_STRIKES, 2);
            StatsManager.Instance.ReplaceStatValue(StatsIDs.STAT_THE_BASICS, 4);
            StatsManager.Instance.RecordAchievementUnlock(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB);
            // Unlocking the same achievement twice raises the event both times, with firstTime
            // true only on the first.
            StatsManager.Instance.RecordAchievementUnlock(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB);
            StatsManager.Instance.WriteStatsSaveData();

            Assert.Equal(new[] { StatsIDs.STAT_STRIKES + "=1", StatsIDs.STAT_STRIKES + "=3", StatsIDs.STAT_THE_BASICS + "=4" }, changed);
            Assert.Equal(new[] { true, false }, firstTimes);
            // Across the five recording calls and the save, exactly one sync with servers is
            // raised.
            Assert.Equal(1, syncs);

            // The values read next must survive a restart, so they have to come from the saved
            // file.
            Game.Restart();
            StatsManager.Instance.Initialize();
            Assert.Equal(3, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_STRIKES));
            Assert.Equal(4, StatsManager.Instance.GetStatIntValue(StatsIDs.STAT_THE_BASICS));
            Assert.True(StatsManager.Instance.GetAchievementUnlocked(StatsIDs.ACHIEVEMENT_ID_FIRST_BOMB));
        }

        [Fact]
        public void DemoModeOffIgnoresTheOtherSettingsInTheFile()
        {
            // The file asks to skip the tournament post-game, but with Mode Off that setting must
            // not take effect.
            WriteXml("demoSettings.xml", new DemoSettings() { Mode = DemoSettings.DemoModeEnum.Off, SkipTournamentPostGame = true });

            DemoManager.Instance.Initialize();

            Assert.True(DemoManager.Instance.Initialized);
            Assert.False(DemoManager.Instance.Settings.SkipTournamentPostGame);
        }

        [Fact]
        public void DemoSettingsAreCreatedWhenMissing()
        {
            // No demo file exists on a fresh install, so this exercises the create path.
            DemoManager.Instance.Initialize();

            // FromFile is the mode that a newly created default file carries.
            Assert.Equal(DemoSettings.DemoModeEnum.FromFile, DemoManager.Instance.Settings.Mode);
            Assert.True(File.Exists(Game.SavedFile("demoSettings.xml")));
        }

        [Fact]
        public void TournamentSettingsWithoutANameFallBackToDefaultsThatStartNoTournament()
        {
            // Written as raw text so the Name element can be empty: valid XML, but no usable
            // tournament.
            File.WriteAllText(Game.SavedFile("tournamentSettings.xml"), "<TournamentSettings><Enabled>true</Enabled><Name></Name></TournamentSettings>");

            TournamentManager.Instance.Initialize();

            Assert.True(TournamentManager.Instance.Initialized);
            // Initialization still completes, yet no tournament becomes active even though Enabled
            // is true.
            Assert.False(TournamentManager.Instance.IsActive);
        }

        [Fact]
        public void AStartSubmitsTheBestTimesNotYetOnTheLeaderboard()
        {
            ProgressionManager.Instance.Initialize();
            StatsManager.Instance.Initialize();
            RecordManager.Instance.Initialize();
            LoadMissions();
            GameRecord unreported = PlayRound(MissionManager.Instance.GetMission("firsttime"), GameResultEnum.Defused, 100f);
            PlayRound(MissionManager.Instance.GetMission("somethingoldsomethingnew"), GameResultEnum.Defused, 100f);
            // A recorded rank of 5 marks this mission's best as already on the leaderboard.
            RecordManager.Instance.RecordLeaderboardRank("somethingoldsomethingnew", 5);
            // Saved so that the start in the setup room reads these records.
            RecordManager.Instance.WriteRecordsSaveData();
            Assert.False(unreported.SubmittedToLeaderboard);

            // The leaderboard service ranks the only score it holds first; the one already ranked
            // is not sent again.
            Game.StartInSetupRoom();
            Assert.Equal(1, RecordManager.Instance.GetBestRecordForMission("firsttime").LeaderboardRank);
            Assert.Equal(5, RecordManager.Instance.GetBestRecordForMission("somethingoldsomethingnew").LeaderboardRank);
        }

        /// <summary>
        /// Plays one round on a new Bomb with a fixed seed of 7 through RecordManager's start,
        /// result and finalize steps in that order, and returns the record the round produced; each
        /// call creates another Bomb GameObject.
        /// </summary>
        private GameRecord PlayRound(Mission mission, GameResultEnum result, float timeElapsed)
        {
            Bomb bomb = new GameObject("Bomb").AddComponent<Bomb>();
            bomb.Seed = 7;
            RecordManager.Instance.StartNewRound(mission, bomb);
            // The elapsed time is passed for both time arguments of SetResult.
            RecordManager.Instance.SetResult(result, timeElapsed, timeElapsed);
            RecordManager.Instance.FinalizeRound();
            return RecordManager.Instance.GetCurrentRecord();
        }

        /// <summary>
        /// Disposing the writer flushes and closes the file before the manager under test opens it.
        /// </summary>
        private void WriteXml<T>(string fileName, T obj)
        {
            using (StreamWriter writer = new StreamWriter(Game.SavedFile(fileName)))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }

        /// <summary>
        /// Reads a save file back with the same serializer, so the test sees what a later load
        /// would see.
        /// </summary>
        private static T ReadXml<T>(string fileName)
        {
            using (StreamReader reader = new StreamReader(Game.SavedFile(fileName)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// The mission database, which on its first load asks the input manager whether motion
        /// controls are on.
        /// </summary>
        private static void LoadMissions()
        {
            // The input manager must exist before MissionManager.Initialize runs; Object here is
            // UnityEngine's.
            Object.Instantiate(Host.InputPrefabs.InputManager());
            MissionManager.Instance.Initialize();
        }
    }
}
