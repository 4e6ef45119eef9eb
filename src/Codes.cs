/// <summary>The states, kinds and modes that the analysis and its parsers
/// share.</summary>
public static class Codes
{
    /// <summary>The bytes of the hexadecimal digits.</summary>
    public static readonly byte[] HexDigits =
    {
        0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37,
        0x38, 0x39, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46
    };

    /// <summary>The continuation token that a parser leaves when its data
    /// goes on into the next block.</summary>
    public enum StreamCommand
    {
        None,
        eqOK = None,
        Abort,
        Reset = Abort,
        HTML = Abort,
        Escape = Abort,
        Binary,
        BinaryData,
        BinaryDataInSequence,
        BySubtype,
        CalibrationRecord,
        ColorTable,
        CommandLine,
        EightByteRecord,
        Embedded,
        EmbeddedPml,
        Exit,
        ExtendedHeader,
        FontChar,
        eqNeedMoreDataChar = FontChar,
        eqContinuation = FontChar,
        FontData,
        CharDownload = FontData,
        FontHeader,
        PclFontHeader = FontHeader,
        PclxlFontHeader = FontHeader,
        eqNeedMoreDataFB = FontHeader,
        FourByteRecord,
        HeaderBytes,
        HpglCommand,
        HpglLabel,
        HpglParameters,
        HpglQuoted,
        Incomplete,
        Interrupt,
        Parameterised,
        Partial,
        PartialSequence,
        Metaware,
        PclComplex = Metaware,
        PclComplexUnchecked,
        Pjl,
        PrintableData,
        RasterRows,
        RepeatBlock,
        SmallRecord,
        StatusRecord,
        TripleRecord,
        Triplets,
        TwoByteRecord,
        TypedField,
        UnknownData,
        VariableRecord
    }

    /// <summary>What an overlay does with a sequence or operator.</summary>
    public enum ActionKind
    {
        None,
        Null = None,
        Advance,
        C,
        CodeMatch,
        Dye,
        ESC,
        Esc2f,
        Esc3f,
        EscT,
        GT1,
        GT2,
        GT3,
        GT4,
        GT5,
        GT6,
        GT7,
        GT8,
        GT9,
        Handled,
        Transient = Handled,
        HideProtection,
        Mark,
        PjlSequence,
        Replace,
        S,
        Vertical
    }

    /// <summary>How a byte that is not printable is shown.</summary>
    public enum ByteKind
    {
        Mnemonic,
        MnemonicWithSpace,
        Hex,
        Substitute,
        Blank,
        Replace
    }

    /// <summary>The binding of a PCL XL stream.</summary>
    public enum ByteOrder
    {
        None,
        Ascii,
        BigEndian,
        LittleEndian,
        Unknown
    }

    /// <summary>The format of the offset column.</summary>
    public enum CellStyle
    {
        Decimal,
        Hexadecimal
    }

    /// <summary>What the data seen so far is made of.</summary>
    public enum CharsetKind
    {
        None,
        Null = None,
        Single,
        Mixed,
        PCL,
        PCLXL,
        GT1,
        GT2,
        GT3,
        GT4
    }

    /// <summary>Which byte values are characters.</summary>
    public enum EncodingMap
    {
        SevenBit,
        EightBit,
        AllPrintable
    }

    /// <summary>The printer languages.</summary>
    public enum LanguageKind
    {
        Unknown,
        PCL,
        HPGL2,
        PJL,
        PCLXL,
        PCL3GUI,
        PostScript,
        XL2HB
    }

    /// <summary>What follows a PCL sequence.</summary>
    public enum LineMode
    {
        None,
        NotMatcher,
        BitFields,
        BySubtype,
        CalibrationRecord,
        ColorTable,
        CommandLine,
        EightByteRecord,
        ExtendedHeader,
        FontData,
        FontHeader,
        HeaderBytes,
        MacroPop,
        MacroPush,
        SmallRecord,
        StatusRecord,
        SwitchToHpgl2,
        SwitchToPjl,
        TextParsing,
        TripleRecord,
        TwoByteRecord,
        TypedField,
        UnknownBinary,
        VariableRecord
    }

    /// <summary>What an overlay did with a report row.</summary>
    public enum MessageKind
    {
        None,
        Insert,
        Remove,
        Modify,
        Terminate,
        Illegal
    }

    /// <summary>How the counts table is sorted.</summary>
    public enum ParseKind
    {
        ByName,
        ByCount
    }

    /// <summary>The parts of a PML record.</summary>
    public enum RecordKind
    {
        LengthPrefix,
        ShortTag,
        TypeLength,
        Value,
        LongTag,
        TagExtension
    }

    /// <summary>The offsets that mark rows of an overlay's header and
    /// trailer.</summary>
    public enum TagKind
    {
        HideMiddle = -1,
        HideOpening = -2,
        HideClosing = -3
    }

    /// <summary>The font item that a PCL XL attribute describes.</summary>
    public enum FontDescriptor
    {
        None
    }
}
