using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The bomb's and the timer's rules on a bomb built in code, outside any scene: strikes, the
    /// strike limit, the timer's rate and ticks, detonation at zero, and defusal.
    /// </summary>
    public class BombTests : IDisposable
    {
        private readonly Bomb bomb;
        private readonly TimerComponent timer;
        private int detonations;
        private int solves;

        public BombTests()
        {
            Game.NewInstall();
            bomb = new GameObject("Bomb").AddComponent<Bomb>();
            timer = AddComponent<TimerComponent>();
            Events.BombEvents.OnBombDetonated += OnDetonated;
            Events.BombEvents.OnBombSolved += OnSolved;
        }

        public void Dispose()
        {
            Events.BombEvents.OnBombDetonated -= OnDetonated;
            Events.BombEvents.OnBombSolved -= OnSolved;
        }

        private void OnDetonated()
        {
            detonations++;
        }

        private void OnSolved()
        {
            solves++;
        }

        private T AddComponent<T>() where T : BombComponent
        {
            return Place(bomb, new GameObject(typeof(T).Name).AddComponent<T>());
        }

        [Fact]
        public void StrikesCountAndTheStrikeAtTheLimitDetonates()
        {
            bomb.NumStrikesToLose = 3;
            bomb.SetTotalTime(300f);

            Assert.False(bomb.OnStrike(null));
            Assert.False(bomb.OnStrike(null));
            Assert.Equal(2, bomb.NumStrikes);
            Assert.False(bomb.HasDetonated);

            Assert.True(bomb.OnStrike(null));
            Assert.True(bomb.HasDetonated);
            Assert.Equal(1, detonations);
            // A detonated bomb takes no more strikes.
            Assert.False(bomb.OnStrike(null));
            Assert.Equal(3, bomb.NumStrikes);
        }

        [Fact]
        public void TheTimerRunsDownAtTheStrikeRateTicksEachSecondAndDetonatesAtZero()
        {
            List<int> remainingAtTicks = new List<int>();
            timer.TimerTick += (elapsed, remaining) => remainingAtTicks.Add(remaining);
            bomb.SetTotalTime(5f);
            Assert.False(timer.IsSolvable);

            Run(1f);
            Assert.Equal(5f, timer.TimeRemaining);

            timer.StartTimer();
            Run(1.1f);
            Assert.Equal(3.9f, timer.TimeRemaining, 2);
            Assert.Equal(new[] { 4 }, remainingAtTicks);

            bomb.OnStrike(null);
            Assert.Equal(1.25f, timer.GetRate());
            Run(2f);
            Assert.Equal(1.4f, timer.TimeRemaining, 2);
            Assert.Equal(3.6f, timer.TimeElapsed, 2);
            Assert.Equal(new[] { 4, 3, 2 }, remainingAtTicks);
            Assert.False(bomb.HasDetonated);

            Run(1.5f);
            Assert.Equal(0f, timer.TimeRemaining);
            Assert.True(bomb.HasDetonated);
            Assert.Equal(1, detonations);
            Assert.Equal(new[] { 4, 3, 2, 1, 0 }, remainingAtTicks);
        }

        [Fact]
        public void SolvingEverySolvableComponentDefusesAndStopsTheTimer()
        {
            BombComponent first = AddComponent<BombComponent>();
            BombComponent second = AddComponent<BombComponent>();
            BombComponent needy = AddComponent<BombComponent>();
            needy.IsSolvable = false;
            bomb.SetTotalTime(60f);
            timer.StartTimer();
            Assert.Equal(2, bomb.GetSolvableComponentCount());

            first.IsSolved = true;
            Assert.False(bomb.OnPass(first));
            Assert.False(bomb.OnPass(needy));
            Assert.Equal(1, bomb.GetSolvedComponentCount());
            Assert.False(bomb.IsSolved());

            second.IsSolved = true;
            Assert.True(bomb.OnPass(second));
            Assert.True(bomb.IsSolved());
            Assert.Equal(1, solves);

            float remaining = timer.TimeRemaining;
            Run(1f);
            Assert.Equal(remaining, timer.TimeRemaining);
            // A defused bomb neither takes strikes nor detonates.
            Assert.False(bomb.OnStrike(null));
            Assert.False(bomb.HasDetonated);
        }

        [Fact]
        public void FormattedTimeShowsMinutesAndSecondsAndHundredthsUnderAMinute()
        {
            Assert.Equal("05:00", TimerComponent.GetFormattedTime(300f, true));
            Assert.Equal("01:05", TimerComponent.GetFormattedTime(65.9f, true));
            Assert.Equal("59.50", TimerComponent.GetFormattedTime(59.5f, true));
            Assert.Equal("00:59", TimerComponent.GetFormattedTime(59.5f, false));
        }

        [Fact]
        public void MaxModulesOfAPrefabCountsTheFaceAnchorsLessTheTimer()
        {
            Bomb prefab;
            using (EngineLoop.Prefabs())
            {
                prefab = new GameObject("Case").AddComponent<Bomb>();
                prefab.Faces = new List<BombFace>();
                for (int f = 0; f < 2; f++)
                {
                    BombFace face = new GameObject("Face").AddComponent<BombFace>();
                    face.transform.parent = prefab.transform;
                    face.Anchors = new List<Transform>();
                    for (int a = 0; a < 6; a++)
                    {
                        face.Anchors.Add(new GameObject("Anchor").transform);
                    }
                    prefab.Faces.Add(face);
                }
            }

            Assert.Equal(11, prefab.GetMaxModules());
        }
    }
}
