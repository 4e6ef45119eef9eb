/*
 * Holds one set of parse display options together with a current parse window: language, byte
 * order, offset format in use, and start, end and current offsets. The default constructor fills
 * every option group from SettingsStore through InitDefaults. InitDefaults range-checks the enum
 * values, which are read as int indexes, substitutes fixed fallbacks, and then resets the window.
 * The copy constructor takes each group from a source instance through its Load methods, which
 * hand values out by ref. Callers change groups through the Store methods and persist them with
 * SaveState, which writes the option groups but none of the window fields.
 */
#region Public Classes

public sealed class ParseOptions
{
    #region Private Fields

    /// <summary>
    /// Read from settings as an index that must be 0 to 2; any other stored value becomes 1.
    /// </summary>
    private Codes.EncodingMap encodingMap;

    /// <summary>
    /// Read from settings as an index that must be 0 to 5; any other stored value becomes 2.
    /// </summary>
    private Codes.ByteKind byteKind;

    /// <summary>
    /// Substitute byte value handed to CodePageWriter. Settings values below 32, equal to 127 or
    /// above 255 become 191, so TextStreamDecoder's cast to byte never loses bits for a value
    /// loaded from settings.
    /// </summary>
    private int substituteCode;

    /// <summary>
    /// Persisted offset format. ResetPosition copies it into currentOffsetFormat, so the two differ
    /// only after StoreFormat or StoreOffsetFormat changes one of them.
    /// </summary>
    private Codes.CellStyle offsetFormat;

    /// <summary>
    /// Offset format of the current window; set by ResetPosition and StoreFormat and never written
    /// by SaveState.
    /// </summary>
    private Codes.CellStyle currentOffsetFormat;

    /// <summary>
    /// Read from settings as an index that must be 0 or 1; any other stored value becomes 0.
    /// </summary>
    private Codes.ParseKind countsOrder;

    private Codes.LanguageKind language;

    private Codes.ByteOrder byteOrder;

    /// <summary>
    /// Window start; ResetPosition sets it to 0.
    /// </summary>
    private int startOffset;

    /// <summary>
    /// Window end; ResetPosition sets -1. TextStreamDecoder treats -1 as no limit and otherwise
    /// stops once the file offset passes this value.
    /// </summary>
    private int endOffset;

    /// <summary>
    /// Written only by ResetPosition, from a long narrowed to int; after InitDefaults it holds -1.
    /// </summary>
    private int currentOffset;

    /// <summary>
    /// The font draw sizes are read, stored and saved with their flag groups, with no range check
    /// in this class.
    /// </summary>
    private int pclFontDrawHeight;

    private int pclFontDrawWidth;

    private int pclxlFontDrawHeight;

    private int pclxlFontDrawWidth;

    /// <summary>
    /// Loaded and saved together with offsetFormat and read back by IsEnabled.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// TextStreamDecoder.Parse loads this as its showBinary setting, which only affects how
    /// parameter data is printed.
    /// </summary>
    private bool hpglShowBinary;

    private bool pclFontHeader;

    private bool pclFontChar;

    private bool pclFontDraw;

    private bool pclMacroDisplay;

    private bool pclStyleData;

    private bool pclShowBinary;

    private bool pclTypedField;

    private bool pclColorTable;

    private bool pclCommandLine;

    private bool pclHeaderBytes;

    private bool pclBySubtype;

    private bool pclStatusRecord;

    private bool pclExtendedHeader;

    private bool pclTwoByteRecord;

    private bool pclSmallRecord;

    private bool pclTripleRecord;

    private bool pclCalibrationRecord;

    private bool pclVariableRecord;

    private bool pclEightByteRecord;

    private bool pclxlFontHeader;

    private bool pclxlFontChar;

    private bool pclxlFontDraw;

    private bool pclxlEmbeddedPcl;

    private bool pclxlPassThrough;

    private bool pclxlStream;

    private bool pclxlShowBinary;

    private bool pclxlOperatorPosition;

    private bool pclxlVerbose;

    private bool pmlVerbose;

    private bool pmlWithinPcl;

    private bool pmlWithinPjl;

    private bool showCounts;

    private bool countsByLevel;

