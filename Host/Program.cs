using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. Loads the first scene and runs frames in real time;
    /// each typed line is a gamepad control or key for one frame, and after it the program prints
    /// what the player sees.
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
            bool titleShown = false;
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
                    Console.WriteLine("> " + pressed + "  " + GameHost.Describe() + (changes.Length > 0 ? "  ~ changed" + changes : string.Empty));
                    pressed = null;
                    shown = GameHost.CurrentSelectable();
                }
                else if (pressed == null && GameHost.CurrentSelectable() != shown)
                {
                    // The game moved the selection by itself (a screen came up, a round began).
                    shown = GameHost.CurrentSelectable();
                    Console.WriteLine("  " + GameHost.Describe());
                }
            }
            return 0;
        }
    }
}
