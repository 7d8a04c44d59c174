using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: plays the engine's part. Loads the first scene and runs frames in real time;
    /// each typed line is a gamepad control or key for one frame.
    /// </summary>
    public static class Program
    {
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
            while (!EngineLoop.QuitRequested)
            {
                string line;
                if (lines.TryTake(out line))
                {
                    GameHost.Press(line.Trim());
                }
                else if (lines.IsCompleted)
                {
                    break;
                }

                Thread.Sleep(15);
                double now = clock.Elapsed.TotalSeconds;
                EngineLoop.Step((float)(now - last));
                last = now;
            }
            return 0;
        }
    }
}
