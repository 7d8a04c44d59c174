/*
 * Builds a score table row from UI Text columns cloned from a template: a team column, one column
 * per round and a total column. Configure makes a data row with placeholder text, and
 * ConfigureAsHeader makes a shorter header row with round labels. Whichever runs first does the
 * building, guarded by isConfigured, and then destroys the template. SetData afterwards only
 * rewrites the texts of the columns already built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ScreenSpaceScoreTableRow : ScoreTableRow
    {
        public Text TextPrefab;
        protected Text teamName;
        protected Text[] roundScores;
        protected Text totalScore;

        /// <summary>
        /// Preferred sizes handed to each column's LayoutElement; header rows use headerRowHeight
        /// and data rows use teamRowHeight.
        /// </summary>
        protected float teamNameColumnWidth = 700;
        protected float roundColumnWidth = 150;
        protected float headerRowHeight = 50;
        protected float teamRowHeight = 60;

        public override void Configure(int numRounds)
        {
            if (!isConfigured)
            {
                teamName = AddColumn("Team", "Team", teamNameColumnWidth, teamRowHeight);
                roundScores = new Text[numRounds];

                for (int i = 0; i < roundScores.Length; ++i)
                {
                    roundScores[i] = AddColumn("Score" + i, "-", roundColumnWidth, teamRowHeight);
                }

                totalScore = AddColumn("Total", "0", roundColumnWidth, teamRowHeight);
                // The template is destroyed once the columns exist, so a second configure call
                // would have nothing to clone; the isConfigured guard prevents that call.
                Destroy(TextPrefab.gameObject);
                isConfigured = true;
            }
        }

        public override void ConfigureAsHeader(int numRounds)
        {
            if (!isConfigured)
            {
                teamName = AddColumn("Team", "Team", teamNameColumnWidth, headerRowHeight);
                roundScores = new Text[numRounds];

                for (int i = 0; i < roundScores.Length; ++i)
                {
                    // Header labels are one-based: i = 0 shows "Round 1".
                    roundScores[i] = AddColumn("Round" + i, "Round " + (i+1), roundColumnWidth, headerRowHeight);
                }

                totalScore = AddColumn("Total", "Total", roundColumnWidth, headerRowHeight);
                Destroy(TextPrefab.gameObject);
                isConfigured = true;
            }
        }

        protected Text AddColumn(string name, string text, float preferredWidth, float preferredHeight)
        {
            Text col = Instantiate(TextPrefab, Vector3.zero, Quaternion.identity, transform) as Text;
            col.text = text; 
            col.name = name;
          
            col.transform.localPosition = Vector3.zero;
            col.transform.localRotation = Quaternion.identity;
           
            // The template must carry a LayoutElement, because otherwise GetComponent returns null
            // here.
            col.gameObject.GetComponent<LayoutElement>().preferredWidth = preferredWidth;
            col.gameObject.GetComponent<LayoutElement>().preferredHeight = preferredHeight;
            return col;
        }

        public override void SetData(string name, List<string> scores, string totalScore)
        {
            if (isConfigured)
            {
                teamName.text = name;

                // scores may hold fewer entries than there are rounds, which leaves the rest
                // unchanged, but not more, because roundScores has numRounds slots.
                for (int i = 0; i < scores.Count; ++i)
                {
                    roundScores[i].text = scores[i];
                }

                this.totalScore.text = totalScore;
            }
        }
    }
}
