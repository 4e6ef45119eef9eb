/*
 * Describes PCL XL attribute ids: whether an id is known, its name, and how its value is to be
 * shown, taken from a table of flags keyed by attribute. CheckTag decodes a one-byte id and
 * spreads the flags of its entry over separate ref booleans. Known ids missing from the table are
 * shown as plain numbers. IncrementStats calls CheckTag only to get the name and counts under it,
 * so every unknown id adds to the same count.
 */
using System.Collections.Generic;

/// <summary>The PCL XL attributes: their ids, names, how their values are
/// shown, and the counts of those met.</summary>
internal static class FontEncoder
{
    /// <summary>The attributes, by their ids.</summary>
    public enum OperandCode : byte
    {
        /// <summary>
        /// The values skip numbers such as 1, 10, 16 and 22 to 28. Those ids have no member, and
        /// CheckTag reports them unknown.
        /// </summary>
        PaletteDepth = 2,
        ColorSpace = 3,
        NullBrush = 4,
        NullPen = 5,
        PaletteData = 6,
        PaletteIndex = 7,
        PatternSelectID = 8,
        GrayLevel = 9,
        RGBColor = 11,
        PatternOrigin = 12,
        NewDestinationSize = 13,
        PrimaryArray = 14,
        PrimaryDepth = 15,
        ColorimetricColorSpace = 17,
        XYChromaticities = 18,
        WhiteReferencePoint = 19,
        CRGBMinMax = 20,
        GammaGain = 21,
        AllObjectTypes = 29,
        TextObjects = 30,
        VectorObjects = 31,
        RasterObjects = 32,
        DeviceMatrix = 33,
        DitherMatrixDataType = 34,
        DitherOrigin = 35,
        MediaDestination = 36,
        MediaSize = 37,
        MediaSource = 38,
        MediaType = 39,
        Orientation = 40,
        PageAngle = 41,
        PageOrigin = 42,
        PageScale = 43,
        ROP3 = 44,
        TxMode = 45,
        CustomMediaSize = 47,
        CustomMediaSizeUnits = 48,
        PageCopies = 49,
        DitherMatrixSize = 50,
        DitherMatrixDepth = 51,
        SimplexPageMode = 52,
        DuplexPageMode = 53,
        DuplexPageSide = 54,
        ArcDirection = 65,
        BoundingBox = 66,
        DashOffset = 67,
        EllipseDimension = 68,
        EndPoint = 69,
        FillMode = 70,
        LineCapStyle = 71,
        LineJoinStyle = 72,
        MiterLength = 73,
        LineDashStyle = 74,
        PenWidth = 75,
        Point = 76,
        NumberOfPoints = 77,
        SolidLine = 78,
        StartPoint = 79,
        PointType = 80,
        ControlPoint1 = 81,
        ControlPoint2 = 82,
        ClipRegion = 83,
        ClipMode = 84,
        ColorDepth = 98,
        BlockHeight = 99,
        ColorMapping = 100,
        CompressMode = 101,
        DestinationBox = 102,
        DestinationSize = 103,
        PatternPersistence = 104,
        PatternDefineID = 105,
        SourceHeight = 107,
        SourceWidth = 108,
        StartLine = 109,
        PadBytesMultiple = 110,
        BlockByteLength = 111,
        NumberOfScanLines = 115,
        ColorTreatment = 120,
        CommentData = 129,
        DataOrg = 130,
        Measure = 134,
        SourceType = 136,
        UnitsPerMeasure = 137,
        QueryKey = 138,
        StreamName = 139,
        StreamDataLength = 140,
        PCLSelectFont = 141,
        ErrorReport = 143,
        VUExtension = 145,
        VUDataLength = 146,
        CharAngle = 161,
        CharCode = 162,
        CharDataSize = 163,
        CharScale = 164,
        CharShear = 165,
        CharSize = 166,
        FontHeaderLength = 167,
        FontName = 168,
        FontFormat = 169,
        SymbolSet = 170,
        TextData = 171,
        CharSubModeArray = 172,
        WritingMode = 173,
        XSpacingData = 175,
        YSpacingData = 176,
        CharBoldValue = 177
    }

    /// <summary>
    /// The flags combine, e.g. StreamName is ByteText | WordText = 6. Number is 0, so it means no
    /// flag is set and cannot be tested as a bit of its own.
    /// </summary>
    [System.Flags]
    private enum Shown
    {
        Number = 0,
        ValueList = 1,
        ByteText = 2,
        WordText = 4,
        EmbedLength = 8,
        EmbedData = 16
    }

