/*
 * Maps PCL XL operator tag bytes to names and to how the analysis treats them: whether the tag
 * ends the session, whether embedded data follows it, which further analysis that data gets, and
 * whether an overlay marks it Replace. The name table is built once by reflection over the tag
 * enum. CheckTag reads that table and two fixed sets. IncrementStats calls CheckTag only to get
 * the name that it counts under.
 */
using System.Collections.Generic;

/// <summary>The PCL XL operators: their tags, names, the data that they
/// carry, and the counts of those met.</summary>
internal static class Command
{
    /// <summary>The operators, by their tags.</summary>
    public enum CommandChar : byte
    {
        BeginSession = 0x41,
        EndSession = 0x42,
        BeginPage = 0x43,
        EndPage = 0x44,
        VendorUnique = 0x46,
        Comment = 0x47,
        OpenDataSource = 0x48,
        CloseDataSource = 0x49,
        EchoComment = 0x4a,
        Query = 0x4b,
        Diagnostic3 = 0x4c,
        BeginFontHeader = 0x4f,
        ReadFontHeader = 0x50,
        EndFontHeader = 0x51,
        BeginChar = 0x52,
        ReadChar = 0x53,
        EndChar = 0x54,
        RemoveFont = 0x55,
        SetCharAttributes = 0x56,
        SetDefaultGS = 0x57,
        SetColorTreatment = 0x58,
        BeginStream = 0x5b,
        ReadStream = 0x5c,
        EndStream = 0x5d,
        ExecStream = 0x5e,
        RemoveStream = 0x5f,
        PopGS = 0x60,
        /// <summary>
        /// Ata shares 0x60 with PopGS, and Chars shares 0x61 with PushGS. BuildNames keeps one name
        /// per value, so only one name of each pair appears in output.
        /// </summary>
        Ata = PopGS,
        PushGS = 0x61,
        Chars = PushGS,
        SetClipReplace = 0x62,
        SetBrushSource = 0x63,
        SetCharAngle = 0x64,
        SetCharScale = 0x65,
        SetCharShear = 0x66,
        SetClipIntersect = 0x67,
        SetClipRectangle = 0x68,
        SetClipToPage = 0x69,
        SetColorSpace = 0x6a,
        SetCursor = 0x6b,
        SetCursorRel = 0x6c,
        SetHalftoneMethod = 0x6d,
        SetFillMode = 0x6e,
        SetFont = 0x6f,
        SetLineDash = 0x70,
        SetLineCap = 0x71,
        SetLineJoin = 0x72,
        SetMiterLimit = 0x73,
        SetPageDefaultCTM = 0x74,
        SetPageOrigin = 0x75,
        SetPageRotation = 0x76,
        SetPageScale = 0x77,
        SetPatternTxMode = 0x78,
        SetPenSource = 0x79,
        SetPenWidth = 0x7a,
        SetROP = 0x7b,
        SetSourceTxMode = 0x7c,
        SetCharBoldValue = 0x7d,
        SetNeutralAxis = 0x7e,
        SetClipMode = 0x7f,
        SetPathToClip = 0x80,
        SetCharSubMode = 0x81,
        BeginUserDefinedLineCaps = 0x82,
        EndUserDefinedLineCaps = 0x83,
        CloseSubPath = 0x84,
        NewPath = 0x85,
        PaintPath = 0x86,
        ArcPath = 0x91,
        SetColorTrapping = 0x92,
        BezierPath = 0x93,
        SetAdaptiveHalftoning = 0x94,
        BezierRelPath = 0x95,
        Chord = 0x96,
        ChordPath = 0x97,
        Ellipse = 0x98,
        EllipsePath = 0x99,
        LinePath = 0x9b,
        LineRelPath = 0x9d,
        Pie = 0x9e,
        PiePath = 0x9f,
        Rectangle = 0xa0,
        RectanglePath = 0xa1,
        RoundRectangle = 0xa2,
        RoundRectanglePath = 0xa3,
        Text = 0xa8,
        TextPath = 0xa9,
        BeginImage = 0xb0,
        ReadImage = 0xb1,
        EndImage = 0xb2,
        BeginRastPattern = 0xb3,
        ReadRastPattern = 0xb4,
        EndRastPattern = 0xb5,
        BeginScan = 0xb6,
        EndScan = 0xb8,
        ScanLineRel = 0xb9,
        PassThrough = 0xbf
    }

