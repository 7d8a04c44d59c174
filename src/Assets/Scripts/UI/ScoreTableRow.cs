/*
 * Base for a score table row that is built once, as a header or data row with one column per
 * round, then filled through SetData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public abstract class ScoreTableRow : MonoBehaviour
    {
        protected bool isConfigured;

        public abstract void Configure(int numRounds);
        public abstract void ConfigureAsHeader(int numRounds);

        public abstract void SetData(string name, List<string> scores, string totalScore);
    }
}
