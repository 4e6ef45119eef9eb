#region Public Classes

public sealed class ParseOptions
{
    #region Private Fields

    private Codes.EncodingMap encodingMap;

    private Codes.ByteKind byteKind;

    private int substituteCode;

    private Codes.CellStyle cellStyle;

    private Codes.CellStyle currentCellStyle;

    private Codes.ParseKind parseKind;

    private Codes.LanguageKind language;

    private Codes.ByteOrder byteOrder;

    private int startOffset;

    private int endOffset;

    private int currentOffset;

    private int spacingBefore;

    private int spacingAfter;

    private int rightToLeftStart;

    private int rightToLeftEnd;

    private bool enabled;

    private bool unicode;

    private bool styleFlag1;

    private bool styleFlag2;

    private bool spacingEnabled;

    private bool styleFlag3;

    private bool styleFlag4;

    private bool bordered;

    private bool styleFlag5;

    private bool styleFlag6;

    private bool styleFlag7;

    private bool styleFlag8;

    private bool styleFlag9;

    private bool styleFlag10;

    private bool styleFlag11;

    private bool styleFlag12;

    private bool styleFlag13;

    private bool styleFlag14;

    private bool styleFlag15;

    private bool styleFlag16;

    private bool styleFlag17;

    private bool layoutFlag1;

    private bool layoutFlag2;

    private bool rightToLeft;

    private bool layoutFlag5;

    private bool layoutFlag4;

    private bool layoutFlag3;

    private bool stacked;

    private bool layoutFlag6;

    private bool layoutFlag7;

    private bool marked;

    private bool listed;

    private bool indexed;

    private bool scriptFlag1;

    private bool scriptFlag2;

    private string settingsPath = string.Empty;

    #endregion Private Fields

    #region Public Constructors

    public ParseOptions()
    {
        InitDefaults();
    }

    public ParseOptions(ParseOptions source)
    {
        source.LoadModes(ref encodingMap, ref byteKind, ref substituteCode);

        source.LoadFormat(
            ref language,
            ref byteOrder,
            ref currentCellStyle,
            ref startOffset,
            ref endOffset,
            ref currentOffset);

        source.LoadFontType(ref cellStyle, ref enabled);

        source.LoadUnicode(ref unicode);

        source.LoadStyleFlags(
            ref styleFlag1,
            ref styleFlag2,
            ref spacingEnabled,
            ref spacingBefore,
            ref spacingAfter,
            ref styleFlag3,
            ref styleFlag4,
            ref bordered,
            ref styleFlag5,
            ref styleFlag6,
            ref styleFlag7,
            ref styleFlag8,
            ref styleFlag9,
            ref styleFlag10,
            ref styleFlag11,
            ref styleFlag12,
            ref styleFlag13,
            ref styleFlag14,
            ref styleFlag15,
            ref styleFlag16,
            ref styleFlag17);

        source.LoadSpacingFlags(
            ref layoutFlag1,
            ref layoutFlag2,
            ref rightToLeft,
            ref rightToLeftStart,
            ref rightToLeftEnd,
            ref layoutFlag3,
            ref layoutFlag4,
            ref layoutFlag5,
            ref layoutFlag6,
            ref stacked,
            ref layoutFlag7);

        source.LoadTailFlags(ref listed, ref indexed, ref marked);

        source.LoadScriptMode(ref parseKind, ref scriptFlag1, ref scriptFlag2);
    }

    #endregion Public Constructors

    #region Public Methods

    public bool IsEnabled()
    {
        return enabled;
    }

    public bool IsBordered()
    {
        return bordered;
    }

    public bool IsStacked()
    {
        return stacked;
    }

    public bool IsListed()
    {
        return listed;
    }

    public bool IsIndexed()
    {
        return indexed;
    }

    public bool IsMarked()
    {
        return marked;
    }

    public void LoadModes(ref Codes.EncodingMap encodingMap, ref Codes.ByteKind byteKind, ref int substituteCode)
    {
        encodingMap = this.encodingMap;
        byteKind = this.byteKind;
        substituteCode = this.substituteCode;
    }

