namespace Assets.Scripts.Rules
{
    using System;

    /// <summary>
    /// A rule reads "If {query}, {solution}." in the manual; the module asks the same query and
    /// solution of a component.
    /// </summary>
    public class Rule
    {
        protected string queryText;
        protected Func<BombComponent, bool> query;
        protected string solutionText;
        protected Func<BombComponent, int> solution;

        public Rule(string queryText, Func<BombComponent, bool> query, string solutionText, Func<BombComponent, int> solution)
        {
            this.queryText = queryText;
            this.query = query;
            this.solutionText = solutionText;
            this.solution = solution;
        }

        public string GetQueryString()
        {
            return this.queryText;
        }

        public string GetSolutionString()
        {
            return this.solutionText;
        }

        public bool IsMet(BombComponent component)
        {
            return this.query(component);
        }

        public int GetSolution(BombComponent component)
        {
            return this.solution(component);
        }
    }
}