    /// <summary>
    /// Attributes absent from this table, such as Point or PenWidth, fall back to Number.
    /// MediaDestination, MediaSize and MediaSource are shown both from the value list and as byte
    /// text.
    /// </summary>
    private static readonly Dictionary<OperandCode, Shown> shown = new Dictionary<OperandCode, Shown>
    {
        { OperandCode.PaletteDepth, Shown.ValueList },
        { OperandCode.ColorSpace, Shown.ValueList },
        { OperandCode.NullBrush, Shown.ValueList },
        { OperandCode.NullPen, Shown.ValueList },
        { OperandCode.PrimaryDepth, Shown.ValueList },
        { OperandCode.AllObjectTypes, Shown.ValueList },
        { OperandCode.TextObjects, Shown.ValueList },
        { OperandCode.VectorObjects, Shown.ValueList },
        { OperandCode.RasterObjects, Shown.ValueList },
        { OperandCode.DeviceMatrix, Shown.ValueList },
        { OperandCode.DitherMatrixDataType, Shown.ValueList },
        { OperandCode.MediaDestination, Shown.ValueList | Shown.ByteText },
        { OperandCode.MediaSize, Shown.ValueList | Shown.ByteText },
        { OperandCode.MediaSource, Shown.ValueList | Shown.ByteText },
        { OperandCode.MediaType, Shown.ByteText },
        { OperandCode.Orientation, Shown.ValueList },
        { OperandCode.TxMode, Shown.ValueList },
        { OperandCode.CustomMediaSizeUnits, Shown.ValueList },
        { OperandCode.DitherMatrixDepth, Shown.ValueList },
        { OperandCode.SimplexPageMode, Shown.ValueList },
        { OperandCode.DuplexPageMode, Shown.ValueList },
        { OperandCode.DuplexPageSide, Shown.ValueList },
        { OperandCode.ArcDirection, Shown.ValueList },
        { OperandCode.FillMode, Shown.ValueList },
        { OperandCode.LineCapStyle, Shown.ValueList },
        { OperandCode.LineJoinStyle, Shown.ValueList },
        { OperandCode.SolidLine, Shown.ValueList },
        { OperandCode.ClipRegion, Shown.ValueList },
        { OperandCode.ClipMode, Shown.ValueList },
        { OperandCode.ColorDepth, Shown.ValueList },
        { OperandCode.ColorMapping, Shown.ValueList },
        { OperandCode.CompressMode, Shown.ValueList },
        { OperandCode.PatternPersistence, Shown.ValueList },
        { OperandCode.ColorTreatment, Shown.ValueList },
        { OperandCode.CommentData, Shown.ByteText },
        { OperandCode.DataOrg, Shown.ValueList },
        { OperandCode.Measure, Shown.ValueList },
        { OperandCode.SourceType, Shown.ValueList },
        { OperandCode.QueryKey, Shown.ByteText },
        { OperandCode.StreamName, Shown.ByteText | Shown.WordText },
        { OperandCode.PCLSelectFont, Shown.EmbedData },
        { OperandCode.ErrorReport, Shown.ValueList },
        { OperandCode.VUDataLength, Shown.EmbedLength },
        { OperandCode.FontName, Shown.ByteText | Shown.WordText },
        { OperandCode.FontFormat, Shown.ValueList },
        { OperandCode.TextData, Shown.ByteText | Shown.WordText },
        { OperandCode.WritingMode, Shown.ValueList }
    };

    /// <summary>Looks up an attribute id: whether it is known, whether its
    /// values are enumerated, shown as text (of bytes or 16-bit codes), give
    /// the length of data that follows the operator, or hold PCL to be
    /// analysed; and its name.</summary>
    public static void CheckTag(int idLength, byte id1, byte id2, ref bool known,
        ref bool valueList, ref bool operatorSpecific, ref bool byteText, ref bool wordText,
        ref bool embedLength, ref bool embedData, ref Codes.FontDescriptor font,
        ref Codes.ActionKind action, ref string description)
    {
        // The enum is byte-based, so the first id byte casts straight to an attribute.
        OperandCode code = (OperandCode)id1;
        Shown how = Shown.Number;

        // operatorSpecific, font and action always come back cleared; the other outputs are all
        // derived below.
        operatorSpecific = false;
        font = Codes.FontDescriptor.None;
        action = Codes.ActionKind.None;

        // A known id must be one byte long and name an enum member. For example, id1 = 37 with
        // idLength 1 is MediaSize, while idLength 2 makes any id unknown.
        known = idLength == 1 && System.Enum.IsDefined(typeof(OperandCode), code);
        if (known)
        {
            // A known id that is missing from the table leaves how at 0 (Number), because
            // TryGetValue writes the default.
            shown.TryGetValue(code, out how);
            // The name is the member's name, e.g. "CharAngle" for 161.
            description = code.ToString();
        }
        else
        {
            // how stays Number here, so every flag below comes out false for an unknown id.
            description = "*** unknown attribute ***";
        }

        // Each boolean tests one bit. For TextData (ByteText | WordText), byteText and wordText
        // are true and the rest are false.
        valueList = (how & Shown.ValueList) != 0;
        byteText = (how & Shown.ByteText) != 0;
        wordText = (how & Shown.WordText) != 0;
        embedLength = (how & Shown.EmbedLength) != 0;
        embedData = (how & Shown.EmbedData) != 0;
    }

    /// <summary>Counts an attribute at a level of analysis.</summary>
    public static void IncrementStats(int idLength, byte id1, byte id2, int level)
    {
        // These locals only receive CheckTag's results; only description is used afterwards.
        bool known = false, valueList = false, operatorSpecific = false, byteText = false;
        bool wordText = false, embedLength = false, embedData = false;
        Codes.FontDescriptor font = Codes.FontDescriptor.None;
        Codes.ActionKind action = Codes.ActionKind.None;
        string description = string.Empty;

        CheckTag(idLength, id1, id2, ref known, ref valueList, ref operatorSpecific, ref byteText,
            ref wordText, ref embedLength, ref embedData, ref font, ref action, ref description);
        // Counts under "Attribute " plus the name, so all unknown ids share the row "Attribute ***
        // unknown attribute ***".
        AnalysisCounts.Count("Attribute " + description, level);
    }
}