    public void LoadFormat(ref Codes.LanguageKind language, ref Codes.ByteOrder byteOrder, ref Codes.CellStyle currentCellStyle, ref int startOffset, ref int endOffset, ref int currentOffset)
    {
        language = this.language;
        byteOrder = this.byteOrder;
        currentCellStyle = this.currentCellStyle;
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

    public void LoadFontType(ref Codes.CellStyle cellStyle, ref bool enabled)
    {
        cellStyle = this.cellStyle;
        enabled = this.enabled;
    }

    public void LoadUnicode(ref bool unicode)
    {
        unicode = this.unicode;
    }

    public void LoadStyleFlags(
        ref bool styleFlag1,
        ref bool styleFlag2,
        ref bool spacingEnabled,
        ref int spacingBefore,
        ref int spacingAfter,
        ref bool styleFlag3,
        ref bool styleFlag4,
        ref bool bordered,
        ref bool styleFlag5,
        ref bool styleFlag6,
        ref bool styleFlag7,
        ref bool styleFlag8,
        ref bool styleFlag9,
        ref bool styleFlag10,
        ref bool styleFlag11,
        ref bool styleFlag12,
        ref bool styleFlag13,
        ref bool styleFlag14,
        ref bool styleFlag15,
        ref bool styleFlag16,
        ref bool styleFlag17)
    {
        styleFlag1 = this.styleFlag1;
        styleFlag2 = this.styleFlag2;
        spacingEnabled = this.spacingEnabled;
        spacingBefore = this.spacingBefore;
        spacingAfter = this.spacingAfter;
        styleFlag3 = this.styleFlag3;
        styleFlag4 = this.styleFlag4;
        bordered = this.bordered;
        styleFlag5 = this.styleFlag5;
        styleFlag6 = this.styleFlag6;
        styleFlag7 = this.styleFlag7;
        styleFlag8 = this.styleFlag8;
        styleFlag9 = this.styleFlag9;
        styleFlag10 = this.styleFlag10;
        styleFlag11 = this.styleFlag11;
        styleFlag12 = this.styleFlag12;
        styleFlag13 = this.styleFlag13;
        styleFlag14 = this.styleFlag14;
        styleFlag15 = this.styleFlag15;
        styleFlag16 = this.styleFlag16;
        styleFlag17 = this.styleFlag17;
    }

    public void LoadStyleFlagsShort(
        ref bool styleFlag1,
        ref bool styleFlag2,
        ref bool styleFlag3,
        ref bool styleFlag4,
        ref bool bordered,
        ref bool styleFlag5,
        ref bool styleFlag6,
        ref bool styleFlag7,
        ref bool styleFlag8,
        ref bool styleFlag9,
        ref bool styleFlag10,
        ref bool styleFlag11,
        ref bool styleFlag12,
        ref bool styleFlag13,
        ref bool styleFlag14,
        ref bool styleFlag15,
        ref bool styleFlag16,
        ref bool styleFlag17)
    {
        styleFlag1 = this.styleFlag1;
        styleFlag2 = this.styleFlag2;
        styleFlag3 = this.styleFlag3;
        styleFlag4 = this.styleFlag4;
        bordered = this.bordered;
        styleFlag5 = this.styleFlag5;
        styleFlag6 = this.styleFlag6;
        styleFlag7 = this.styleFlag7;
        styleFlag8 = this.styleFlag8;
        styleFlag9 = this.styleFlag9;
        styleFlag10 = this.styleFlag10;
        styleFlag11 = this.styleFlag11;
        styleFlag12 = this.styleFlag12;
        styleFlag13 = this.styleFlag13;
        styleFlag14 = this.styleFlag14;
        styleFlag15 = this.styleFlag15;
        styleFlag16 = this.styleFlag16;
        styleFlag17 = this.styleFlag17;
    }

    public void LoadSpacing(ref bool spacingEnabled, ref int spacingBefore, ref int spacingAfter)
    {
        spacingEnabled = this.spacingEnabled;
        spacingBefore = this.spacingBefore;
        spacingAfter = this.spacingAfter;
    }

    public void LoadSpacingFlags(
        ref bool layoutFlag1,
        ref bool layoutFlag2,
        ref bool rightToLeft,
        ref int rightToLeftStart,
        ref int rightToLeftEnd,
        ref bool layoutFlag3,
        ref bool layoutFlag4,
        ref bool layoutFlag5,
        ref bool layoutFlag6,
        ref bool stacked,
        ref bool layoutFlag7)
    {
        layoutFlag1 = this.layoutFlag1;
        layoutFlag2 = this.layoutFlag2;
        rightToLeft = this.rightToLeft;
        rightToLeftStart = this.rightToLeftStart;
        rightToLeftEnd = this.rightToLeftEnd;
        layoutFlag3 = this.layoutFlag3;
        layoutFlag4 = this.layoutFlag4;
        layoutFlag5 = this.layoutFlag5;
        layoutFlag6 = this.layoutFlag6;
        stacked = this.stacked;
        layoutFlag7 = this.layoutFlag7;
    }

    public void LoadSkipFlags(
        ref bool layoutFlag1,
        ref bool layoutFlag2,
        ref bool layoutFlag3,
        ref bool layoutFlag4,
        ref bool layoutFlag5,
        ref bool layoutFlag6,
        ref bool stacked,
        ref bool layoutFlag7)
    {
        layoutFlag1 = this.layoutFlag1;
        layoutFlag2 = this.layoutFlag2;
        layoutFlag3 = this.layoutFlag3;
        layoutFlag4 = this.layoutFlag4;
        layoutFlag5 = this.layoutFlag5;
        layoutFlag6 = this.layoutFlag6;
        stacked = this.stacked;
        layoutFlag7 = this.layoutFlag7;
    }

    public void LoadRightToLeft(ref bool rightToLeft, ref int rightToLeftStart, ref int rightToLeftEnd)
    {
        rightToLeft = this.rightToLeft;
        rightToLeftStart = this.rightToLeftStart;
        rightToLeftEnd = this.rightToLeftEnd;
    }

    public void LoadTailFlags(ref bool listed, ref bool indexed, ref bool marked)
    {
        listed = this.listed;
        indexed = this.indexed;
        marked = this.marked;
    }

    public void LoadScriptMode(ref Codes.ParseKind parseKind, ref bool scriptFlag1, ref bool scriptFlag2)
    {
        parseKind = this.parseKind;
        scriptFlag1 = this.scriptFlag1;
        scriptFlag2 = this.scriptFlag2;
    }

    public Codes.CellStyle GetMode()
    {
        return cellStyle;
    }

    public Codes.ByteOrder GetVariant()
    {
        return byteOrder;
    }

    public Codes.ParseKind GetKind()
    {
        return parseKind;
    }

    public void InitDefaults()
    {
        SettingsStore.LoadPath(ref settingsPath);

        LoadModeSettings();
        LoadFontSettings();
        LoadUnicodeSetting();
        LoadStyleSettings();
        LoadSpacingSettings();
        LoadTailSettings();
        LoadScriptSettings();

        ResetCurrentPosition();
    }

    public void SaveState()
    {
        SettingsStore.SaveDimensions((int)encodingMap, (int)byteKind, substituteCode);

        SettingsStore.SaveIntWithFlag((int)cellStyle, enabled);

        SettingsStore.SaveFlag(unicode);

        SettingsStore.SaveAllOptions(styleFlag1, styleFlag2, spacingEnabled, spacingBefore, spacingAfter, styleFlag3, styleFlag4, bordered, styleFlag5, styleFlag6, styleFlag7, styleFlag8, styleFlag9, styleFlag10, styleFlag11, styleFlag12, styleFlag13, styleFlag14, styleFlag15, styleFlag16, styleFlag17);

        SettingsStore.SaveOptions(layoutFlag1, layoutFlag2, rightToLeft, rightToLeftStart, rightToLeftEnd, layoutFlag3, layoutFlag4, layoutFlag5, layoutFlag6, stacked, layoutFlag7);

        SettingsStore.SaveFlags(listed, indexed, marked);

        SettingsStore.SaveIntWithFlags((int)parseKind, scriptFlag1, scriptFlag2);
    }

    public void ResetPosition(long position)
    {
        language = Codes.LanguageKind.PCL;
        byteOrder = Codes.ByteOrder.None;
        currentCellStyle = cellStyle;
        currentOffset = (int)position;
        startOffset = 0;
        endOffset = -1;
    }

    public void StoreModes(Codes.EncodingMap encodingMap, Codes.ByteKind byteKind, int substituteCode)
    {
        this.encodingMap = encodingMap;
        this.byteKind = byteKind;
        this.substituteCode = substituteCode;
    }

    public void StoreFormat(Codes.LanguageKind language, Codes.ByteOrder byteOrder, Codes.CellStyle currentCellStyle, int startOffset, int endOffset)
    {
        this.language = language;
        this.byteOrder = byteOrder;
        this.currentCellStyle = currentCellStyle;
        this.startOffset = startOffset;
        this.endOffset = endOffset;
    }

    public void StoreFontType(Codes.CellStyle cellStyle, bool enabled)
    {
        this.cellStyle = cellStyle;
        this.enabled = enabled;
    }

    public void StoreUnicode(bool unicode)
    {
        this.unicode = unicode;
    }

    public void StoreStyleFlags(
        bool styleFlag1,
        bool styleFlag2,
        bool spacingEnabled,
        int spacingBefore,
        int spacingAfter,
        bool styleFlag3,
        bool styleFlag4,
        bool bordered,
        bool styleFlag5,
        bool styleFlag6,
        bool styleFlag7,
        bool styleFlag8,
        bool styleFlag9,
        bool styleFlag10,
        bool styleFlag11,
        bool styleFlag12,
        bool styleFlag13,
        bool styleFlag14,
        bool styleFlag15,
        bool styleFlag16,
        bool styleFlag17)
    {
        this.styleFlag1 = styleFlag1;
        this.styleFlag2 = styleFlag2;
        this.spacingEnabled = spacingEnabled;
        this.spacingBefore = spacingBefore;
        this.spacingAfter = spacingAfter;
        this.styleFlag3 = styleFlag3;
        this.styleFlag4 = styleFlag4;
        this.bordered = bordered;
        this.styleFlag5 = styleFlag5;
        this.styleFlag6 = styleFlag6;
        this.styleFlag7 = styleFlag7;
        this.styleFlag8 = styleFlag8;
        this.styleFlag9 = styleFlag9;
        this.styleFlag10 = styleFlag10;
        this.styleFlag11 = styleFlag11;
        this.styleFlag12 = styleFlag12;
        this.styleFlag13 = styleFlag13;
        this.styleFlag14 = styleFlag14;
        this.styleFlag15 = styleFlag15;
        this.styleFlag16 = styleFlag16;
        this.styleFlag17 = styleFlag17;
    }

    public void StoreSpacingFlags(
        bool layoutFlag1,
        bool layoutFlag2,
        bool rightToLeft,
        int rightToLeftStart,
        int rightToLeftEnd,
        bool layoutFlag3,
        bool layoutFlag4,
        bool layoutFlag5,
        bool layoutFlag6,
        bool stacked,
        bool layoutFlag7)
    {
        this.layoutFlag1 = layoutFlag1;
        this.layoutFlag2 = layoutFlag2;
        this.rightToLeft = rightToLeft;
        this.rightToLeftStart = rightToLeftStart;
        this.rightToLeftEnd = rightToLeftEnd;
        this.layoutFlag3 = layoutFlag3;
        this.layoutFlag4 = layoutFlag4;
        this.layoutFlag5 = layoutFlag5;
        this.layoutFlag6 = layoutFlag6;
        this.stacked = stacked;
        this.layoutFlag7 = layoutFlag7;
    }

    public void StoreTailFlags(bool listed, bool indexed, bool marked)
    {
        this.listed = listed;
        this.indexed = indexed;
        this.marked = marked;
    }

    public void StoreScriptMode(Codes.ParseKind parseKind, bool scriptFlag1, bool scriptFlag2)
    {
        this.parseKind = parseKind;
        this.scriptFlag1 = scriptFlag1;
        this.scriptFlag2 = scriptFlag2;
    }

    public int GetCols()
    {
        return endOffset;
    }

    #endregion Public Methods

    #region Private Methods

    private void LoadModeSettings()
    {
        int mapIndex = 0;
        int kindIndex = 0;
        int substitute = 0;

        SettingsStore.LoadDimensions(ref mapIndex, ref kindIndex, ref substitute);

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

        if (substitute < 32 || substitute == 127 || substitute > 255)
        {
            substitute = 191;
        }

        substituteCode = substitute;
    }

    private void ResetCurrentPosition()
    {
        ResetPosition(-1L);
    }

    private void LoadFontSettings()
    {
        int styleIndex = 0;

        SettingsStore.LoadIntWithFlag(ref styleIndex, ref enabled);

        int maxIndex = 2;
        if (styleIndex < 0 || styleIndex >= maxIndex)
        {
            styleIndex = 1;
        }

        cellStyle = (Codes.CellStyle)styleIndex;
    }

    private void LoadUnicodeSetting()
    {
        SettingsStore.LoadFlag(ref unicode);
    }

    private void LoadStyleSettings()
    {
        SettingsStore.LoadAllOptions(ref styleFlag1, ref styleFlag2, ref spacingEnabled, ref spacingBefore, ref spacingAfter, ref styleFlag3, ref styleFlag4, ref bordered, ref styleFlag5, ref styleFlag6, ref styleFlag7, ref styleFlag8, ref styleFlag9, ref styleFlag10, ref styleFlag11, ref styleFlag12, ref styleFlag13, ref styleFlag14, ref styleFlag15, ref styleFlag16, ref styleFlag17);
    }

    private void LoadSpacingSettings()
    {
        SettingsStore.LoadOptions(ref layoutFlag1, ref layoutFlag2, ref rightToLeft, ref rightToLeftStart, ref rightToLeftEnd, ref layoutFlag3, ref layoutFlag4, ref layoutFlag5, ref layoutFlag6, ref stacked, ref layoutFlag7);
    }

    private void LoadTailSettings()
    {
        SettingsStore.LoadFlags(ref listed, ref indexed, ref marked);
    }

    private void LoadScriptSettings()
    {
        int kindIndex = 0;

        SettingsStore.LoadIntWithFlags(ref kindIndex, ref scriptFlag1, ref scriptFlag2);

        int maxIndex = 2;
        if (kindIndex < 0 || kindIndex >= maxIndex)
        {
            kindIndex = 0;
        }

        parseKind = (Codes.ParseKind)kindIndex;
    }

    #endregion Private Methods
}
#endregion Public Classes
