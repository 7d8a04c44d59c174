using System;
using System.Collections.Generic;
using System.Text;

namespace Assets.Scripts.Manual
{
	/// <summary>
	/// Builds the SVG pictures of the manual: the four-set Venn diagram of the complicated wires and
	/// its legend. Each set's outline is drawn with its own stroke-dasharray (the labels).
	/// </summary>
	public class SVGGenerator
	{
		/// <summary>
		/// The sets (1 red, 2 blue, 4 star, 8 LED) of each region, in the order of the cut letters.
		/// </summary>
		protected static readonly int[] REGION_SETS = { 1, 2, 4, 8, 5, 3, 10, 12, 6, 9, 7, 11, 14, 13, 15, 0 };

		protected static readonly int EDGE = 30;

		protected int width;
		protected int height;
		protected StringBuilder body = new StringBuilder();

		public SVGGenerator(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Four crossing ellipses, one per set, and each region's cut letter at its most inner point.
		/// </summary>
		public void Draw4SetVennDiagram(List<string> cutLetters, List<string> labels)
		{
			int centerX = width / 2;
			int centerY = height / 2;
			int outer = width / 10;
			int inner = width / 32;
			int shift = height * 17 / 200;
			int[][] ellipses = {
				new[] { centerX - outer, centerY + shift, 45 },
				new[] { centerX - inner, centerY - shift, 45 },
				new[] { centerX + inner, centerY - shift, -45 },
				new[] { centerX + outer, centerY + shift, -45 }
			};
			double radiusX = width * 0.35;
			double radiusY = height * 0.215;

			for (int i = 0; i < ellipses.Length; i++)
			{
				body.AppendFormat("<ellipse cx=\"{0}\" cy=\"{1}\" rx=\"{2}\" ry=\"{3}\" transform=\"rotate({4} {0} {1})\" fill=\"none\" stroke=\"black\" stroke-width=\"3\" stroke-dasharray=\"{5}\"/>\n",
					ellipses[i][0], ellipses[i][1], (int)radiusX, (int)radiusY, ellipses[i][2], labels[i]);
			}

			// Sample the picture; in each region keep the point farthest from every outline.
			double[] bestScore = new double[16];
			int[,] bestPoint = new int[16, 2];
			for (int i = 0; i < 16; i++)
			{
				bestScore[i] = -1;
			}
			for (int x = EDGE; x < width - EDGE; x += 4)
			{
				for (int y = EDGE; y < height - EDGE; y += 4)
				{
					int sets = 0;
					double score = double.MaxValue;
					for (int i = 0; i < ellipses.Length; i++)
					{
						double angle = ellipses[i][2] * Math.PI / 180;
						double dx = x - ellipses[i][0];
						double dy = y - ellipses[i][1];
						double u = (dx * Math.Cos(angle) + dy * Math.Sin(angle)) / radiusX;
						double v = (-dx * Math.Sin(angle) + dy * Math.Cos(angle)) / radiusY;
						double r = Math.Sqrt(u * u + v * v);
						if (r < 1)
						{
							sets |= 1 << i;
						}
						score = Math.Min(score, Math.Abs(r - 1) * radiusY);
					}
					if (score > bestScore[sets])
					{
						bestScore[sets] = score;
						bestPoint[sets, 0] = x;
						bestPoint[sets, 1] = y;
					}
				}
			}

			for (int i = 0; i < cutLetters.Count && i < REGION_SETS.Length; i++)
			{
				body.AppendFormat("<text x=\"{0}\" y=\"{1}\" font-family=\"sans-serif\" font-size=\"28\" text-anchor=\"middle\" dominant-baseline=\"middle\">{2}</text>\n",
					bestPoint[REGION_SETS[i], 0], bestPoint[REGION_SETS[i], 1], cutLetters[i]);
			}
		}

		/// <summary>
		/// One row per set: a sample of its outline and its caption (lines split at "\n").
		/// </summary>
		public void DrawVennDiagramLegend(List<string> legend, List<string> labels)
		{
			int rowHeight = height / legend.Count;
			for (int i = 0; i < legend.Count; i++)
			{
				int y = i * rowHeight + rowHeight / 2;
				body.AppendFormat("<line x1=\"10\" y1=\"{0}\" x2=\"80\" y2=\"{0}\" stroke=\"black\" stroke-width=\"3\" stroke-dasharray=\"{1}\"/>\n", y, labels[i]);

				string[] lines = legend[i].Split('\n');
				body.AppendFormat("<text x=\"95\" y=\"{0}\" font-family=\"sans-serif\" font-size=\"16\">", y - (lines.Length - 1) * 9 + 5);
				for (int line = 0; line < lines.Length; line++)
				{
					body.AppendFormat("<tspan x=\"95\" dy=\"{0}\">{1}</tspan>", line == 0 ? 0 : 18, lines[line]);
				}
				body.Append("</text>\n");
			}
		}

		public override string ToString()
		{
			return string.Format("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" viewBox=\"0 0 {0} {1}\">\n{2}</svg>\n", width, height, body);
		}
	}
}
