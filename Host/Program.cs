using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. Loads the first scene and runs frames in real time;
    /// each typed line is a gamepad control or key for one frame (or held until released), or
    /// puts the pointer on an object, and after it the program prints what the player sees.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Seconds the game runs on after the input ends, so the last press plays out.
        /// </summary>
        private const double RunOnSeconds = 3.0;

        /// <summary>
        /// Seconds between a press and the description, so what it set off has shown.
        /// </summary>
        private const double ShowAfterSeconds = 0.25;

        /// <summary>
        /// Seconds the boot takes to bring up the title; input waits for them.
        /// </summary>
        private const double TitleAfterSeconds = 1.0;

        /// <summary>
        /// Seconds between the looks at what changed while a control is held: each second the
        /// timer shows is seen.
        /// </summary>
        private const double HeldShowSeconds = 0.25;

        public static int Main(string[] args)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            GameHost.Start();
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            double endAt = double.MaxValue;
            string pressed = null;
            double pressedAt = 0;
            Selectable shown = null;
            string described = null;
            double heldShownAt = 0;
            bool titleShown = false;
            string signals = string.Empty;
            while (!EngineLoop.QuitRequested && clock.Elapsed.TotalSeconds < endAt)
            {
                string line;
                if (!titleShown && clock.Elapsed.TotalSeconds >= TitleAfterSeconds)
                {
                    titleShown = true;
                    Console.WriteLine("  " + GameHost.Describe());
                }
                if (titleShown && pressed == null && lines.TryTake(out line))
                {
                    line = line.Trim();
                    if (line.Length > 0)
                    {
                        if (GameHost.Press(line))
                        {
                            pressed = line;
                            pressedAt = clock.Elapsed.TotalSeconds;
                        }
                        else
                        {
                            Console.WriteLine("? unknown word: " + line);
                        }
                    }
                }
                else if (lines.IsCompleted && endAt == double.MaxValue)
                {
                    endAt = clock.Elapsed.TotalSeconds + RunOnSeconds;
                }

                Thread.Sleep(15);
                double now = clock.Elapsed.TotalSeconds;
                EngineLoop.Step((float)(now - last));
                last = now;

                if (pressed != null && now - pressedAt >= ShowAfterSeconds)
                {
                    string changes = GameHost.Changes();
                    described = GameHost.Describe();
                    Console.WriteLine("> " + pressed + "  " + described + (changes.Length > 0 ? "  ~ changed" + changes : string.Empty));
                    pressed = null;
                    shown = GameHost.CurrentSelectable();
                    heldShownAt = now;
                }
                else if (pressed == null && GameHost.CurrentSelectable() != shown)
                {
                    // The game moved the selection by itself (a screen came up, a round began).
                    shown = GameHost.CurrentSelectable();
                    described = GameHost.Describe();
                    Console.WriteLine("  " + described);
                }
                else if (pressed == null && GameHost.Holding && now - heldShownAt >= HeldShowSeconds)
                {
                    // While a control is held the game goes on: what it shows anew, and the timer.
                    heldShownAt = now;
                    string description = GameHost.Describe();
                    string changes = GameHost.Changes();
                    string shownAnew = (description != described ? description : string.Empty) + (changes.Length > 0 ? "  ~ changed" + changes : string.Empty);
                    if (shownAnew.Length > 0)
                    {
                        Console.WriteLine("  " + shownAnew.TrimStart());
                    }
                    described = description;
                }
                // What the selected module flashes or blinks, looked at each frame so that each on
                // and off is timed; printed after the press's line.
                signals += GameHost.Signals();
                if (pressed == null && signals.Length > 0)
                {
                    Console.WriteLine("  module" + signals);
                    signals = string.Empty;
                }
                // After the press's line: the page come up, what the manual shows.
                string page = pressed == null ? GameHost.Page() : string.Empty;
                if (page.Length > 0)
                {
                    Console.WriteLine("  page" + page);
                }
                string manual = pressed == null ? GameHost.Manual() : string.Empty;
                if (manual.Length > 0)
                {
                    Console.WriteLine("  " + manual);
                }
            }
            return 0;
        }
    }
}
