using System.Collections.Generic;

/// <summary>The PCL parameterised sequences: ESC, a parameter character, a
/// group character (none for some), a value and a terminator. Each entry
/// has its description (# stands for the value), the flags the parser
/// reads, and what follows the sequence.</summary>
internal static class SequenceTable
{
    /// <summary>
    /// Marks an entry that matches any value. Its key then carries no value digits, so a lookup
    /// that finds no value-specific entry falls back to it.
    /// </summary>
    private const int AnyValue = int.MinValue;

    /// <summary>
    /// Each member is a distinct bit so an entry can carry several at once; CheckComplexSequence
    /// tests each bit separately.
    /// </summary>
    [System.Flags]
    private enum Flag
    {
        None = 0,
        Warn = 1,
        ResetText = 2,
        /// <summary>
        /// Add sets this on every one-character prefix, so callers never pass it themselves.
        /// </summary>
        NoGroup = 4,
        NoValue = 8,
        Binary = 16
    }

    /// <summary>
    /// One entry per key. The key itself (prefix, terminator, optional value) is kept only in the
    /// dictionary.
    /// </summary>
    private sealed class Entry
    {
        public string Description;
        public Flag Flags;
        public Codes.LineMode Mode;
        public Codes.ActionKind Action;
    }

    /// <summary>
    /// Keyed by the two-character prefix, the terminator and, for a value-specific entry, the value
    /// in decimal. The static constructor fills it once; after that it is only read.
    /// </summary>
    private static readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

    /// <summary>
    /// Dictionary.Add throws on a repeated key. Two calls with the same prefix, terminator and
    /// value would make the static constructor fail and leave the type unusable.
    /// </summary>
    private static void Add(string prefix, char terminator, int value, string description,
        Flag flags = Flag.None, Codes.LineMode mode = Codes.LineMode.None,
        Codes.ActionKind action = Codes.ActionKind.None)
    {
        // A prefix without a group character is marked here, so the table needs no separate list
        // of group-less sequences.
        if (prefix.Length == 1)
            flags |= Flag.NoGroup;
        // Pads a one-character prefix with a space so every key starts with three fixed
        // characters. "%" with 'X' and -12345 gives "% X-12345"; "&l" with 'A' and 26 gives
        // "&lA26"; "&l" with 'A' and any value gives "&lA".
        string key = prefix.PadRight(2) + terminator + (value == AnyValue ? string.Empty : value.ToString());
        entries.Add(key, new Entry { Description = description, Flags = flags, Mode = mode, Action = action });
    }

