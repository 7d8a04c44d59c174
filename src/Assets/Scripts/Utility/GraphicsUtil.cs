/*
 * Supplies the window-mode choices and the list of resolutions a settings menu can offer.
 * GetValidResolutions starts from Screen.resolutions and drops any entry narrower than
 * Constants.MIN_ASPECT_RATIO. It then makes sure the current window size is present and sorts the
 * list. ContainsResolution and CompareResolutions match entries by width and height alone.
 */
using System;
using System.Collections.Generic;
using BombGame;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    public class GraphicsMode
    {
        public bool FullScreen;
        public string Name;

        public GraphicsMode(bool fullScreen, string name)
        {
            FullScreen = fullScreen;
            Name = name;
        }
    }

    public class GraphicsUtil
    {
        /// <summary>
        /// Index 0 is windowed and index 1 is fullscreen.
        /// </summary>
        public static List<GraphicsMode> GraphicsModes = new List<GraphicsMode>()
        {
            new GraphicsMode(false, "Windowed"),
            new GraphicsMode(true, "Fullscreen")
        };

        public static Resolution GetCurrentResolution()
        {
            // Uses the size of the game window rather than Screen.currentResolution.
            return new Resolution()
            {
                width = Screen.width,
                height = Screen.height
            };
        }

        public static List<Resolution> GetValidResolutions()
        {
            Resolution currentRes = GetCurrentResolution();

            // A window of width 0 and height 0 gives 0/0 = NaN, which is not less than the
            // minimum, so it is kept here and then dropped by the RemoveAll below.
            if (((float)currentRes.width / (float)currentRes.height) < Constants.MIN_ASPECT_RATIO)
            {
                currentRes = Constants.STANDALONE_FALLBACK_RESOLUTION;
            }

            List<Resolution> resolutions = new List<Resolution>();

            foreach (Resolution res in Screen.resolutions)
            {
                if (((float)res.width / (float)res.height) >= Constants.MIN_ASPECT_RATIO)
                {
                    resolutions.Add(res);
                }
            }

            // Guarantees at least one entry when every reported mode is too narrow.
            if (resolutions.Count == 0)
            {
                resolutions.Add(Constants.STANDALONE_FALLBACK_RESOLUTION);
            }

            int _;
            if (!GraphicsUtil.ContainsResolution(resolutions, currentRes, out _))
            {

                resolutions.Add(currentRes);
            }

            resolutions.RemoveAll(res => res.width == 0 || res.height == 0);
            // Orders by height, then by width: 1280x720, 1440x1080, 1920x1080.
            resolutions.Sort((Resolution a, Resolution b) =>
            {
                int result = a.height.CompareTo(b.height);

                if (result == 0)
                {
                    result = a.width.CompareTo(b.width);
                }

                return result;
            });

            return resolutions;
        }

        private static bool CompareResolutions(Resolution a, Resolution b)
        {
            return a.height == b.height && a.width == b.width;
        }

        public static bool ContainsResolution(IEnumerable<Resolution> resolutions, Resolution res, out int resultIndex)
        {
            bool containsResolution = false;
            resultIndex = -1;

            int i = 0;
            // The loop does not stop at a match, so resultIndex ends at the last equal entry.
            // Screen.resolutions can list one size at several refresh rates, and the refresh rate
            // is not compared.
            foreach (Resolution r in resolutions)
            {
                if (CompareResolutions(r, res))
                {
                    containsResolution = true;
                    resultIndex = i;
                }

                ++i;
            }

            return containsResolution;
        }
    }
}