    private string settingsPath = string.Empty;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Each new instance reads the settings store again rather than sharing values with other
    /// instances.
    /// </summary>
    public ParseOptions()
    {
        InitDefaults();
    }

    /// <summary>
    /// Builds a copy by calling the source's Load methods. The copy therefore reflects the source's
    /// current values, including Store changes not yet saved and the window fields that only
    /// ResetPosition and StoreFormat set.
    /// </summary>
    public ParseOptions(ParseOptions source)
    {
        source.LoadCharDisplay(ref encodingMap, ref byteKind, ref substituteCode);

        // LoadFormat is the only Load method that returns currentOffset, and no Store method sets
        // it, so this call is how the copy gets it.
        source.LoadFormat(
            ref language,
            ref byteOrder,
            ref currentOffsetFormat,
            ref startOffset,
            ref endOffset,
            ref currentOffset);

        // offsetFormat comes from this separate call; LoadFormat above supplies only
        // currentOffsetFormat.
        source.LoadOffsetFormat(ref offsetFormat, ref enabled);

        source.LoadHpglShowBinary(ref hpglShowBinary);

        // Arguments are matched by position to same-typed bool parameters, so a swapped pair here
        // still compiles; keep the order identical to LoadPclOptions.
        source.LoadPclOptions(
            ref pclFontHeader,
            ref pclFontChar,
            ref pclFontDraw,
            ref pclFontDrawHeight,
            ref pclFontDrawWidth,
            ref pclMacroDisplay,
            ref pclStyleData,
            ref pclShowBinary,
            ref pclTypedField,
            ref pclColorTable,
            ref pclCommandLine,
            ref pclHeaderBytes,
            ref pclBySubtype,
            ref pclStatusRecord,
            ref pclExtendedHeader,
            ref pclTwoByteRecord,
            ref pclSmallRecord,
            ref pclTripleRecord,
            ref pclCalibrationRecord,
            ref pclVariableRecord,
            ref pclEightByteRecord);

        // After the draw width, the order is stream, pass-through, embedded PCL, operator
        // position, show binary and verbose, which is not the field declaration order.
        // LoadPclxlOptions, StorePclxlOptions and the SettingsStore calls all use this order.
        source.LoadPclxlOptions(
            ref pclxlFontHeader,
            ref pclxlFontChar,
            ref pclxlFontDraw,
            ref pclxlFontDrawHeight,
            ref pclxlFontDrawWidth,
            ref pclxlStream,
            ref pclxlPassThrough,
            ref pclxlEmbeddedPcl,
            ref pclxlOperatorPosition,
            ref pclxlShowBinary,
            ref pclxlVerbose);

        source.LoadPmlOptions(ref pmlWithinPcl, ref pmlWithinPjl, ref pmlVerbose);

        source.LoadCountsOptions(ref countsOrder, ref showCounts, ref countsByLevel);
    }

    #endregion Public Constructors

    #region Public Methods

    public bool IsEnabled()
    {
        return enabled;
    }

    public bool IsPclShowBinary()
    {
        return pclShowBinary;
    }

    public bool IsPclxlShowBinary()
    {
        return pclxlShowBinary;
    }

    public bool IsPmlWithinPcl()
    {
        return pmlWithinPcl;
    }

    public bool IsPmlWithinPjl()
    {
        return pmlWithinPjl;
    }

    public bool IsPmlVerbose()
    {
        return pmlVerbose;
    }

    /// <summary>
    /// Overwrites the caller's three variables with this instance's values. TextStreamDecoder.Parse
    /// calls it on every block, so StoreCharDisplay changes take effect from the next block.
    /// </summary>
    public void LoadCharDisplay(ref Codes.EncodingMap encodingMap, ref Codes.ByteKind byteKind, ref int substituteCode)
    {
        encodingMap = this.encodingMap;
        byteKind = this.byteKind;
        substituteCode = this.substituteCode;
    }

    /// <summary>
    /// Returns the whole window. LoadFormatPoints below omits currentOffsetFormat and
    /// currentOffset, and LoadOffsets returns only the two bounds.
    /// </summary>
    public void LoadFormat(ref Codes.LanguageKind language, ref Codes.ByteOrder byteOrder, ref Codes.CellStyle currentOffsetFormat, ref int startOffset, ref int endOffset, ref int currentOffset)
    {
        language = this.language;
        byteOrder = this.byteOrder;
        currentOffsetFormat = this.currentOffsetFormat;
        startOffset = this.startOffset;
        endOffset = this.endOffset;
        currentOffset = this.currentOffset;
    }

