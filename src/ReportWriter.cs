using System.Data;
using System.Text;

/// <summary>The analysis report: a table of rows, each with the offset of
/// what it describes, its type, the bytes as text and their meaning; an
/// overlay's report has the action taken on the row in front.</summary>
internal static class ReportWriter
{
    /// <summary>
    /// Set by SetMacroLevel and kept until the next call. While it is set, every AddRow call is
    /// dropped.
    /// </summary>
    private static bool hideRows;

    /// <summary>A new report table; withAction adds the overlay's column
    /// of actions in front.</summary>
    public static DataTable NewTable(bool withAction)
    {
        DataTable table = new DataTable();
        if (withAction)
            table.Columns.Add("Action", typeof(string));
        table.Columns.Add("Offset", typeof(string));
        table.Columns.Add("Type", typeof(string));
        table.Columns.Add("Sequence", typeof(string));
        table.Columns.Add("Description", typeof(string));
        return table;
    }

    /// <summary>A row whose offset is shown in the offset format, with the
    /// level of nested analysis in front of it.</summary>
    public static void AddRow(DataTable table, Codes.MessageKind kind, Codes.CellStyle style,
        int offset, int level, string type, string sequence, string description)
    {
        string text;
        // The two markers are tested before the negative check. Any other negative offset gives an
        // empty cell.
        if (offset == (int)Codes.TagKind.HideOpening)
            text = "start";
        else if (offset == (int)Codes.TagKind.HideClosing)
            text = "end";
        else if (offset < 0)
            text = string.Empty;
        else if (style == Codes.CellStyle.Hexadecimal)
            text = "0x" + offset.ToString("x8");
        else
            text = offset.ToString();

        // The level is prefixed only to a shown offset. Level 2 with offset 26 gives
        // "2:0x0000001a" in hexadecimal or "2:26" otherwise.
        if (level > 0 && text.Length != 0)
            text = level + ":" + text;

        AddRow(table, kind, text, type, sequence, description);
    }

    /// <summary>A row with its offset column given as text.</summary>
    public static void AddRow(DataTable table, Codes.MessageKind kind, string offset,
        string type, string sequence, string description)
    {
        if (hideRows)
            return;

        DataRow row = table.NewRow();
        int column = 0;
        // Only a table made with the action column has more than four columns. In a four-column
        // table the kind is not stored, and None gives an empty cell.
        if (table.Columns.Count > 4)
            row[column++] = kind == Codes.MessageKind.None ? string.Empty : kind.ToString();
        row[column++] = offset;
        row[column++] = type;
        row[column++] = sequence;
        row[column] = description;
        table.Rows.Add(row);
    }

    /// <summary>Inside a macro definition whose contents are not to be
    /// shown, no rows are added.</summary>
    public static void SetMacroLevel(bool showMacroData, int macroLevel)
    {
        hideRows = !showMacroData && macroLevel > 0;
    }

    /// <summary>Two hexadecimal digits.</summary>
    public static string ToHex(byte value)
    {
        return value.ToString("X2");
    }

    /// <summary>The hexadecimal digits of a run of bytes.</summary>
    public static string ToHex(byte[] buffer, int offset, int count)
    {
        // The buffer must hold offset + count bytes. A count of 0 gives an empty string.
        StringBuilder text = new StringBuilder(count * 2);
        for (int i = offset; i < offset + count; i++)
            text.Append(buffer[i].ToString("X2"));
        return text.ToString();
    }

    /// <summary>The hexadecimal digits of a run of bytes, a space between
    /// each byte.</summary>
    public static string FormatBytes(byte[] buffer, int offset, int count)
    {
        // Bytes 0x0A and 0xFF give "0A FF".
        StringBuilder text = new StringBuilder(count * 3);
        for (int i = offset; i < offset + count; i++)
        {
            if (i != offset)
                text.Append(' ');
            text.Append(buffer[i].ToString("X2"));
        }
        return text.ToString();
    }

    /// <summary>
    /// Each byte maps to the character with the same code, 0 to 255.
    /// </summary>
    public static string ToChar(byte value)
    {
        return ((char)value).ToString();
    }

    public static bool IsAlphabetic(byte value)
    {
        // Only the ASCII letters A to Z and a to z count. Bytes above 0x7F never do.
        return (value >= 0x41 && value <= 0x5a) || (value >= 0x61 && value <= 0x7a);
    }
}
