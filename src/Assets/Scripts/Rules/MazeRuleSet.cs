namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Custom rule set for Simple Maze
    /// </summary>
    public class MazeRuleSet : AbstractRuleSet
    {
        private List<Maze> mazes;

        /// <summary>
        /// For serialization
        /// </summary>
        public MazeRuleSet()
        {
            this.mazes = new List<Maze>();
        }

        /// <summary>
        /// Add a maze
        /// </summary>
        /// <param name="maze"></param>
        public void AddMaze(Maze maze)
        {
            this.mazes.Add(maze);
        }

        /// <summary>
        /// Gets a random maze
        /// </summary>
        /// <returns></returns>
        public Maze GetRandomMaze()
        {
            // The int overload of Random.Range excludes the upper bound, so the index is in [0,
            // Count). With no mazes it returns 0 and the indexer throws.
            return this.mazes[Random.Range(0, this.mazes.Count)];
        }

        /// <summary>
        /// Gets the mazes.
        /// </summary>
        /// <returns></returns>
        public List<Maze> GetMazes()
        {
            // Returns the live list rather than a copy, so callers that change it change this rule
            // set.
            return this.mazes;
        }
    }
}