    public void LoadFormatPoints(ref Codes.LanguageKind language, ref Codes.ByteOrder byteOrder, ref int startOffset, ref int endOffset)
    {
        language = this.language;
        byteOrder = this.byteOrder;
        startOffset = this.startOffset;
        endOffset = this.endOffset;
    }

    public void LoadOffsets(ref int startOffset, ref int endOffset)
    {
        startOffset = this.startOffset;
        endOffset = this.endOffset;
    }

    public void LoadOffsetFormat(ref Codes.CellStyle offsetFormat, ref bool enabled)
    {
        offsetFormat = this.offsetFormat;
        enabled = this.enabled;
    }

    public void LoadHpglShowBinary(ref bool hpglShowBinary)
    {
        hpglShowBinary = this.hpglShowBinary;
    }

    /// <summary>
    /// The parameter order matches StorePclOptions and the SettingsStore load and save calls. Keep
    /// it identical in all of them, because the compiler can't tell the bools apart.
    /// </summary>
    public void LoadPclOptions(
        ref bool pclFontHeader,
        ref bool pclFontChar,
        ref bool pclFontDraw,
        ref int pclFontDrawHeight,
        ref int pclFontDrawWidth,
        ref bool pclMacroDisplay,
        ref bool pclStyleData,
        ref bool pclShowBinary,
        ref bool pclTypedField,
        ref bool pclColorTable,
        ref bool pclCommandLine,
        ref bool pclHeaderBytes,
        ref bool pclBySubtype,
        ref bool pclStatusRecord,
        ref bool pclExtendedHeader,
        ref bool pclTwoByteRecord,
        ref bool pclSmallRecord,
        ref bool pclTripleRecord,
        ref bool pclCalibrationRecord,
        ref bool pclVariableRecord,
        ref bool pclEightByteRecord)
    {
        pclFontHeader = this.pclFontHeader;
        pclFontChar = this.pclFontChar;
        pclFontDraw = this.pclFontDraw;
        pclFontDrawHeight = this.pclFontDrawHeight;
        pclFontDrawWidth = this.pclFontDrawWidth;
        pclMacroDisplay = this.pclMacroDisplay;
        pclStyleData = this.pclStyleData;
        pclShowBinary = this.pclShowBinary;
        pclTypedField = this.pclTypedField;
        pclColorTable = this.pclColorTable;
        pclCommandLine = this.pclCommandLine;
        pclHeaderBytes = this.pclHeaderBytes;
        pclBySubtype = this.pclBySubtype;
        pclStatusRecord = this.pclStatusRecord;
        pclExtendedHeader = this.pclExtendedHeader;
        pclTwoByteRecord = this.pclTwoByteRecord;
        pclSmallRecord = this.pclSmallRecord;
        pclTripleRecord = this.pclTripleRecord;
        pclCalibrationRecord = this.pclCalibrationRecord;
        pclVariableRecord = this.pclVariableRecord;
        pclEightByteRecord = this.pclEightByteRecord;
    }