    static SequenceTable()
    {
        const int any = AnyValue;

        Add("%", 'A', any, "Enter PCL mode (0 = previous cursor, 1 = HP-GL/2 pen position): #");
        Add("%", 'B', any, "Enter HP-GL/2 mode (0 = previous PCL cursor, 1 = current PCL cursor): #", mode: Codes.LineMode.SwitchToHpgl2);
        // The value is part of the key, so this entry matches only -12345, written with its minus
        // sign, which is the same form the lookup appends.
        Add("%", 'X', -12345, "Universal Exit Language (UEL)", Flag.ResetText, Codes.LineMode.SwitchToPjl, Codes.ActionKind.Replace);
        Add("(", 'X', any, "Primary font: select by font ID #");
        Add(")", 'X', any, "Secondary font: select by font ID #");
        Add("(", '@', any, "Primary font: default (#)");
        Add(")", '@', any, "Secondary font: default (#)");
        // Symbol-set selections may end in any letter. 'X' is skipped because the font-ID entries
        // above already hold the "(X" and ")X" keys, and adding them again would throw.
        for (char letter = 'A'; letter <= 'Z'; letter++)
        {
            if (letter != 'X')
            {
                // The terminator follows the value placeholder, so the value and the letter read
                // together as one symbol-set name.
                Add("(", letter, any, "Primary symbol set: #" + letter);
                Add(")", letter, any, "Secondary symbol set: #" + letter);
            }
        }

        Add("&a", 'C', any, "Horizontal cursor position: # columns");
        Add("&a", 'H', any, "Horizontal cursor position: # decipoints");
        Add("&a", 'R', any, "Vertical cursor position: # rows");
        Add("&a", 'V', any, "Vertical cursor position: # decipoints");
        Add("&a", 'L', any, "Left margin: column #");
        Add("&a", 'M', any, "Right margin: column #");
        Add("&a", 'P', any, "Print direction: # degrees");
        Add("&a", 'G', any, "Duplex page side (0 = next, 1 = front, 2 = back): #", action: Codes.ActionKind.GT5);
        Add("&b", 'M', any, "Monochrome print mode: #");
        Add("&b", 'W', any, "I/O configuration: # bytes", Flag.Binary, Codes.LineMode.CommandLine);
        Add("&d", 'D', any, "Underline: enable (0 = fixed, 3 = floating): #");
        Add("&d", '@', any, "Underline: disable", Flag.NoValue);
        // Only values 0 and 1 are listed and "&fS" has no any-value entry, so any other value is
        // not found. "&fX", "&lO", "&lS" and "*cP" behave the same way.
        Add("&f", 'S', 0, "Cursor position: push");
        Add("&f", 'S', 1, "Cursor position: pop");
        Add("&f", 'X', 0, "Macro control: start definition", mode: Codes.LineMode.MacroPush);
        Add("&f", 'X', 1, "Macro control: stop definition", mode: Codes.LineMode.MacroPop);
        Add("&f", 'X', 2, "Macro control: execute");
        Add("&f", 'X', 3, "Macro control: call");
        Add("&f", 'X', 4, "Macro control: enable automatic overlay");
        Add("&f", 'X', 5, "Macro control: disable automatic overlay");
        Add("&f", 'X', 6, "Macro control: delete all macros");
        Add("&f", 'X', 7, "Macro control: delete temporary macros");
        Add("&f", 'X', 8, "Macro control: delete macro ID");
        Add("&f", 'X', 9, "Macro control: make temporary");
        Add("&f", 'X', 10, "Macro control: make permanent");
        Add("&f", 'Y', any, "Macro ID: #");
        Add("&k", 'G', any, "Line termination: #");
        Add("&k", 'H', any, "Horizontal motion index: # 1/120 inch");
        Add("&k", 'S', any, "Pitch mode (0 = 10, 2 = 16.7, 4 = 12 characters per inch): #", Flag.Warn);
        // Value-specific entries sit beside an any-value entry for the same prefix and terminator.
        // An exact value finds its own line, and other values fall back to the generic
        // description.
        Add("&l", 'A', 1, "Page size: Executive", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 2, "Page size: Letter", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 3, "Page size: Legal", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 6, "Page size: Ledger", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 24, "Page size: A6", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 25, "Page size: A5", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 26, "Page size: A4", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 27, "Page size: A3", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 45, "Page size: JIS B5", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 46, "Page size: JIS B4", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 71, "Page size: Japanese postcard", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 72, "Page size: double Japanese postcard", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 80, "Page size: Monarch envelope", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 81, "Page size: COM-10 envelope", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 90, "Page size: DL envelope", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 91, "Page size: C5 envelope", action: Codes.ActionKind.Replace);
        Add("&l", 'A', 100, "Page size: B5 envelope", action: Codes.ActionKind.Replace);
        // Catches page-size values that have no entry of their own. The order of the Add calls
        // does not matter, because lookups go by key.
        Add("&l", 'A', any, "Page size: #", action: Codes.ActionKind.Replace);
        Add("&l", 'C', any, "Vertical motion index: # 1/48 inch");
        Add("&l", 'D', any, "Line spacing: # lines per inch");
        Add("&l", 'E', any, "Top margin: # lines", action: Codes.ActionKind.Replace);
        Add("&l", 'F', any, "Text length: # lines");
        Add("&l", 'G', any, "Output bin: #", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 0, "Paper source: eject page", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 1, "Paper source: main tray", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 2, "Paper source: manual feed", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 3, "Paper source: manual envelope feed", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 4, "Paper source: alternate tray", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 5, "Paper source: optional large tray", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 6, "Paper source: envelope feeder", action: Codes.ActionKind.GT5);
        Add("&l", 'H', 7, "Paper source: automatic selection", action: Codes.ActionKind.GT5);
        Add("&l", 'H', any, "Paper source: tray #", action: Codes.ActionKind.GT5);
        Add("&l", 'L', any, "Perforation skip (0 = off, 1 = on): #");
        Add("&l", 'M', any, "Media type: #");
        Add("&l", 'O', 0, "Orientation: portrait", action: Codes.ActionKind.Replace);
        Add("&l", 'O', 1, "Orientation: landscape", action: Codes.ActionKind.Replace);
        Add("&l", 'O', 2, "Orientation: reverse portrait", action: Codes.ActionKind.Replace);
        Add("&l", 'O', 3, "Orientation: reverse landscape", action: Codes.ActionKind.Replace);
        Add("&l", 'P', any, "Page length: # lines");
        Add("&l", 'S', 0, "Simplex", action: Codes.ActionKind.GT5);
        Add("&l", 'S', 1, "Duplex: long-edge binding", action: Codes.ActionKind.GT5);
        Add("&l", 'S', 2, "Duplex: short-edge binding", action: Codes.ActionKind.GT5);
        Add("&l", 'T', any, "Job separation: #", action: Codes.ActionKind.GT5);
        Add("&l", 'U', any, "Left offset registration: # decipoints");
        Add("&l", 'X', any, "Number of copies: #", action: Codes.ActionKind.GT5);
        Add("&l", 'Z', any, "Top offset registration: # decipoints");
        Add("&n", 'W', any, "Alphanumeric ID: # bytes", Flag.Binary, Codes.LineMode.TypedField);
        Add("&p", 'C', any, "Palette control: #");
        Add("&p", 'X', any, "Transparent print data: # bytes", Flag.Binary, Codes.LineMode.UnknownBinary);
        Add("&r", 'F', any, "Flush all pages: #");
        Add("&s", 'C', any, "End-of-line wrap (0 = on, 1 = off): #");
        Add("&t", 'P', any, "Text parsing method: #", mode: Codes.LineMode.TextParsing);
        Add("&u", 'D', any, "Unit of measure: # units per inch");
        Add("(s", 'B', any, "Primary font: stroke weight #");
        Add("(s", 'H', any, "Primary font: pitch # characters per inch");
        Add("(s", 'P', any, "Primary font: spacing (0 = fixed, 1 = proportional): #");
        Add("(s", 'S', any, "Primary font: style #", mode: Codes.LineMode.BitFields);
        Add("(s", 'T', any, "Primary font: typeface #");
        Add("(s", 'V', any, "Primary font: height # points");
        Add("(s", 'W', any, "Character data: # bytes", Flag.Binary, Codes.LineMode.FontData);
        Add(")s", 'B', any, "Secondary font: stroke weight #");
        Add(")s", 'H', any, "Secondary font: pitch # characters per inch");
        Add(")s", 'P', any, "Secondary font: spacing (0 = fixed, 1 = proportional): #");
        Add(")s", 'S', any, "Secondary font: style #", mode: Codes.LineMode.BitFields);
        Add(")s", 'T', any, "Secondary font: typeface #");
        Add(")s", 'V', any, "Secondary font: height # points");
        Add(")s", 'W', any, "Font header: # bytes", Flag.Binary, Codes.LineMode.FontHeader);
        Add("(f", 'W', any, "Define symbol set: # bytes", Flag.Binary, Codes.LineMode.ExtendedHeader);
        Add("*b", 'M', any, "Raster compression method: #");
        Add("*b", 'V', any, "Transfer raster data by plane: # bytes", Flag.Binary, Codes.LineMode.TripleRecord);
        Add("*b", 'W', any, "Transfer raster data by row: # bytes", Flag.Binary, Codes.LineMode.TwoByteRecord);
        Add("*b", 'Y', any, "Raster Y offset: # rows");
        Add("*c", 'A', any, "Rectangle width: # dots");
        Add("*c", 'B', any, "Rectangle height: # dots");
        Add("*c", 'D', any, "Font ID: #");
        Add("*c", 'E', any, "Character code: #");
        Add("*c", 'F', 0, "Font control: delete all fonts");
        Add("*c", 'F', 1, "Font control: delete temporary fonts");
        Add("*c", 'F', 2, "Font control: delete the current font");
        Add("*c", 'F', 3, "Font control: delete the current character");
        Add("*c", 'F', 4, "Font control: make the current font temporary");
        Add("*c", 'F', 5, "Font control: make the current font permanent");
        Add("*c", 'F', 6, "Font control: copy the current font");
        Add("*c", 'F', any, "Font control: #");
        Add("*c", 'G', any, "Area fill ID: #");
        Add("*c", 'H', any, "Rectangle width: # decipoints");
        Add("*c", 'K', any, "HP-GL/2 plot width: # inches");
        Add("*c", 'L', any, "HP-GL/2 plot height: # inches");
        Add("*c", 'P', 0, "Fill rectangle: solid black");
        Add("*c", 'P', 1, "Fill rectangle: erase");
        Add("*c", 'P', 2, "Fill rectangle: shaded");
        Add("*c", 'P', 3, "Fill rectangle: cross-hatched");
        Add("*c", 'P', 4, "Fill rectangle: user-defined pattern");
        Add("*c", 'P', 5, "Fill rectangle: current pattern");
        Add("*c", 'Q', any, "Pattern control: #");
        Add("*c", 'R', any, "Symbol set ID code: #");
        Add("*c", 'S', 0, "Symbol set control: delete all symbol sets");
        Add("*c", 'S', 1, "Symbol set control: delete temporary symbol sets");
        Add("*c", 'S', 2, "Symbol set control: delete the current symbol set");
        // Value 3 has no entry here, so it falls back to the any-value entry below.
        Add("*c", 'S', 4, "Symbol set control: make the current symbol set temporary");
        Add("*c", 'S', 5, "Symbol set control: make the current symbol set permanent");
        Add("*c", 'S', any, "Symbol set control: #");
        Add("*c", 'T', any, "Picture frame anchor point: #");
        Add("*c", 'V', any, "Rectangle height: # decipoints");
        Add("*c", 'W', any, "User-defined pattern: # bytes", Flag.Binary, Codes.LineMode.HeaderBytes);
        Add("*c", 'X', any, "Picture frame width: # decipoints");
        Add("*c", 'Y', any, "Picture frame height: # decipoints");
        Add("*g", 'W', any, "Configure raster data: # bytes", Flag.Binary, Codes.LineMode.SmallRecord);
        Add("*i", 'W', any, "Viewing illuminant: # bytes", Flag.Binary, Codes.LineMode.EightByteRecord);
        Add("*l", 'O', any, "Logical operation: #");
        Add("*l", 'R', any, "Pixel placement: #");
        Add("*l", 'W', any, "Color lookup tables: # bytes", Flag.Binary, Codes.LineMode.ColorTable);
        Add("*m", 'W', any, "Download dither matrix: # bytes", Flag.Binary, Codes.LineMode.VariableRecord);
        Add("*o", 'W', any, "Driver configuration: # bytes", Flag.Binary, Codes.LineMode.CalibrationRecord);
        Add("*p", 'P', any, "Palette stack (0 = push, 1 = pop): #");
        Add("*p", 'R', any, "Pattern reference point: #");
        Add("*p", 'X', any, "Horizontal cursor position: # dots");
        Add("*p", 'Y', any, "Vertical cursor position: # dots");
        Add("*r", 'A', any, "Start raster graphics: #");
        // Registered for any value, so the lookup matches whatever value is present even though
        // the entry is flagged NoValue.
        Add("*r", 'B', any, "End raster graphics", Flag.NoValue);
        Add("*r", 'C', any, "End raster graphics (reset)", Flag.NoValue);
        Add("*r", 'F', any, "Raster presentation: #");
        Add("*r", 'S', any, "Source raster width: # pixels");
        Add("*r", 'T', any, "Source raster height: # rows");
        Add("*r", 'U', any, "Simple color: #");
        Add("*s", 'I', any, "Status readback: inquire entity #");
        Add("*s", 'M', any, "Status readback: free memory, location #");
        Add("*s", 'T', any, "Status readback: location type #");
        Add("*s", 'U', any, "Status readback: location unit #");
        Add("*s", 'W', any, "Status readback data: # bytes", Flag.Binary, Codes.LineMode.StatusRecord);
        Add("*s", 'X', any, "Status readback: echo #");
        Add("*t", 'H', any, "Destination raster width: # decipoints");
        Add("*t", 'I', any, "Gamma correction: #");
        Add("*t", 'J', any, "Render algorithm: #");
        Add("*t", 'R', any, "Raster resolution: # dots per inch");
        Add("*t", 'V', any, "Destination raster height: # decipoints");
        Add("*v", 'A', any, "Color component 1: #");
        Add("*v", 'B', any, "Color component 2: #");
        Add("*v", 'C', any, "Color component 3: #");
        Add("*v", 'I', any, "Assign color index: #");
        Add("*v", 'N', any, "Source transparency (0 = transparent, 1 = opaque): #");
        Add("*v", 'O', any, "Pattern transparency (0 = transparent, 1 = opaque): #");
        Add("*v", 'S', any, "Foreground color: #");
        Add("*v", 'T', any, "Current pattern: #");
        Add("*v", 'W', any, "Configure image data: # bytes", Flag.Binary, Codes.LineMode.BySubtype);
    }