    /// <summary>What the embedded data of an operator is analysed as.</summary>
    public enum OutputWriter
    {
        /// <summary>
        /// None is the value for operators without embedded data, and also for operators whose data
        /// is not handed to a further analysis.
        /// </summary>
        None,
        PassThrough,
        Stream,
        FontHeader,
        FontChar
    }

    /// <summary>Each operator's name (the first of the names that its tag
    /// has).</summary>
    private static readonly Dictionary<CommandChar, string> names = BuildNames();

    /// <summary>
    /// Enum members are the public static fields of CommandChar. ContainsKey skips a value already
    /// added, so Add never throws on the aliased tags.
    /// </summary>
    private static Dictionary<CommandChar, string> BuildNames()
    {
        Dictionary<CommandChar, string> result = new Dictionary<CommandChar, string>();
        foreach (System.Reflection.FieldInfo field in typeof(CommandChar).GetFields(
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
        {
            // GetValue takes null because enum members are static fields.
            CommandChar command = (CommandChar)field.GetValue(null);
            if (!result.ContainsKey(command))
                result.Add(command, field.Name);
        }
        return result;
    }

    /// <summary>The operators that an overlay leaves out, with their
    /// attributes.</summary>
    private static readonly HashSet<CommandChar> removed = new HashSet<CommandChar>
    {
        CommandChar.BeginSession, CommandChar.EndSession, CommandChar.OpenDataSource,
        CommandChar.CloseDataSource, CommandChar.BeginPage, CommandChar.EndPage
    };

    /// <summary>
    /// These are the operators that have embedded data after them in the stream; CheckTag sets
    /// hasData for exactly this set.
    /// </summary>
    private static readonly HashSet<CommandChar> withData = new HashSet<CommandChar>
    {
        CommandChar.VendorUnique, CommandChar.Comment, CommandChar.EchoComment,
        CommandChar.ReadFontHeader, CommandChar.ReadChar, CommandChar.ReadStream,
        CommandChar.ReadImage, CommandChar.ReadRastPattern, CommandChar.ScanLineRel,
        CommandChar.PassThrough
    };

    /// <summary>Looks up an operator tag: whether it ends the session,
    /// whether embedded data follows it, what that data is analysed as,
    /// and its name.</summary>
    public static bool CheckTag(byte tag, ref bool endsSession, ref bool hasData,
        ref OutputWriter dataKind, ref Codes.ActionKind action, ref string description)
    {
        // Any byte casts to CommandChar, but only tags that have a member are found in names. For
        // example, 0x45 falls between EndPage and VendorUnique and is reported unknown.
        CommandChar command = (CommandChar)tag;

        // All outputs are reset first, so an unknown tag returns them false or None, with only
        // description set.
        endsSession = false;
        hasData = false;
        dataKind = OutputWriter.None;
        action = Codes.ActionKind.None;

        if (!names.TryGetValue(command, out description))
        {
            description = "*** unknown operator ***";
            return false;
        }

        // Only EndSession (0x42) sets endsSession.
        endsSession = command == CommandChar.EndSession;
        hasData = withData.Contains(command);
        // The session, page and data source bracket operators get Replace.
        if (removed.Contains(command))
            action = Codes.ActionKind.Replace;

        // Only four of the data-carrying operators get a dataKind. The rest of withData, such as
        // Comment or ReadImage, keep None while hasData is true.
        if (command == CommandChar.PassThrough)
            dataKind = OutputWriter.PassThrough;
        else if (command == CommandChar.ReadStream)
            dataKind = OutputWriter.Stream;
        else if (command == CommandChar.ReadFontHeader)
            dataKind = OutputWriter.FontHeader;
        else if (command == CommandChar.ReadChar)
            dataKind = OutputWriter.FontChar;

        return true;
    }

    /// <summary>Counts an operator at a level of analysis.</summary>
    public static void IncrementStats(byte tag, int level)
    {
        // The flags are thrown away. Every unknown tag is counted under "Operator *** unknown
        // operator ***", so all unknown tags share one row.
        string description = string.Empty;
        bool endsSession = false, hasData = false;
        OutputWriter dataKind = OutputWriter.None;
        Codes.ActionKind action = Codes.ActionKind.None;

        CheckTag(tag, ref endsSession, ref hasData, ref dataKind, ref action, ref description);
        AnalysisCounts.Count("Operator " + description, level);
    }
}
