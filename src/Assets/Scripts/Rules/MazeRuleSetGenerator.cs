namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Generates maze rules by creating maze patterns programmatically
    /// </summary>
    public class MazeRuleSetGenerator : AbstractRuleSetGenerator
    {
        /// <summary>
        /// The amount of mazes to generate.
        /// </summary>
        private const int NUM_MAZES = 9;

        /// <summary>
        /// The width and length of mazex in cells
        /// </summary>
        private const int MAZE_SIZE = 6;
        
        /// <summary>
        /// Generates the Maze Rule Set
        /// </summary>
        /// <param name="useDefault">Should be false, since the rules shouldn't be hardcoded</param>
        /// <returns>Rule set</returns>
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new MazeRuleSet();
            // All 36 cells of the 6x6 grid, to be drawn from without replacement.
            var points = new List<MazePoint>();

            // generate all points
            for (var x = 0; x < MAZE_SIZE; ++x)
            {
                for (var y = 0; y < MAZE_SIZE; ++y)
                {
                    points.Add(new MazePoint(x, y));
                }
            }

            // generate all of the mazes
            for (var i = 0; i < NUM_MAZES; ++i)
            {
                var maze = MazeBuilder.BuildMaze(MAZE_SIZE, this.rand);

                rules.AddMaze(maze);

                // pick two points out of the list and remove them so they can't be selected later
                var startpoint = points[this.rand.Next(points.Count)];
                // MazePoint does not override Equals, so this removes this exact instance.
                points.Remove(startpoint);
                var endpoint = points[this.rand.Next(points.Count)];
                points.Remove(endpoint);

                maze.SetIndicators(startpoint.x, startpoint.y, endpoint.x, endpoint.y);
            }

            return rules;
        }

        private class MazePoint
        {
            public int x, y;
            public MazePoint(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }
    }
}