    /// <summary>Looks up a parameterised sequence, first with its value,
    /// then for any value.</summary>
    public static bool CheckComplexSequence(int level, byte paramChar, byte groupChar, byte termChar,
        bool valueValid, int value, ref bool flagWarn, ref bool flagResetText,
        ref bool flagNoGroup, ref bool flagNoValue, ref bool flagBinary,
        ref Codes.LineMode mode, ref Codes.ActionKind action, ref string description)
    {
        // The key is built without the value. A one-character-prefix entry matches only when the
        // group character passed in is a space, because Add padded those keys with one.
        string key = ((char)paramChar).ToString() + (char)groupChar + (char)termChar;
        Entry entry;

        // Tries the value-specific key first, and only when the value is valid, then the any-value
        // key. With valueValid false a value-specific entry is never reached. "&lA" with 26 finds
        // "&lA26"; with 999 it finds "&lA".
        if (!(valueValid && entries.TryGetValue(key + value, out entry)) &&
            !entries.TryGetValue(key, out entry))
        {
            // On a miss every output is cleared, so a caller never sees flags, mode or description
            // left over from an earlier lookup.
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

    /// <summary>
    /// The short value widens to int, so both entry points share one table and the same decimal key
    /// text; -12345 fits in a short.
    /// </summary>
    public static bool CheckSequence(int level, byte paramChar, byte groupChar, byte termChar,
        bool valueValid, short value, ref bool flagWarn, ref bool flagResetText,
        ref bool flagNoGroup, ref bool flagNoValue, ref bool flagBinary,
        ref Codes.LineMode mode, ref Codes.ActionKind action, ref string description) =>
        CheckComplexSequence(level, paramChar, groupChar, termChar, valueValid, value, ref flagWarn,
            ref flagResetText, ref flagNoGroup, ref flagNoValue, ref flagBinary, ref mode, ref action, ref description);
}
