/*
 * Each test gets a fresh install, a bomb object and a timer component placed on it the way the
 * generator places components. The constructor subscribes a counter to the static bomb-solved
 * event, and Dispose unsubscribes it, so the solve count belongs to one test only. One test passes
 * components one by one, then checks that the timer has frozen and that strikes are refused. The
 * other test checks the timer's text for a few given times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The bomb's and the timer's rules on a bomb built in code, outside any scene: defusal, and the
    /// time as the timer shows it.
    /// </summary>
    public class BombTests : IDisposable
    {
        private readonly Bomb bomb;
        private readonly TimerComponent timer;
        private int solves;

        public BombTests()
        {
            // Starts from an empty engine, reset statics and a data folder of this test's own, so
            // nothing left by an earlier test is in the scene when the bomb is built.
            Game.NewInstall();
            bomb = new GameObject("Bomb").AddComponent<Bomb>();
            timer = AddComponent<TimerComponent>();
            // The event is static and outlives this instance. Dispose, which xUnit calls after
            // each test, removes the handler so that solves in a later test are not counted here.
            Events.BombEvents.OnBombSolved += OnSolved;
        }

        public void Dispose()
        {
            Events.BombEvents.OnBombSolved -= OnSolved;
        }

        private void OnSolved()
        {
            solves++;
        }

        private T AddComponent<T>() where T : BombComponent
        {
            // Each component gets its own GameObject named after its type, parented to the bomb
            // and added to the bomb's component list, which the count and pass checks read.
            return Place(bomb, new GameObject(typeof(T).Name).AddComponent<T>());
        }

        [Fact]
        public void SolvingEverySolvableComponentDefusesAndStopsTheTimer()
        {
            BombComponent first = AddComponent<BombComponent>();
            BombComponent second = AddComponent<BombComponent>();
            BombComponent needy = AddComponent<BombComponent>();
            // A component that is not solvable is left out of the solvable count, so three placed
            // components give 2.
            needy.IsSolvable = false;
            bomb.SetTotalTime(60f);
            timer.StartTimer();
            Assert.Equal(2, bomb.GetSolvableComponentCount());

            first.IsSolved = true;
            Assert.False(bomb.OnPass(first));
            // Passing the unsolvable component neither counts as a solve nor defuses the bomb, so
            // the solved count stays at 1.
            Assert.False(bomb.OnPass(needy));
            Assert.Equal(1, bomb.GetSolvedComponentCount());
            Assert.False(bomb.IsSolved());

            second.IsSolved = true;
            // The pass that completes both solvable components returns true and raises the solved
            // event exactly once.
            Assert.True(bomb.OnPass(second));
            Assert.True(bomb.IsSolved());
            Assert.Equal(1, solves);

            float remaining = timer.TimeRemaining;
            // One second is 50 frames of 0.02 s; the stopped timer must show the same time after
            // them.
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
            // 65.9 s shows 01:05, because the fraction is dropped rather than rounded up to 01:06.
            Assert.Equal("01:05", TimerComponent.GetFormattedTime(65.9f, true));
            // Under a minute, passing true shows seconds and hundredths; passing false keeps the
            // minutes:seconds form, with the seconds again truncated.
            Assert.Equal("59.50", TimerComponent.GetFormattedTime(59.5f, true));
            Assert.Equal("00:59", TimerComponent.GetFormattedTime(59.5f, false));
        }
    }
}
