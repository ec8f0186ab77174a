using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Parses CSV text: fields split on commas, quoted fields may hold commas, line ends and doubled
/// quotes (""), lines end in \r\n, \n or \r.
/// </summary>
public static class CSVReader
{
    /// <summary>
    /// Returns the cells as [column, line] with one spare column and one spare line, so loops bounded
    /// by GetUpperBound reach every real one. Cells a line lacks are "". With trimFields, spaces
    /// around unquoted fields are dropped. Text without a line gives an empty grid.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText, bool trimFields)
    {
        List<List<string>> lines = SplitLines(csvText, trimFields);
        // No line at all gives an empty grid, so LocalizationManager rejects empty text.
        if (lines.Count == 0)
            return new string[0, 0];
        int width = 0;
        foreach (List<string> line in lines)
            width = Math.Max(width, line.Count);

        string[,] grid = new string[width + 1, lines.Count + 1];
        for (int x = 0; x <= width; x++)
            for (int y = 0; y <= lines.Count; y++)
                grid[x, y] = (y < lines.Count && x < lines[y].Count) ? lines[y][x] : string.Empty;
        return grid;
    }

    /// <summary>
    /// Songs of songconfig.csv keyed by path, in file order. The first line is the header
    /// path,name,author,bmp,startTime,diamonds,leaderBoard,type. Lines without a path, with a type
    /// that is no SONGTYPE name or with a path already listed are skipped; text whose header does not
    /// start with "path" gives an empty dictionary.
    /// </summary>
    public static Dictionary<string, Item> GetConfig(string text)
    {
        Dictionary<string, Item> songs = new Dictionary<string, Item>();
        List<List<string>> lines = SplitLines(text, true);
        if (lines.Count == 0 || !string.Equals(lines[0][0], "path", StringComparison.OrdinalIgnoreCase))
            return songs;

        for (int i = 1; i < lines.Count; i++)
        {
            List<string> cells = lines[i];
            Item item = new Item();
            item.path = Cell(cells, 0);
            item.name = Cell(cells, 1);
            item.author = Cell(cells, 2);
            item.bmp = ParseFloat(Cell(cells, 3));
            item.startTime = ParseFloat(Cell(cells, 4));
            item.diamonds = ParseInt(Cell(cells, 5));
            item.leaderBoard = Cell(cells, 6);
            item.type = Cell(cells, 7);

            // Configuration.GetSongType parses the type with Enum.Parse, which throws on other names.
            if (item.path == string.Empty || !Enum.IsDefined(typeof(SONGTYPE), item.type) || songs.ContainsKey(item.path))
                continue;
            songs.Add(item.path, item);
        }
        return songs;
    }

    static string Cell(List<string> cells, int index)
    {
        return index < cells.Count ? cells[index] : string.Empty;
    }

    static float ParseFloat(string s)
    {
        float value;
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    static int ParseInt(string s)
    {
        int value;
        return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    /// <summary>
    /// One list of fields per line. A quote opens a quoted field only at the field's start; empty
    /// lines at the end of the text are dropped.
    /// </summary>
    static List<List<string>> SplitLines(string text, bool trimFields)
    {
        List<List<string>> lines = new List<List<string>>();
        if (string.IsNullOrEmpty(text))
            return lines;

        List<string> line = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool inQuotes = false;
        bool quoted = false;
        int start = text[0] == '\uFEFF' ? 1 : 0;

        for (int i = start; i < text.Length; i++)
        {
            char c = text[i];
            if (inQuotes)
            {
                if (c != '"')
                    cell.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else
                    inQuotes = false;
            }
            else if (c == '"' && !quoted && cell.ToString().Trim() == string.Empty)
            {
                cell.Length = 0;
                inQuotes = true;
                quoted = true;
            }
            else if (c == ',')
            {
                line.Add(EndField(cell, quoted, trimFields));
                quoted = false;
            }
            else if (c == '\r' || c == '\n')
            {
                line.Add(EndField(cell, quoted, trimFields));
                quoted = false;
                lines.Add(line);
                line = new List<string>();
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
            }
            else
                cell.Append(c);
        }
        // The last line may lack a line end.
        if (cell.Length > 0 || quoted || line.Count > 0)
        {
            line.Add(EndField(cell, quoted, trimFields));
            lines.Add(line);
        }

        while (lines.Count > 0 && IsEmpty(lines[lines.Count - 1]))
            lines.RemoveAt(lines.Count - 1);
        return lines;
    }

    static string EndField(StringBuilder cell, bool quoted, bool trimFields)
    {
        string s = cell.ToString();
        cell.Length = 0;
        return (trimFields && !quoted) ? s.Trim() : s;
    }

    static bool IsEmpty(List<string> line)
    {
        foreach (string s in line)
            if (s != string.Empty)
                return false;
        return true;
    }
}
