/*
 * Writes one SVG per maze into the generated image folder. Alongside it go an index.html listing
 * the images in order and a text dump of each maze's string form, written as a C#-style string
 * array literal.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Scripts.Manual
{
	public class MazeImageGenerator
	{
		protected static readonly string MAZE_FOLDER = "maze";

		public static void BuildMazeImages(List<Maze> mazes)
		{
			string mazeDump = "static string[] mazes = {\n";
			string	mazeHTML = "<html><head></head><body>";
			string mazeFolderPath = Path.Combine(ManualConstants.MANUAL_IMG_FOLDER, MAZE_FOLDER);

			Directory.CreateDirectory(mazeFolderPath);
			Directory.CreateDirectory(ManualConstants.MANUAL_GEN_FOLDER);
			for (int x = 0; x < mazes.Count; x++)
			{
				Maze m = mazes[x];

				mazeDump += "\"" + m.ToString() + "\",\n";
				// Files are named by list index, so the third maze becomes maze2.svg, matching the
				// img src added on the next line.
				File.WriteAllText(mazeFolderPath + "/maze" + x + ".svg", m.ToSVG());
				mazeHTML += "<img src=\"maze" + x + ".svg\"/>";
			}
			mazeDump += "}";
			File.WriteAllText(ManualConstants.MANUAL_GEN_FOLDER + "/mazedump.txt", mazeDump);
			mazeHTML += "</body></html>";
			File.WriteAllText(ManualConstants.MANUAL_GEN_FOLDER + "/index.html", mazeHTML);
		}
	}
}