    /// <summary>
    /// Same as LoadPclOptions without the font draw flag and its height and width, which
    /// LoadPclFontDraw returns instead.
    /// </summary>
    public void LoadPclFlags(
        ref bool pclFontHeader,
        ref bool pclFontChar,
        ref bool pclMacroDisplay,
        ref bool pclStyleData,
        ref bool pclShowBinary,
        ref bool pclTypedField,
        ref bool pclColorTable,
        ref bool pclCommandLine,
        ref bool pclHeaderBytes,
        ref bool pclBySubtype,
        ref bool pclStatusRecord,
        ref bool pclExtendedHeader,
        ref bool pclTwoByteRecord,
        ref bool pclSmallRecord,
        ref bool pclTripleRecord,
        ref bool pclCalibrationRecord,
        ref bool pclVariableRecord,
        ref bool pclEightByteRecord)
    {
        pclFontHeader = this.pclFontHeader;
        pclFontChar = this.pclFontChar;
        pclMacroDisplay = this.pclMacroDisplay;
        pclStyleData = this.pclStyleData;
        pclShowBinary = this.pclShowBinary;
        pclTypedField = this.pclTypedField;
        pclColorTable = this.pclColorTable;
        pclCommandLine = this.pclCommandLine;
        pclHeaderBytes = this.pclHeaderBytes;
        pclBySubtype = this.pclBySubtype;
        pclStatusRecord = this.pclStatusRecord;
        pclExtendedHeader = this.pclExtendedHeader;
        pclTwoByteRecord = this.pclTwoByteRecord;
        pclSmallRecord = this.pclSmallRecord;
        pclTripleRecord = this.pclTripleRecord;
        pclCalibrationRecord = this.pclCalibrationRecord;
        pclVariableRecord = this.pclVariableRecord;
        pclEightByteRecord = this.pclEightByteRecord;
    }

    public void LoadPclFontDraw(ref bool pclFontDraw, ref int pclFontDrawHeight, ref int pclFontDrawWidth)
    {
        pclFontDraw = this.pclFontDraw;
        pclFontDrawHeight = this.pclFontDrawHeight;
        pclFontDrawWidth = this.pclFontDrawWidth;
    }

    public void LoadPclxlOptions(
        ref bool pclxlFontHeader,
        ref bool pclxlFontChar,
        ref bool pclxlFontDraw,
        ref int pclxlFontDrawHeight,
        ref int pclxlFontDrawWidth,
        ref bool pclxlStream,
        ref bool pclxlPassThrough,
        ref bool pclxlEmbeddedPcl,
        ref bool pclxlOperatorPosition,
        ref bool pclxlShowBinary,
        ref bool pclxlVerbose)
    {
        pclxlFontHeader = this.pclxlFontHeader;
        pclxlFontChar = this.pclxlFontChar;
        pclxlFontDraw = this.pclxlFontDraw;
        pclxlFontDrawHeight = this.pclxlFontDrawHeight;
        pclxlFontDrawWidth = this.pclxlFontDrawWidth;
        pclxlStream = this.pclxlStream;
        pclxlPassThrough = this.pclxlPassThrough;
        pclxlEmbeddedPcl = this.pclxlEmbeddedPcl;
        pclxlOperatorPosition = this.pclxlOperatorPosition;
        pclxlShowBinary = this.pclxlShowBinary;
        pclxlVerbose = this.pclxlVerbose;
    }

    /// <summary>
    /// Same as LoadPclxlOptions without the font draw flag and sizes, which LoadPclxlFontDraw
    /// returns instead.
    /// </summary>
    public void LoadPclxlFlags(
        ref bool pclxlFontHeader,
        ref bool pclxlFontChar,
        ref bool pclxlStream,
        ref bool pclxlPassThrough,
        ref bool pclxlEmbeddedPcl,
        ref bool pclxlOperatorPosition,
        ref bool pclxlShowBinary,
        ref bool pclxlVerbose)
    {
        pclxlFontHeader = this.pclxlFontHeader;
        pclxlFontChar = this.pclxlFontChar;
        pclxlStream = this.pclxlStream;
        pclxlPassThrough = this.pclxlPassThrough;
        pclxlEmbeddedPcl = this.pclxlEmbeddedPcl;
        pclxlOperatorPosition = this.pclxlOperatorPosition;
        pclxlShowBinary = this.pclxlShowBinary;
        pclxlVerbose = this.pclxlVerbose;
    }

    public void LoadPclxlFontDraw(ref bool pclxlFontDraw, ref int pclxlFontDrawHeight, ref int pclxlFontDrawWidth)
    {
        pclxlFontDraw = this.pclxlFontDraw;
        pclxlFontDrawHeight = this.pclxlFontDrawHeight;
        pclxlFontDrawWidth = this.pclxlFontDrawWidth;
    }

    public void LoadPmlOptions(ref bool pmlWithinPcl, ref bool pmlWithinPjl, ref bool pmlVerbose)
    {
        pmlWithinPcl = this.pmlWithinPcl;
        pmlWithinPjl = this.pmlWithinPjl;
        pmlVerbose = this.pmlVerbose;
    }

