using System.Collections.Generic;

/// <summary>The PCL parameterised sequences: ESC, a parameter character, a
/// group character (none for some), a value and a terminator. Each entry
/// has its description (# stands for the value), the flags the parser
/// reads, and what follows the sequence.</summary>
internal static class SequenceTable
{
    private const int AnyValue = int.MinValue;

    [System.Flags]
    private enum Flag
    {
        None = 0,
        Warn = 1,
        ResetText = 2,
        NoGroup = 4,
        NoValue = 8,
        Binary = 16
    }

    private sealed class Entry
    {
        public string Description;
        public Flag Flags;
        public Codes.LineMode Mode;
        public Codes.ActionKind Action;
    }

    private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

    private static void E(string prefix, char terminator, int value, string description,
        Flag flags = Flag.None, Codes.LineMode mode = Codes.LineMode.None,
        Codes.ActionKind action = Codes.ActionKind.None)
    {
        if (prefix.Length == 1)
            flags |= Flag.NoGroup;
        string key = prefix.PadRight(2) + terminator + (value == AnyValue ? string.Empty : value.ToString());
        entries.Add(key, new Entry { Description = description, Flags = flags, Mode = mode, Action = action });
    }

    static SequenceTable()
    {
        const int any = AnyValue;

        E("%", 'A', any, "Enter PCL mode (0 = previous cursor, 1 = HP-GL/2 pen position): #");
        E("%", 'B', any, "Enter HP-GL/2 mode (0 = previous PCL cursor, 1 = current PCL cursor): #", mode: Codes.LineMode.SwitchToHpgl2);
        E("%", 'X', -12345, "Universal Exit Language (UEL)", Flag.ResetText, Codes.LineMode.SwitchToPjl, Codes.ActionKind.Replace);
        E("(", 'X', any, "Primary font: select by font ID #");
        E(")", 'X', any, "Secondary font: select by font ID #");
        E("(", '@', any, "Primary font: default (#)");
        E(")", '@', any, "Secondary font: default (#)");
        for (char letter = 'A'; letter <= 'Z'; letter++)
        {
            if (letter != 'X')
            {
                E("(", letter, any, "Primary symbol set: #" + letter);
                E(")", letter, any, "Secondary symbol set: #" + letter);
            }
        }

        E("&a", 'C', any, "Horizontal cursor position: # columns");
        E("&a", 'H', any, "Horizontal cursor position: # decipoints");
        E("&a", 'R', any, "Vertical cursor position: # rows");
        E("&a", 'V', any, "Vertical cursor position: # decipoints");
        E("&a", 'L', any, "Left margin: column #");
        E("&a", 'M', any, "Right margin: column #");
        E("&a", 'P', any, "Print direction: # degrees");
        E("&a", 'G', any, "Duplex page side (0 = next, 1 = front, 2 = back): #", action: Codes.ActionKind.GT5);
        E("&b", 'M', any, "Monochrome print mode: #");
        E("&b", 'W', any, "I/O configuration: # bytes", Flag.Binary, Codes.LineMode.CommandLine);
        E("&d", 'D', any, "Underline: enable (0 = fixed, 3 = floating): #");
        E("&d", '@', any, "Underline: disable", Flag.NoValue);
        E("&f", 'S', 0, "Cursor position: push");
        E("&f", 'S', 1, "Cursor position: pop");
        E("&f", 'X', 0, "Macro control: start definition", mode: Codes.LineMode.MacroPush);
        E("&f", 'X', 1, "Macro control: stop definition", mode: Codes.LineMode.MacroPop);
        E("&f", 'X', 2, "Macro control: execute");
        E("&f", 'X', 3, "Macro control: call");
        E("&f", 'X', 4, "Macro control: enable automatic overlay");
        E("&f", 'X', 5, "Macro control: disable automatic overlay");
        E("&f", 'X', 6, "Macro control: delete all macros");
        E("&f", 'X', 7, "Macro control: delete temporary macros");
        E("&f", 'X', 8, "Macro control: delete macro ID");
        E("&f", 'X', 9, "Macro control: make temporary");
        E("&f", 'X', 10, "Macro control: make permanent");
        E("&f", 'Y', any, "Macro ID: #");
        E("&k", 'G', any, "Line termination: #");
        E("&k", 'H', any, "Horizontal motion index: # 1/120 inch");
        E("&k", 'S', any, "Pitch mode (0 = 10, 2 = 16.7, 4 = 12 characters per inch): #", Flag.Warn);
        E("&l", 'A', 1, "Page size: Executive", action: Codes.ActionKind.Replace);
        E("&l", 'A', 2, "Page size: Letter", action: Codes.ActionKind.Replace);
        E("&l", 'A', 3, "Page size: Legal", action: Codes.ActionKind.Replace);
        E("&l", 'A', 6, "Page size: Ledger", action: Codes.ActionKind.Replace);
        E("&l", 'A', 24, "Page size: A6", action: Codes.ActionKind.Replace);
        E("&l", 'A', 25, "Page size: A5", action: Codes.ActionKind.Replace);
        E("&l", 'A', 26, "Page size: A4", action: Codes.ActionKind.Replace);
        E("&l", 'A', 27, "Page size: A3", action: Codes.ActionKind.Replace);
        E("&l", 'A', 45, "Page size: JIS B5", action: Codes.ActionKind.Replace);
        E("&l", 'A', 46, "Page size: JIS B4", action: Codes.ActionKind.Replace);
        E("&l", 'A', 71, "Page size: Japanese postcard", action: Codes.ActionKind.Replace);
        E("&l", 'A', 72, "Page size: double Japanese postcard", action: Codes.ActionKind.Replace);
        E("&l", 'A', 80, "Page size: Monarch envelope", action: Codes.ActionKind.Replace);
        E("&l", 'A', 81, "Page size: COM-10 envelope", action: Codes.ActionKind.Replace);
        E("&l", 'A', 90, "Page size: DL envelope", action: Codes.ActionKind.Replace);
        E("&l", 'A', 91, "Page size: C5 envelope", action: Codes.ActionKind.Replace);
        E("&l", 'A', 100, "Page size: B5 envelope", action: Codes.ActionKind.Replace);
        E("&l", 'A', any, "Page size: #", action: Codes.ActionKind.Replace);
        E("&l", 'C', any, "Vertical motion index: # 1/48 inch");
        E("&l", 'D', any, "Line spacing: # lines per inch");
        E("&l", 'E', any, "Top margin: # lines", action: Codes.ActionKind.Replace);
        E("&l", 'F', any, "Text length: # lines");
        E("&l", 'G', any, "Output bin: #", action: Codes.ActionKind.GT5);
        E("&l", 'H', 0, "Paper source: eject page", action: Codes.ActionKind.GT5);
        E("&l", 'H', 1, "Paper source: main tray", action: Codes.ActionKind.GT5);
        E("&l", 'H', 2, "Paper source: manual feed", action: Codes.ActionKind.GT5);
        E("&l", 'H', 3, "Paper source: manual envelope feed", action: Codes.ActionKind.GT5);
        E("&l", 'H', 4, "Paper source: alternate tray", action: Codes.ActionKind.GT5);
        E("&l", 'H', 5, "Paper source: optional large tray", action: Codes.ActionKind.GT5);
        E("&l", 'H', 6, "Paper source: envelope feeder", action: Codes.ActionKind.GT5);
        E("&l", 'H', 7, "Paper source: automatic selection", action: Codes.ActionKind.GT5);
        E("&l", 'H', any, "Paper source: tray #", action: Codes.ActionKind.GT5);
        E("&l", 'L', any, "Perforation skip (0 = off, 1 = on): #");
        E("&l", 'M', any, "Media type: #");
        E("&l", 'O', 0, "Orientation: portrait", action: Codes.ActionKind.Replace);
        E("&l", 'O', 1, "Orientation: landscape", action: Codes.ActionKind.Replace);
        E("&l", 'O', 2, "Orientation: reverse portrait", action: Codes.ActionKind.Replace);
        E("&l", 'O', 3, "Orientation: reverse landscape", action: Codes.ActionKind.Replace);
        E("&l", 'P', any, "Page length: # lines");
        E("&l", 'S', 0, "Simplex", action: Codes.ActionKind.GT5);
        E("&l", 'S', 1, "Duplex: long-edge binding", action: Codes.ActionKind.GT5);
        E("&l", 'S', 2, "Duplex: short-edge binding", action: Codes.ActionKind.GT5);
        E("&l", 'T', any, "Job separation: #", action: Codes.ActionKind.GT5);
        E("&l", 'U', any, "Left offset registration: # decipoints");
        E("&l", 'X', any, "Number of copies: #", action: Codes.ActionKind.GT5);
        E("&l", 'Z', any, "Top offset registration: # decipoints");
        E("&n", 'W', any, "Alphanumeric ID: # bytes", Flag.Binary, Codes.LineMode.TypedField);
        E("&p", 'C', any, "Palette control: #");
        E("&p", 'X', any, "Transparent print data: # bytes", Flag.Binary, Codes.LineMode.UnknownBinary);
        E("&r", 'F', any, "Flush all pages: #");
        E("&s", 'C', any, "End-of-line wrap (0 = on, 1 = off): #");
        E("&t", 'P', any, "Text parsing method: #", mode: Codes.LineMode.TextParsing);
        E("&u", 'D', any, "Unit of measure: # units per inch");
        E("(s", 'B', any, "Primary font: stroke weight #");
        E("(s", 'H', any, "Primary font: pitch # characters per inch");
        E("(s", 'P', any, "Primary font: spacing (0 = fixed, 1 = proportional): #");
        E("(s", 'S', any, "Primary font: style #", mode: Codes.LineMode.BitFields);
        E("(s", 'T', any, "Primary font: typeface #");
        E("(s", 'V', any, "Primary font: height # points");
        E("(s", 'W', any, "Character data: # bytes", Flag.Binary, Codes.LineMode.FontData);
        E(")s", 'B', any, "Secondary font: stroke weight #");
        E(")s", 'H', any, "Secondary font: pitch # characters per inch");
        E(")s", 'P', any, "Secondary font: spacing (0 = fixed, 1 = proportional): #");
        E(")s", 'S', any, "Secondary font: style #", mode: Codes.LineMode.BitFields);
        E(")s", 'T', any, "Secondary font: typeface #");
        E(")s", 'V', any, "Secondary font: height # points");
        E(")s", 'W', any, "Font header: # bytes", Flag.Binary, Codes.LineMode.FontHeader);
        E("(f", 'W', any, "Define symbol set: # bytes", Flag.Binary, Codes.LineMode.ExtendedHeader);
        E("*b", 'M', any, "Raster compression method: #");
        E("*b", 'V', any, "Transfer raster data by plane: # bytes", Flag.Binary, Codes.LineMode.TripleRecord);
        E("*b", 'W', any, "Transfer raster data by row: # bytes", Flag.Binary, Codes.LineMode.TwoByteRecord);
        E("*b", 'Y', any, "Raster Y offset: # rows");
        E("*c", 'A', any, "Rectangle width: # dots");
        E("*c", 'B', any, "Rectangle height: # dots");
        E("*c", 'D', any, "Font ID: #");
        E("*c", 'E', any, "Character code: #");
        E("*c", 'F', 0, "Font control: delete all fonts");
        E("*c", 'F', 1, "Font control: delete temporary fonts");
        E("*c", 'F', 2, "Font control: delete the current font");
        E("*c", 'F', 3, "Font control: delete the current character");
        E("*c", 'F', 4, "Font control: make the current font temporary");
        E("*c", 'F', 5, "Font control: make the current font permanent");
        E("*c", 'F', 6, "Font control: copy the current font");
        E("*c", 'F', any, "Font control: #");
        E("*c", 'G', any, "Area fill ID: #");
        E("*c", 'H', any, "Rectangle width: # decipoints");
        E("*c", 'K', any, "HP-GL/2 plot width: # inches");
        E("*c", 'L', any, "HP-GL/2 plot height: # inches");
        E("*c", 'P', 0, "Fill rectangle: solid black");
        E("*c", 'P', 1, "Fill rectangle: erase");
        E("*c", 'P', 2, "Fill rectangle: shaded");
        E("*c", 'P', 3, "Fill rectangle: cross-hatched");
        E("*c", 'P', 4, "Fill rectangle: user-defined pattern");
        E("*c", 'P', 5, "Fill rectangle: current pattern");
        E("*c", 'Q', any, "Pattern control: #");
        E("*c", 'R', any, "Symbol set ID code: #");
        E("*c", 'S', 0, "Symbol set control: delete all symbol sets");
        E("*c", 'S', 1, "Symbol set control: delete temporary symbol sets");
        E("*c", 'S', 2, "Symbol set control: delete the current symbol set");
        E("*c", 'S', 4, "Symbol set control: make the current symbol set temporary");
        E("*c", 'S', 5, "Symbol set control: make the current symbol set permanent");
        E("*c", 'S', any, "Symbol set control: #");
        E("*c", 'T', any, "Picture frame anchor point: #");
        E("*c", 'V', any, "Rectangle height: # decipoints");
        E("*c", 'W', any, "User-defined pattern: # bytes", Flag.Binary, Codes.LineMode.HeaderBytes);
        E("*c", 'X', any, "Picture frame width: # decipoints");
        E("*c", 'Y', any, "Picture frame height: # decipoints");
        E("*g", 'W', any, "Configure raster data: # bytes", Flag.Binary, Codes.LineMode.SmallRecord);
        E("*i", 'W', any, "Viewing illuminant: # bytes", Flag.Binary, Codes.LineMode.EightByteRecord);
        E("*l", 'O', any, "Logical operation: #");
        E("*l", 'R', any, "Pixel placement: #");
        E("*l", 'W', any, "Color lookup tables: # bytes", Flag.Binary, Codes.LineMode.ColorTable);
        E("*m", 'W', any, "Download dither matrix: # bytes", Flag.Binary, Codes.LineMode.VariableRecord);
        E("*o", 'W', any, "Driver configuration: # bytes", Flag.Binary, Codes.LineMode.CalibrationRecord);
        E("*p", 'P', any, "Palette stack (0 = push, 1 = pop): #");
        E("*p", 'R', any, "Pattern reference point: #");
        E("*p", 'X', any, "Horizontal cursor position: # dots");
        E("*p", 'Y', any, "Vertical cursor position: # dots");
        E("*r", 'A', any, "Start raster graphics: #");
        E("*r", 'B', any, "End raster graphics", Flag.NoValue);
        E("*r", 'C', any, "End raster graphics (reset)", Flag.NoValue);
        E("*r", 'F', any, "Raster presentation: #");
        E("*r", 'S', any, "Source raster width: # pixels");
        E("*r", 'T', any, "Source raster height: # rows");
        E("*r", 'U', any, "Simple color: #");
        E("*s", 'I', any, "Status readback: inquire entity #");
        E("*s", 'M', any, "Status readback: free memory, location #");
        E("*s", 'T', any, "Status readback: location type #");
        E("*s", 'U', any, "Status readback: location unit #");
        E("*s", 'W', any, "Status readback data: # bytes", Flag.Binary, Codes.LineMode.StatusRecord);
        E("*s", 'X', any, "Status readback: echo #");
        E("*t", 'H', any, "Destination raster width: # decipoints");
        E("*t", 'I', any, "Gamma correction: #");
        E("*t", 'J', any, "Render algorithm: #");
        E("*t", 'R', any, "Raster resolution: # dots per inch");
        E("*t", 'V', any, "Destination raster height: # decipoints");
        E("*v", 'A', any, "Color component 1: #");
        E("*v", 'B', any, "Color component 2: #");
        E("*v", 'C', any, "Color component 3: #");
        E("*v", 'I', any, "Assign color index: #");
        E("*v", 'N', any, "Source transparency (0 = transparent, 1 = opaque): #");
        E("*v", 'O', any, "Pattern transparency (0 = transparent, 1 = opaque): #");
        E("*v", 'S', any, "Foreground color: #");
        E("*v", 'T', any, "Current pattern: #");
        E("*v", 'W', any, "Configure image data: # bytes", Flag.Binary, Codes.LineMode.BySubtype);
    }

