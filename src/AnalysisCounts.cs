/*
 * Keeps a running count of named items per analysis level in one static map, which every
 * IncrementStats method of the analysis feeds through Count. Reset clears the map, and GetTable
 * turns it into a DataTable. Counts from successive analyses add up until Reset is called.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

/// <summary>The counts of what the PCL XL analysis meets (operators,
/// attributes, data types, white space), by level of analysis.</summary>
internal static class AnalysisCounts
{
    /// <summary>
    /// Maps a level to (item to count). SortedDictionary keeps levels ascending, so the by-level
    /// table lists level 0 before level 1.
    /// </summary>
    private static readonly SortedDictionary<int, Dictionary<string, int>> counts =
        new SortedDictionary<int, Dictionary<string, int>>();

    public static void Count(string item, int level)
    {
        Dictionary<string, int> items;
        // The first item met at a level creates that level's dictionary.
        if (!counts.TryGetValue(level, out items))
        {
            items = new Dictionary<string, int>();
            counts.Add(level, items);
        }

        int count;
        // TryGetValue leaves count at 0 for a new item, so its first Count stores 1.
        items.TryGetValue(item, out count);
        items[item] = count + 1;
    }

    public static void Reset()
    {
        counts.Clear();
    }

    /// <summary>The counts as a table (level, item, count): each level
    /// apart or all together, sorted by item or by count.</summary>
    public static DataTable GetTable(Codes.ParseKind order, bool byLevel)
    {
        DataTable table = new DataTable();
        table.Columns.Add("Level", typeof(string));
        table.Columns.Add("Item", typeof(string));
        table.Columns.Add("Count", typeof(int));

        IEnumerable<KeyValuePair<string, Dictionary<string, int>>> groups;
        // By level, there is one group per level, keyed by its number as text. Otherwise there is
        // a single group "all" that sums each item across levels, e.g. "Operator EndPage" counted
        // 3 at level 0 and 2 at level 1 gives one row of 5.
        if (byLevel)
            groups = counts.Select(level => new KeyValuePair<string, Dictionary<string, int>>(level.Key.ToString(), level.Value));
        else
            groups = new[] { new KeyValuePair<string, Dictionary<string, int>>("all",
                counts.Values.SelectMany(items => items)
                    .GroupBy(item => item.Key)
                    .ToDictionary(item => item.Key, item => item.Sum(entry => entry.Value))) };

        foreach (KeyValuePair<string, Dictionary<string, int>> group in groups)
        {
            // ByCount puts the highest count first and breaks ties by item name; any other order
            // sorts by name alone.
            IEnumerable<KeyValuePair<string, int>> items = order == Codes.ParseKind.ByCount
                ? group.Value.OrderByDescending(item => item.Value).ThenBy(item => item.Key)
                : group.Value.OrderBy(item => item.Key);

            foreach (KeyValuePair<string, int> item in items)
                table.Rows.Add(group.Key, item.Key, item.Value);
        }

        // With no counts, the table has its three columns and no rows.
        return table;
    }
}
