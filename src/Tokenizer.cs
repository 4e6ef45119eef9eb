using System.Collections.Generic;

/// <summary>The HP-GL/2 commands: their names, and how the decoder reads
/// their parameters.</summary>
internal static class Tokenizer
{
    /// <summary>
    /// Each value is a separate bit, so one entry can carry several flags, as DT and PE do, and
    /// each is tested on its own below.
    /// </summary>
    [System.Flags]
    private enum Flag
    {
        None = 0,
        Reset = 1,
        BinaryParameters = 2,
        Transparent = 4,
        Terminator = 8,
        Label = 16,
        LettersInParameters = 32,
        Quoted = 64
    }

    /// <summary>
    /// Keys are the upper-case mnemonics; each value pairs the description with the entry's flags.
    /// </summary>
    private static readonly Dictionary<string, KeyValuePair<string, Flag>> entries =
        new Dictionary<string, KeyValuePair<string, Flag>>();

    private static void Add(string mnemonic, string description, Flag flags = Flag.None)
    {
        // Dictionary.Add throws on a duplicate key, so a mnemonic listed twice makes the static
        // constructor fail on first use of the class.
        entries.Add(mnemonic, new KeyValuePair<string, Flag>(description, flags));
    }

    /// <summary>
    /// Every key must be upper case, because the lookup upper-cases its input; a lower-case entry
    /// here could never match.
    /// </summary>
    static Tokenizer()
    {
        Add("AA", "Arc Absolute");
        Add("AC", "Anchor Corner");
        Add("AD", "Alternate Font Definition");
        Add("AR", "Arc Relative");
        Add("AT", "Absolute Arc Three Point");
        Add("BP", "Begin Plot", Flag.LettersInParameters);
        Add("BR", "Bezier Relative");
        Add("BZ", "Bezier Absolute");
        Add("CF", "Character Fill Mode");
        Add("CI", "Circle");
        Add("CO", "Comment", Flag.Quoted);
        Add("CP", "Character Plot");
        Add("CR", "Color Range");
        Add("DF", "Default Values", Flag.Reset);
        Add("DI", "Absolute Direction");
        Add("DL", "Download Character");
        Add("DR", "Relative Direction");
        // DT is the only entry with Terminator, and it also allows letters in its parameters.
        Add("DT", "Define Label Terminator", Flag.Terminator | Flag.LettersInParameters);
        Add("DV", "Define Variable Text Path");
        Add("EA", "Edge Rectangle Absolute");
        Add("EP", "Edge Polygon");
        Add("ER", "Edge Rectangle Relative");
        Add("ES", "Extra Space");
        Add("EW", "Edge Wedge");
        Add("FI", "Primary Font Selection by ID");
        Add("FN", "Secondary Font Selection by ID");
        Add("FP", "Fill Polygon");
        Add("FR", "Advance Frame");
        Add("FT", "Fill Type");
        Add("IN", "Initialize", Flag.Reset);
        Add("IP", "Input P1 and P2");
        Add("IR", "Input Relative P1 and P2");
        Add("IW", "Input Window");
        Add("LA", "Line Attributes");
        Add("LB", "Label", Flag.Label);
        Add("LM", "Label Mode");
        Add("LO", "Label Origin");
        Add("LT", "Line Type");
        Add("MC", "Merge Control");
        Add("MG", "Message", Flag.Quoted);
        Add("MT", "Media Type");
        Add("NP", "Number of Pens");
        Add("NR", "Not Ready");
        Add("OP", "Output P1 and P2");
        Add("PA", "Plot Absolute");
        Add("PC", "Pen Color Assignment");
        Add("PD", "Pen Down");
        // PE is the only entry with binary parameters.
        Add("PE", "Polyline Encoded", Flag.BinaryParameters | Flag.LettersInParameters);
        Add("PG", "Advance Full Page");
        Add("PM", "Polygon Mode");
        Add("PP", "Pixel Placement");
        Add("PR", "Plot Relative");
        Add("PS", "Plot Size");
        Add("PU", "Pen Up");
        Add("PW", "Pen Width");
        Add("QL", "Quality Level");
        Add("RA", "Fill Rectangle Absolute");
        Add("RF", "Raster Fill Definition");
        Add("RO", "Rotate Coordinate System");
        Add("RP", "Replot");
        Add("RR", "Fill Rectangle Relative");
        Add("RT", "Relative Arc Three Point");
        Add("SA", "Select Alternate Font");
        Add("SB", "Scalable or Bitmap Fonts");
        Add("SC", "Scale");
        Add("SD", "Standard Font Definition");
        Add("SI", "Absolute Character Size");
        Add("SL", "Character Slant");
        Add("SM", "Symbol Mode", Flag.LettersInParameters);
        Add("SP", "Select Pen");
        Add("SR", "Relative Character Size");
        Add("SS", "Select Standard Font");
        Add("ST", "Sort");
        Add("SV", "Screened Vectors");
        Add("TD", "Transparent Data", Flag.Transparent);
        Add("TR", "Transparency Mode");
        Add("UL", "User-defined Line Type");
        Add("VS", "Velocity Select");
        Add("WG", "Fill Wedge");
        Add("WU", "Pen Width Unit Selection");
    }

    /// <summary>Looks up a two-letter command (either case).</summary>
    public static bool CheckCommand(int level, string mnemonic, ref bool flagReset,
        ref bool flagParameters, ref bool flagTransparent, ref bool flagTerminator,
        ref bool flagLabel, ref bool flagNoLetterEnd, ref bool flagQuoted, ref string description)
    {
        KeyValuePair<string, Flag> entry;

        // ToUpperInvariant makes "pa" and "PA" match in any culture. A null mnemonic throws here.
        if (!entries.TryGetValue(mnemonic.ToUpperInvariant(), out entry))
        {
            // Every output is cleared, so a caller reusing its variables never keeps the flags of
            // an earlier command.
            flagReset = flagParameters = flagTransparent = flagTerminator = false;
            flagLabel = flagNoLetterEnd = flagQuoted = false;
            description = "*** unknown command ***";
            return false;
        }

        Flag flags = entry.Value;
        flagReset = (flags & Flag.Reset) != 0;
        flagParameters = (flags & Flag.BinaryParameters) != 0;
        flagTransparent = (flags & Flag.Transparent) != 0;
        flagTerminator = (flags & Flag.Terminator) != 0;
        flagLabel = (flags & Flag.Label) != 0;
        // LettersInParameters is handed out as flagNoLetterEnd; only BP, DT, PE and SM set it.
        flagNoLetterEnd = (flags & Flag.LettersInParameters) != 0;
        flagQuoted = (flags & Flag.Quoted) != 0;
        description = entry.Key;
        return true;
    }
}
