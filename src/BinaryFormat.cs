using System.IO;
using System.Text;

/// <summary>Writes PCL: the job's start and end, page set-up, macros,
/// rules and rectangles, text at a position, fonts, paper source and
/// print direction.</summary>
internal static class BinaryFormat
{
    /// <summary>What a macro sequence does.</summary>
    public enum DrawMode
    {
        StartDefinition,
        StopDefinition,
        Call
    }

    private const string Esc = "\u001b";

    private static void Write(BinaryWriter writer, string text)
    {
        // Code page 28591 (ISO-8859-1) writes one byte for each character below 256. String
        // lengths therefore equal byte counts, and the length-prefixed sequences below rely on
        // that.
        writer.Write(Encoding.GetEncoding(28591).GetBytes(text));
    }

    /// <summary>Job start: UEL, the PJL job line (named when a name is
    /// given), entry to PCL, and a reset.</summary>
    public static void WriteJobHeader(BinaryWriter writer, string jobName)
    {
        // An empty name leaves out the NAME clause. Each PJL line ends in CR LF before the switch
        // into PCL and the reset.
        Write(writer, Esc + "%-12345X@PJL JOB" + (jobName.Length == 0 ? string.Empty : " NAME = \"" + jobName + "\"") + "\r\n" +
            "@PJL ENTER LANGUAGE = PCL\r\n" + Esc + "E");
    }

    /// <summary>Job end: the macro deleted (when one was defined), a reset,
    /// and the PJL end of job.</summary>
    public static void WriteJobTrailer(BinaryWriter writer, bool deleteMacro, short macroId)
    {
        // The delete is written before the reset and the final UEL, while the printer is still in
        // PCL.
        if (deleteMacro)
            Write(writer, Esc + "&f" + macroId + "y8X");
        Write(writer, Esc + "E" + Esc + "%-12345X@PJL EOJ\r\n" + Esc + "%-12345X");
    }

    /// <summary>Page set-up: paper size, paper type (by name, when set),
    /// orientation and plex mode; units of 1/600 inch, no top margin.</summary>
    public static void WritePageHeader(BinaryWriter writer, int paperIndex, int kindIndex, int orientIndex, int plexIndex)
    {
        // Units are set first, so every later position and size on the page is read as 1/600 inch.
        StringBuilder text = new StringBuilder(Esc + "&u600D");
        // An index past the table's end writes no paper size, which leaves the printer's current
        // one. The orientation check below works the same way.
        if (paperIndex < PaperTable.GetCount())
            text.Append(Esc + "&l" + PaperTable.GetPclId(paperIndex) + "A");
        if (kindIndex < KindTable.GetCount() && KindTable.GetKind(kindIndex) != KindTable.EntryKind.NotSet)
        {
            string name = KindTable.GetName(kindIndex);
            // The count covers the operation byte 'd' as well as the name, so "Plain" gives
            // &n6WdPlain.
            text.Append(Esc + "&n" + (name.Length + 1) + "Wd" + name);
        }
        if (orientIndex < FontMetrics.GetCount())
            text.Append(Esc + "&l" + FontMetrics.GetCode(orientIndex) + "O");
        // The plex index is written as the value itself, not looked up, and only when it isn't the
        // default.
        if (!FormatTable.IsDefault(plexIndex))
            text.Append(Esc + "&l" + plexIndex + "S");
        text.Append(Esc + "&l0E");
        Write(writer, text.ToString());
    }

    /// <summary>Macro: start a definition (with its id), stop it, or call
    /// the macro.</summary>
    public static void WriteMacroControl(BinaryWriter writer, short macroId, DrawMode mode)
    {
        // Stop carries no id. Start and call both name the macro.
        if (mode == DrawMode.StartDefinition)
            Write(writer, Esc + "&f" + macroId + "y0X");
        else if (mode == DrawMode.StopDefinition)
            Write(writer, Esc + "&f1X");
        else
            Write(writer, Esc + "&f" + macroId + "y3X");
    }

    /// <summary>
    /// Moves the cursor to (x, y) in the units set by the page header.
    /// </summary>
    private static string Position(short x, short y)
    {
        return Esc + "*p" + x + "x" + y + "Y";
    }

    private static string Box(short width, short height)
    {
        // Width and height are in the same units, and 0P fills the area solid.
        return Esc + "*c" + width + "a" + height + "b0P";
    }

