using System.Data;
using System.Windows;

/// <summary>The rows of a soft font's character log: one for each glyph
/// downloaded (or each component already downloaded), and one for each
/// problem or code without a glyph.</summary>
internal static class DataTableRowBuilder
{
    /// <summary>A new log, in the columns that SoftFontReportExporter writes.</summary>
    public static DataTable NewTable()
    {
        DataTable table = new DataTable();
        foreach (string column in new[] { "Code", "Unicode", "Glyph", "Depth", "Width", "Height", "Left", "Top",
            "Offset", "Length", "Component", "Composite", "Remark" })
            table.Columns.Add(column, typeof(string));
        return table;
    }

    public static void AddDetailRow(DataTable table, bool isComponent, bool isComposite, ushort code, ushort mappedCode,
        ushort id, ushort depth, ushort width, ushort height, short horizontalOffset, short verticalOffset,
        uint dataOffset, uint dataLength)
    {
        string remark = isComponent ? "component, downloaded before" : isComposite ? "composite" : string.Empty;
        // Code 65535 stands for no code and is shown as "-", as is its Unicode value when that is
        // 0.
        table.Rows.Add(code == 65535 ? "-" : code.ToString(), mappedCode == 0 && code == 65535 ? "-" : "U+" + mappedCode.ToString("X4"),
            id, depth, width, height, horizontalOffset, verticalOffset, dataOffset, dataLength,
            isComponent ? "yes" : "no", isComposite ? "yes" : "no", remark);
    }

    public static void AddMessageRow(DataTable table, MessageBoxImage image, string text)
    {
        // 13 values, one for each column of NewTable; the message goes in Remark.
        table.Rows.Add("", "", "", "", "", "", "", "", "", "", "", "", image + ": " + text);
    }

    public static void AddCodeRow(DataTable table, ushort code, ushort mappedCode)
    {
        table.Rows.Add(code, "U+" + mappedCode.ToString("X4"), "", "", "", "", "", "", "", "", "", "", "no glyph for this code");
    }
}
