/*
 * Builds the same kind of row as the screen-space version, but from TextMeshPro columns. Configure
 * or ConfigureAsHeader clones the PrefabText template into a team column, one column per round and
 * a total column. It then destroys the template and sets isConfigured, so building happens once.
 * SetData later rewrites the column texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI
{
    public class WorldSpaceScoreTableRow : ScoreTableRow
    {
        public TextMeshPro PrefabText;
        protected TextMeshPro teamName;
        protected TextMeshPro[] roundScores;
        protected TextMeshPro totalScore;

        /// <summary>
        /// Preferred sizes given to each column's LayoutElement, on a much smaller scale than the
        /// screen-space row's values.
        /// </summary>
        protected float teamNameColumnWidth = 0.45f;
        protected float roundColumnWidth = 0.17f;
        protected float headerRowHeight = 0.07f;
        protected float teamRowHeight = 0.1f;

        public override void Configure(int numRounds)
        {
            if (!isConfigured)
            {
                teamName = AddColumn("Team", "Team", teamNameColumnWidth, teamRowHeight);
                roundScores = new TextMeshPro[numRounds];

                for (int i = 0; i < roundScores.Length; ++i)
                {
                    roundScores[i] = AddColumn("Score" + i, "-", roundColumnWidth, teamRowHeight);
                }

                totalScore = AddColumn("Total", "0", roundColumnWidth, teamRowHeight);
                Destroy(PrefabText.gameObject);
                isConfigured = true;
            }
        }

        public override void ConfigureAsHeader(int numRounds)
        {
            if (!isConfigured)
            {
                // A leading <u> is a TextMeshPro rich-text tag that underlines the header label;
                // with no closing tag, the underline runs to the end of the text.
                teamName = AddColumn("Team", "<u>Team", teamNameColumnWidth, headerRowHeight);
                roundScores = new TextMeshPro[numRounds];

                for (int i = 0; i < roundScores.Length; ++i)
                {
                    roundScores[i] = AddColumn("Round" + i, "<u>Round " + (i + 1), roundColumnWidth, headerRowHeight);
                }

                totalScore = AddColumn("Total", "<u>Total", roundColumnWidth, headerRowHeight);
                // Destroying the template after cloning is why the isConfigured check must come
                // first; a second call would have nothing left to clone.
                Destroy(PrefabText.gameObject);
                isConfigured = true;
            }
        }

        protected TextMeshPro AddColumn(string name, string text, float preferredWidth, float preferredHeight)
        {
            TextMeshPro col = Instantiate(PrefabText, Vector3.zero, Quaternion.identity, transform) as TextMeshPro;
            col.text = text;
            col.name = name;

            col.transform.localPosition = Vector3.zero;
            col.transform.localRotation = Quaternion.identity;

            // PrefabText must carry a LayoutElement, or GetComponent returns null here.
            col.gameObject.GetComponent<LayoutElement>().preferredWidth = preferredWidth;
            col.gameObject.GetComponent<LayoutElement>().preferredHeight = preferredHeight;
            return col;
        }

        public override void SetData(string name, List<string> scores, string totalScore)
        {
            if (isConfigured)
            {
                teamName.text = name;

                for (int i = 0; i < scores.Count; ++i)
                {
                    roundScores[i].text = scores[i];
                }

                this.totalScore.text = totalScore;
            }
        }
    }
}