    /// <summary>A horizontal rule.</summary>
    public static void WriteHorizontalRule(BinaryWriter writer, short x, short y, short length, short thickness)
    {
        Write(writer, Position(x, y) + Box(length, thickness));
    }

    /// <summary>A vertical rule.</summary>
    public static void WriteVerticalRule(BinaryWriter writer, short x, short y, short length, short thickness)
    {
        // Width and height are swapped, so the length runs down the page.
        Write(writer, Position(x, y) + Box(thickness, length));
    }

    /// <summary>A rectangle, filled or outlined (with rules 4 dots thick).</summary>
    public static void WriteRectangle(BinaryWriter writer, short x, short y, short width, short height, bool filled)
    {
        if (filled)
            Write(writer, Position(x, y) + Box(width, height));
        else
            WriteRectangle(writer, x, y, width, height, 4);
    }

    /// <summary>An outlined rectangle with rules of the given thickness.</summary>
    public static void WriteRectangle(BinaryWriter writer, short x, short y, short width, short height, short thickness)
    {
        // The left rule reuses the top rule's position. The right and bottom rules start thickness
        // in from the far edges, so all four lie inside width by height. With x 100, width 500 and
        // thickness 4, the right rule covers 596 to 599.
        Write(writer, Position(x, y) + Box(width, thickness) + Box(thickness, height) +
            Position((short)(x + width - thickness), y) + Box(thickness, height) +
            Position(x, (short)(y + height - thickness)) + Box(width, thickness));
    }

    /// <summary>Text at a position, printed in the given direction (in
    /// degrees; 0 keeps the current one).</summary>
    public static void WriteText(BinaryWriter writer, short x, short y, short direction, string text)
    {
        // A non-zero direction stays in effect for later text, since nothing here restores it.
        if (direction != 0)
            WritePrintDirection(writer, direction);
        Write(writer, Position(x, y) + text);
    }

    /// <summary>A font: its symbol set (when given) and its attributes
    /// (when given), as the primary or the secondary font.</summary>
    public static void WriteFont(BinaryWriter writer, bool primary, string symbolSet, string attributes)
    {
        // '(' selects the primary font and ')' the secondary. An empty symbol set or attributes
        // string writes nothing for that part.
        string select = primary ? "(" : ")";
        if (symbolSet.Length != 0)
            Write(writer, Esc + select + symbolSet);
        if (attributes.Length != 0)
            Write(writer, Esc + select + attributes);
    }

    /// <summary>Paper source (tray).</summary>
    public static void WritePaperSource(BinaryWriter writer, short tray)
    {
        Write(writer, Esc + "&l" + tray + "H");
    }

    /// <summary>Print direction, in degrees.</summary>
    public static void WritePrintDirection(BinaryWriter writer, short degrees)
    {
        Write(writer, Esc + "&a" + degrees + "P");
    }

    /// <summary>Symbol set ID code: the id that the next definition gets.</summary>
    public static void WriteSymbolSetId(BinaryWriter writer, ushort symbolSetId)
    {
        Write(writer, Esc + "*c" + symbolSetId + "R");
    }

    /// <summary>Define symbol set: the sequence that its data follows.</summary>
    public static void WriteSymbolSetDefinition(BinaryWriter writer, ushort length)
    {
        // Only the command is written here; exactly length bytes of data must follow it.
        Write(writer, Esc + "(f" + length + "W");
    }

    /// <summary>Symbol set control: make the current symbol set permanent
    /// (or temporary).</summary>
    public static void WriteSymbolSetControl(BinaryWriter writer, bool permanent)
    {
        // 5 marks the symbol set permanent and 4 temporary.
        Write(writer, Esc + "*c" + (permanent ? 5 : 4) + "S");
    }

    /// <summary>Font header: the sequence that the header's data follows.</summary>
    public static void WriteFontHeader(BinaryWriter writer, uint length)
    {
        Write(writer, Esc + ")s" + length + "W");
    }

    /// <summary>Character code: the code that the next character gets.</summary>
    public static void WriteCharCode(BinaryWriter writer, ushort code)
    {
        Write(writer, Esc + "*c" + code + "E");
    }

    /// <summary>Character data: the sequence that a character's data follows.</summary>
    public static void WriteCharData(BinaryWriter writer, ushort length)
    {
        Write(writer, Esc + "(s" + length + "W");
    }

    /// <summary>End of the page.</summary>
    public static void WriteFormFeed(BinaryWriter writer)
    {
        Write(writer, "\f");
    }
}
