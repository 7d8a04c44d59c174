/*
 * Turns a wire rule set into two SVG files, a four-set Venn diagram and its legend. It looks up
 * the cut instruction for every one of the 16 combinations of four flags in a fixed order. Each
 * instruction becomes a single letter, and the letters go to SVGGenerator along with the labels.
 * The legend strings name the four conditions, and both files are written under the generated
 * image folder.
 */
using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Rules;
using System.Collections.Generic;
using System.IO;

namespace Assets.Scripts.Manual
{
	public class VennDiagramGenerator
	{
		protected static readonly string VENN_FOLDER = "venn";

		protected static readonly string VENN_DIAGRAM_FILENAME = "venndiagram.svg";
		protected static readonly string VENN_LEGEND_FILENAME = "legend.svg";

		public static void SaveToSVG(VennWireRuleSet ruleset)
		{
			// Passed unchanged to both the diagram and the legend drawing calls; the second entry
			// is empty.
			List<string>  labels = new List<string>();
			labels.Add("15,10,4,10");
			labels.Add(string.Empty);
			labels.Add("3");
			labels.Add("8");

			List<string> legend = new List<string>();
			legend.Add("Wire has red\ncoloring");
			legend.Add("Wire has blue\ncoloring");
			legend.Add("Has ★ symbol");
			legend.Add("LED is on");

			// Lookup order: the four single-flag states, then six pairs, four triples, all four
			// set, and last none set. This order fixes the order of the letters handed to the
			// drawing call.
			List<CutInstruction> rules = new List<CutInstruction>();
			rules.Add(ruleset.RuleDict[new VennWireState(true, false, false, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, true, false, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, false, true, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, false, false, true)]);

			rules.Add(ruleset.RuleDict[new VennWireState(true, false, true, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(true, true, false, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, true, false, true)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, false, true, true)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, true, true, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(true, false, false, true)]);

			rules.Add(ruleset.RuleDict[new VennWireState(true, true, true, false)]);
			rules.Add(ruleset.RuleDict[new VennWireState(true, true, false, true)]);
			rules.Add(ruleset.RuleDict[new VennWireState(false, true, true, true)]);
			rules.Add(ruleset.RuleDict[new VennWireState(true, false, true, true)]);

			rules.Add(ruleset.RuleDict[new VennWireState(true, true, true, true)]);

			rules.Add(ruleset.RuleDict[new VennWireState(false, false, false, false)]);

			List<string> cuts = new List<string>();
			// C cut, D do not cut, S cut if serial even, P cut if parallel port, B cut if two or
			// more batteries. An instruction outside these five adds no letter, leaving fewer than
			// 16.
			foreach (CutInstruction rule in rules)
			{
				switch (rule)
				{
					case CutInstruction.Cut:
						cuts.Add("C");
						break;
					case CutInstruction.DoNotCut:
						cuts.Add("D");
						break;
					case CutInstruction.CutIfSerialEven:
						cuts.Add("S");
						break;
					case CutInstruction.CutIfParallelPortPresent:
						cuts.Add("P");
						break;
					case CutInstruction.CutIfTwoOrMoreBatteriesPresent:
						cuts.Add("B");
						break;
				}
			}

			// Canvas sizes for the two SVG documents.
			int VennWidth = 800;
			int VennHeight = 650;
			SVGGenerator svgH = new SVGGenerator(VennWidth, VennHeight);
			svgH.Draw4SetVennDiagram(cuts, labels);

			int legendWidth = 275;
			int legendHeight = 200;
			SVGGenerator svgLegend = new SVGGenerator(legendWidth, legendHeight);
			svgLegend.DrawVennDiagramLegend(legend, labels);

			string ventFolderPath = Path.Combine(ManualConstants.MANUAL_IMG_FOLDER, VENN_FOLDER);

			string vennDiagramPath = Path.Combine(ventFolderPath, VENN_DIAGRAM_FILENAME);
			string legendPath = Path.Combine(ventFolderPath, VENN_LEGEND_FILENAME);

			if (!Directory.Exists(ventFolderPath))
			{
				Directory.CreateDirectory(ventFolderPath);
			}
			// WriteAllText replaces any existing diagram and legend files.
			File.WriteAllText(vennDiagramPath, svgH.ToString());
			File.WriteAllText(legendPath, svgLegend.ToString());
		}
	}
}
