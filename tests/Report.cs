using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the analysis on bytes and gives its rows as text.</summary>
internal static class Report
{
    public static readonly string Esc = "\u001b";

    public static byte[] Bytes(params object[] parts)
    {
        List<byte> bytes = new List<byte>();
        foreach (object part in parts)
        {
            if (part is string text)
                bytes.AddRange(text.Select(c => (byte)c));
            else
                bytes.AddRange((byte[])part);
        }
        return bytes.ToArray();
    }

    public static List<string> Analyse(byte[] data, out bool bad, ParseOptions options = null)
    {
        DataTable table = ReportWriter.NewTable(false);
        bad = new OutputSink(OutputSink.OutputMode.Compatibility).Analyse(new MemoryStream(data), options ?? new ParseOptions(), table);
        return table.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray)).ToList();
    }

    public static List<string> Analyse(byte[] data)
    {
        bool bad;
        return Analyse(data, out bad);
    }

    /// <summary>The rows that contain each text, in order.</summary>
    public static void HasInOrder(List<string> rows, params string[] texts)
    {
        int at = 0;
        foreach (string text in texts)
        {
            int found = rows.FindIndex(at, row => row.Contains(text));
            Assert.True(found >= 0, "no row with '" + text + "' after row " + at + ":\n" + string.Join("\n", rows));
            at = found + 1;
        }
    }
}