    public void LoadCountsOptions(ref Codes.ParseKind countsOrder, ref bool showCounts, ref bool countsByLevel)
    {
        countsOrder = this.countsOrder;
        showCounts = this.showCounts;
        countsByLevel = this.countsByLevel;
    }

    public Codes.CellStyle GetOffsetFormat()
    {
        return offsetFormat;
    }

    public Codes.ByteOrder GetByteOrder()
    {
        return byteOrder;
    }

    public Codes.ParseKind GetCountsOrder()
    {
        return countsOrder;
    }

    /// <summary>
    /// Calling this again rereads every group from the store, which drops Store changes that
    /// SaveState hasn't written, and then resets the window.
    /// </summary>
    public void InitDefaults()
    {
        // settingsPath is filled before any option group is read.
        SettingsStore.LoadPrintFile(ref settingsPath);

        LoadCharDisplaySettings();
        LoadOffsetFormatSettings();
        LoadHpglSettings();
        LoadPclSettings();
        LoadPclxlSettings();
        LoadPmlSettings();
        LoadCountsSettings();

        // Must run after LoadOffsetFormatSettings, because ResetPosition copies offsetFormat into
        // currentOffsetFormat; run earlier, the window would take the previous format.
        ResetCurrentPosition();
    }

    /// <summary>
    /// Enums are written as int indexes, the same form the Load...Settings methods range-check when
    /// reading them back.
    /// </summary>
    public void SaveState()
    {
        SettingsStore.SaveCharDisplay((int)encodingMap, (int)byteKind, substituteCode);

        SettingsStore.SaveOffsetFormat((int)offsetFormat, enabled);

        SettingsStore.SaveHpglOptions(hpglShowBinary);

        SettingsStore.SavePclOptions(pclFontHeader, pclFontChar, pclFontDraw, pclFontDrawHeight, pclFontDrawWidth, pclMacroDisplay, pclStyleData, pclShowBinary, pclTypedField, pclColorTable, pclCommandLine, pclHeaderBytes, pclBySubtype, pclStatusRecord, pclExtendedHeader, pclTwoByteRecord, pclSmallRecord, pclTripleRecord, pclCalibrationRecord, pclVariableRecord, pclEightByteRecord);

        SettingsStore.SavePclxlOptions(pclxlFontHeader, pclxlFontChar, pclxlFontDraw, pclxlFontDrawHeight, pclxlFontDrawWidth, pclxlStream, pclxlPassThrough, pclxlEmbeddedPcl, pclxlOperatorPosition, pclxlShowBinary, pclxlVerbose);

        SettingsStore.SavePmlOptions(pmlWithinPcl, pmlWithinPjl, pmlVerbose);

        SettingsStore.SaveCountsOptions((int)countsOrder, showCounts, countsByLevel);
    }

    /// <summary>
    /// Puts the window back to its starting state: language PCL, no byte order, the persisted
    /// offset format, start 0 and end -1 (no limit). The long position is cast to int;
    /// ResetCurrentPosition passes -1, which gives currentOffset -1.
    /// </summary>
    public void ResetPosition(long position)
    {
        language = Codes.LanguageKind.PCL;
        byteOrder = Codes.ByteOrder.None;
        currentOffsetFormat = offsetFormat;
        currentOffset = (int)position;
        startOffset = 0;
        endOffset = -1;
    }

    /// <summary>
    /// The Store methods overwrite fields without range checks; checks run only when InitDefaults
    /// reads values from the store.
    /// </summary>
    public void StoreCharDisplay(Codes.EncodingMap encodingMap, Codes.ByteKind byteKind, int substituteCode)
    {
        this.encodingMap = encodingMap;
        this.byteKind = byteKind;
        this.substituteCode = substituteCode;
    }

    /// <summary>
    /// Leaves currentOffset unchanged, since only ResetPosition writes it.
    /// </summary>
    public void StoreFormat(Codes.LanguageKind language, Codes.ByteOrder byteOrder, Codes.CellStyle currentOffsetFormat, int startOffset, int endOffset)
    {
        this.language = language;
        this.byteOrder = byteOrder;
        this.currentOffsetFormat = currentOffsetFormat;
        this.startOffset = startOffset;
        this.endOffset = endOffset;
    }

