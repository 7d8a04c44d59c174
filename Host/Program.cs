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
            while (!EngineLoop.QuitRequested && clock.Elapsed.TotalSeconds < endAt)
            {
                string line;
                if (pressed == null && lines.TryTake(out line))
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
                    Console.WriteLine("> " + pressed + "  " + GameHost.Describe());
                    pressed = null;
                }
            }
            return 0;
        }
    }
}
