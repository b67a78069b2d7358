using System.Collections.Generic;
using System.Text;

// Splits CSV text into grid[column, line]. A cell in double quotes may hold commas, line breaks and
// doubled quotes (""), which stand for one quote. The grid is one larger than the text in each
// direction, so callers loop to GetUpperBound; the cells of an empty line stay null.
public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csvText)
	{
		var lines = SplitCsvLines(csvText ?? string.Empty);
		int width = 0;
		foreach (var line in lines)
			if (line.Count > width)
				width = line.Count;

		var grid = new string[width + 1, lines.Count + 1];
		for (int y = 0; y < lines.Count; y++)
			for (int x = 0; x < lines[y].Count; x++)
				grid[x, y] = lines[y][x];
		return grid;
	}

	private static List<List<string>> SplitCsvLines(string text)
	{
		var lines = new List<List<string>>();
		var line = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false, lineHasContent = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else cell.Append(c);
			}
			else if (c == '"') { quoted = true; lineHasContent = true; }
			else if (c == ',') { line.Add(cell.ToString()); cell.Length = 0; lineHasContent = true; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				EndLine(lines, ref line, cell, lineHasContent);
				lineHasContent = false;
			}
			else { cell.Append(c); if (!char.IsWhiteSpace(c)) lineHasContent = true; }
		}
		if (lineHasContent || cell.Length > 0)
			EndLine(lines, ref line, cell, lineHasContent);
		return lines;
	}

	private static void EndLine(List<List<string>> lines, ref List<string> line, StringBuilder cell, bool hasContent)
	{
		if (hasContent)
			line.Add(cell.ToString());
		cell.Length = 0;
		lines.Add(hasContent ? line : new List<string>());
		line = new List<string>();
	}
}