    public void StoreOffsetFormat(Codes.CellStyle offsetFormat, bool enabled)
    {
        this.offsetFormat = offsetFormat;
        this.enabled = enabled;
    }

    public void StoreHpglShowBinary(bool hpglShowBinary)
    {
        this.hpglShowBinary = hpglShowBinary;
    }

    /// <summary>
    /// The parameter order must match LoadPclOptions and the SettingsStore calls, because every
    /// flag has the same type.
    /// </summary>
    public void StorePclOptions(
        bool pclFontHeader,
        bool pclFontChar,
        bool pclFontDraw,
        int pclFontDrawHeight,
        int pclFontDrawWidth,
        bool pclMacroDisplay,
        bool pclStyleData,
        bool pclShowBinary,
        bool pclTypedField,
        bool pclColorTable,
        bool pclCommandLine,
        bool pclHeaderBytes,
        bool pclBySubtype,
        bool pclStatusRecord,
        bool pclExtendedHeader,
        bool pclTwoByteRecord,
        bool pclSmallRecord,
        bool pclTripleRecord,
        bool pclCalibrationRecord,
        bool pclVariableRecord,
        bool pclEightByteRecord)
    {
        this.pclFontHeader = pclFontHeader;
        this.pclFontChar = pclFontChar;
        this.pclFontDraw = pclFontDraw;
        this.pclFontDrawHeight = pclFontDrawHeight;
        this.pclFontDrawWidth = pclFontDrawWidth;
        this.pclMacroDisplay = pclMacroDisplay;
        this.pclStyleData = pclStyleData;
        this.pclShowBinary = pclShowBinary;
        this.pclTypedField = pclTypedField;
        this.pclColorTable = pclColorTable;
        this.pclCommandLine = pclCommandLine;
        this.pclHeaderBytes = pclHeaderBytes;
        this.pclBySubtype = pclBySubtype;
        this.pclStatusRecord = pclStatusRecord;
        this.pclExtendedHeader = pclExtendedHeader;
        this.pclTwoByteRecord = pclTwoByteRecord;
        this.pclSmallRecord = pclSmallRecord;
        this.pclTripleRecord = pclTripleRecord;
        this.pclCalibrationRecord = pclCalibrationRecord;
        this.pclVariableRecord = pclVariableRecord;
        this.pclEightByteRecord = pclEightByteRecord;
    }

    /// <summary>
    /// The parameter order must match LoadPclxlOptions, the copy constructor and the SettingsStore
    /// calls, not the field declaration order.
    /// </summary>
    public void StorePclxlOptions(
        bool pclxlFontHeader,
        bool pclxlFontChar,
        bool pclxlFontDraw,
        int pclxlFontDrawHeight,
        int pclxlFontDrawWidth,
        bool pclxlStream,
        bool pclxlPassThrough,
        bool pclxlEmbeddedPcl,
        bool pclxlOperatorPosition,
        bool pclxlShowBinary,
        bool pclxlVerbose)
    {
        this.pclxlFontHeader = pclxlFontHeader;
        this.pclxlFontChar = pclxlFontChar;
        this.pclxlFontDraw = pclxlFontDraw;
        this.pclxlFontDrawHeight = pclxlFontDrawHeight;
        this.pclxlFontDrawWidth = pclxlFontDrawWidth;
        this.pclxlStream = pclxlStream;
        this.pclxlPassThrough = pclxlPassThrough;
        this.pclxlEmbeddedPcl = pclxlEmbeddedPcl;
        this.pclxlOperatorPosition = pclxlOperatorPosition;
        this.pclxlShowBinary = pclxlShowBinary;
        this.pclxlVerbose = pclxlVerbose;
    }

    public void StorePmlOptions(bool pmlWithinPcl, bool pmlWithinPjl, bool pmlVerbose)
    {
        this.pmlWithinPcl = pmlWithinPcl;
        this.pmlWithinPjl = pmlWithinPjl;
        this.pmlVerbose = pmlVerbose;
    }

