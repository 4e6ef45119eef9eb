using System.Collections.Generic;

/// <summary>The HP-GL/2 commands: their names, and how the decoder reads
/// their parameters.</summary>
internal static class Tokenizer
{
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

    private static readonly Dictionary<string, KeyValuePair<string, Flag>> entries =
        new Dictionary<string, KeyValuePair<string, Flag>>();

    private static void E(string mnemonic, string description, Flag flags = Flag.None)
    {
        entries.Add(mnemonic, new KeyValuePair<string, Flag>(description, flags));
    }

    static Tokenizer()
    {
        E("AA", "Arc Absolute");
        E("AC", "Anchor Corner");
        E("AD", "Alternate Font Definition");
        E("AR", "Arc Relative");
        E("AT", "Absolute Arc Three Point");
        E("BP", "Begin Plot", Flag.LettersInParameters);
        E("BR", "Bezier Relative");
        E("BZ", "Bezier Absolute");
        E("CF", "Character Fill Mode");
        E("CI", "Circle");
        E("CO", "Comment", Flag.Quoted);
        E("CP", "Character Plot");
        E("CR", "Color Range");
        E("DF", "Default Values", Flag.Reset);
        E("DI", "Absolute Direction");
        E("DL", "Download Character");
        E("DR", "Relative Direction");
        E("DT", "Define Label Terminator", Flag.Terminator | Flag.LettersInParameters);
        E("DV", "Define Variable Text Path");
        E("EA", "Edge Rectangle Absolute");
        E("EP", "Edge Polygon");
        E("ER", "Edge Rectangle Relative");
        E("ES", "Extra Space");
        E("EW", "Edge Wedge");
        E("FI", "Primary Font Selection by ID");
        E("FN", "Secondary Font Selection by ID");
        E("FP", "Fill Polygon");
        E("FR", "Advance Frame");
        E("FT", "Fill Type");
        E("IN", "Initialize", Flag.Reset);
        E("IP", "Input P1 and P2");
        E("IR", "Input Relative P1 and P2");
        E("IW", "Input Window");
        E("LA", "Line Attributes");
        E("LB", "Label", Flag.Label);
        E("LM", "Label Mode");
        E("LO", "Label Origin");
        E("LT", "Line Type");
        E("MC", "Merge Control");
        E("MG", "Message", Flag.Quoted);
        E("MT", "Media Type");
        E("NP", "Number of Pens");
        E("NR", "Not Ready");
        E("OP", "Output P1 and P2");
        E("PA", "Plot Absolute");
        E("PC", "Pen Color Assignment");
        E("PD", "Pen Down");
        E("PE", "Polyline Encoded", Flag.BinaryParameters | Flag.LettersInParameters);
        E("PG", "Advance Full Page");
        E("PM", "Polygon Mode");
        E("PP", "Pixel Placement");
        E("PR", "Plot Relative");
        E("PS", "Plot Size");
        E("PU", "Pen Up");
        E("PW", "Pen Width");
        E("QL", "Quality Level");
        E("RA", "Fill Rectangle Absolute");
        E("RF", "Raster Fill Definition");
        E("RO", "Rotate Coordinate System");
        E("RP", "Replot");
        E("RR", "Fill Rectangle Relative");
        E("RT", "Relative Arc Three Point");
        E("SA", "Select Alternate Font");
        E("SB", "Scalable or Bitmap Fonts");
        E("SC", "Scale");
        E("SD", "Standard Font Definition");
        E("SI", "Absolute Character Size");
        E("SL", "Character Slant");
        E("SM", "Symbol Mode", Flag.LettersInParameters);
        E("SP", "Select Pen");
        E("SR", "Relative Character Size");
        E("SS", "Select Standard Font");
        E("ST", "Sort");
        E("SV", "Screened Vectors");
        E("TD", "Transparent Data", Flag.Transparent);
        E("TR", "Transparency Mode");
        E("UL", "User-defined Line Type");
        E("VS", "Velocity Select");
        E("WG", "Fill Wedge");
        E("WU", "Pen Width Unit Selection");
    }

    /// <summary>Looks up a two-letter command (either case).</summary>
    public static bool CheckCommand(int level, string mnemonic, ref bool flagReset,
        ref bool flagParameters, ref bool flagTransparent, ref bool flagTerminator,
        ref bool flagLabel, ref bool flagNoLetterEnd, ref bool flagQuoted, ref string description)
    {
        KeyValuePair<string, Flag> entry;

        if (!entries.TryGetValue(mnemonic.ToUpperInvariant(), out entry))
        {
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
        flagNoLetterEnd = (flags & Flag.LettersInParameters) != 0;
        flagQuoted = (flags & Flag.Quoted) != 0;
        description = entry.Key;
        return true;
    }
}