    /// <summary>Looks up a parameterised sequence, first with its value,
    /// then for any value.</summary>
    public static bool CheckComplexSequence(int level, byte paramChar, byte groupChar, byte termChar,
        bool valueValid, int value, ref bool flagWarn, ref bool flagResetText,
        ref bool flagNoGroup, ref bool flagNoValue, ref bool flagBinary,
        ref Codes.LineMode mode, ref Codes.ActionKind action, ref string description)
    {
        string key = ((char)paramChar).ToString() + (char)groupChar + (char)termChar;
        Entry entry;

        if (!(valueValid && entries.TryGetValue(key + value, out entry)) &&
            !entries.TryGetValue(key, out entry))
        {
            flagWarn = flagResetText = flagNoGroup = flagNoValue = flagBinary = false;
            mode = Codes.LineMode.None;
            action = Codes.ActionKind.None;
            description = string.Empty;
            return false;
        }

        flagWarn = (entry.Flags & Flag.Warn) != 0;
        flagResetText = (entry.Flags & Flag.ResetText) != 0;
        flagNoGroup = (entry.Flags & Flag.NoGroup) != 0;
        flagNoValue = (entry.Flags & Flag.NoValue) != 0;
        flagBinary = (entry.Flags & Flag.Binary) != 0;
        mode = entry.Mode;
        action = entry.Action;
        description = entry.Description;
        return true;
    }

    public static bool CheckSequence(int level, byte paramChar, byte groupChar, byte termChar,
        bool valueValid, short value, ref bool flagWarn, ref bool flagResetText,
        ref bool flagNoGroup, ref bool flagNoValue, ref bool flagBinary,
        ref Codes.LineMode mode, ref Codes.ActionKind action, ref string description) =>
        CheckComplexSequence(level, paramChar, groupChar, termChar, valueValid, value, ref flagWarn,
            ref flagResetText, ref flagNoGroup, ref flagNoValue, ref flagBinary, ref mode, ref action, ref description);
}