    public void StoreCountsOptions(Codes.ParseKind countsOrder, bool showCounts, bool countsByLevel)
    {
        this.countsOrder = countsOrder;
        this.showCounts = showCounts;
        this.countsByLevel = countsByLevel;
    }

    /// <summary>
    /// Returns -1 after ResetPosition, which TextStreamDecoder reads as no end limit.
    /// </summary>
    public int GetEndOffset()
    {
        return endOffset;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Example: stored values 3, 7 and 127 become map index 1, kind index 2 and substitute 191,
    /// while 0, 5 and 32 are kept as read.
    /// </summary>
    private void LoadCharDisplaySettings()
    {
        int mapIndex = 0;
        int kindIndex = 0;
        int substitute = 0;

        SettingsStore.LoadCharDisplay(ref mapIndex, ref kindIndex, ref substitute);

        // maxIndex is exclusive, so the valid map indexes are 0, 1 and 2.
        int maxIndex = 3;
        if (mapIndex < 0 || mapIndex >= maxIndex)
        {
            mapIndex = 1;
        }

        encodingMap = (Codes.EncodingMap)mapIndex;

        maxIndex = 6;
        if (kindIndex < 0 || kindIndex >= maxIndex)
        {
            kindIndex = 2;
        }

        byteKind = (Codes.ByteKind)kindIndex;

        // Accepts 32 to 126 and 128 to 255.
        if (substitute < 32 || substitute == 127 || substitute > 255)
        {
            substitute = 191;
        }

        substituteCode = substitute;
    }

    /// <summary>
    /// Passes -1 as the position, so currentOffset starts at -1.
    /// </summary>
    private void ResetCurrentPosition()
    {
        ResetPosition(-1L);
    }

    private void LoadOffsetFormatSettings()
    {
        int styleIndex = 0;

        // enabled is taken as read; only the style index is checked.
        SettingsStore.LoadOffsetFormat(ref styleIndex, ref enabled);

        int maxIndex = 2;
        // Valid style indexes are 0 and 1; anything else, such as 2 or -1, becomes 1.
        if (styleIndex < 0 || styleIndex >= maxIndex)
        {
            styleIndex = 1;
        }

        offsetFormat = (Codes.CellStyle)styleIndex;
    }

    private void LoadHpglSettings()
    {
        SettingsStore.LoadHpglOptions(ref hpglShowBinary);
    }

    /// <summary>
    /// Flags and draw sizes are taken as read, with no range check.
    /// </summary>
    private void LoadPclSettings()
    {
        SettingsStore.LoadPclOptions(ref pclFontHeader, ref pclFontChar, ref pclFontDraw, ref pclFontDrawHeight, ref pclFontDrawWidth, ref pclMacroDisplay, ref pclStyleData, ref pclShowBinary, ref pclTypedField, ref pclColorTable, ref pclCommandLine, ref pclHeaderBytes, ref pclBySubtype, ref pclStatusRecord, ref pclExtendedHeader, ref pclTwoByteRecord, ref pclSmallRecord, ref pclTripleRecord, ref pclCalibrationRecord, ref pclVariableRecord, ref pclEightByteRecord);
    }

    private void LoadPclxlSettings()
    {
        SettingsStore.LoadPclxlOptions(ref pclxlFontHeader, ref pclxlFontChar, ref pclxlFontDraw, ref pclxlFontDrawHeight, ref pclxlFontDrawWidth, ref pclxlStream, ref pclxlPassThrough, ref pclxlEmbeddedPcl, ref pclxlOperatorPosition, ref pclxlShowBinary, ref pclxlVerbose);
    }

    private void LoadPmlSettings()
    {
        SettingsStore.LoadPmlOptions(ref pmlWithinPcl, ref pmlWithinPjl, ref pmlVerbose);
    }

    private void LoadCountsSettings()
    {
        int kindIndex = 0;

        SettingsStore.LoadCountsOptions(ref kindIndex, ref showCounts, ref countsByLevel);

        int maxIndex = 2;
        // Valid indexes are 0 and 1; for example, a stored 5 becomes 0.
        if (kindIndex < 0 || kindIndex >= maxIndex)
        {
            kindIndex = 0;
        }

        countsOrder = (Codes.ParseKind)kindIndex;
    }

    #endregion Private Methods
}
#endregion Public Classes
