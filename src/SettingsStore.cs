using System;
using Microsoft.Win32;

/// <summary>The analysis tool's options, kept in the registry: the
/// character display, the offset format, the PCL, PCL XL and PML options,
/// and the counts.</summary>
internal static class SettingsStore
{
    /// <summary>
    /// Subkey that holds the options. Section names passed to OpenKey become child keys beneath it.
    /// </summary>
    private const string KeyName = "PrnAnalyse";

    /// <summary>
    /// Read once when the type is initialised. If the variable is not set, the result is null and
    /// the default print file below becomes "\PrintFile.prn" with no folder.
    /// </summary>
    private static string defaultFolder =
        Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    /// <summary>
    /// CreateSubKey opens the key if it exists and creates it otherwise, so a first load works and
    /// returns the defaults. The outer key is disposed here; the returned key belongs to the
    /// caller, which disposes it in its using block.
    /// </summary>
    private static RegistryKey OpenKey(string name)
    {
        using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890)))
            return rootKey.CreateSubKey(name == null ? KeyName : KeyName + "\\" + name);
    }

    /// <summary>
    /// Any nonzero stored value reads as true. The cast assumes a DWord, so a value of another
    /// registry kind under the same name throws InvalidCastException instead of falling back to the
    /// default.
    /// </summary>
    private static bool GetFlag(RegistryKey key, string name, int defaultValue)
    {
        return (int)key.GetValue(name, defaultValue) != 0;
    }

    /// <summary>
    /// Always writes 1 or 0 as a DWord, the form GetFlag's cast expects.
    /// </summary>
    private static void SetFlag(RegistryKey key, string name, bool flag)
    {
        key.SetValue(name, flag ? 1 : 0, RegistryValueKind.DWord);
    }

    public static void LoadPrintFile(ref string fileName)
    {
        using (RegistryKey key = OpenKey(null))
        {
            // A string value is expected. The default applies only when the name is absent.
            fileName = (string)key.GetValue("PrintFile", defaultFolder + "\\PrintFile.prn");
        }
    }

    /// <summary>
    /// Like every load here, each ref parameter is always overwritten, with its default when the
    /// value is missing.
    /// </summary>
    public static void LoadCharDisplay(ref int encodingMap, ref int byteKind, ref int substitute)
    {
        using (RegistryKey key = OpenKey(null))
        {
            encodingMap = (int)key.GetValue("IndexCharSet", 1);
            byteKind = (int)key.GetValue("IndexCharDisplay", 2);
            substitute = (int)key.GetValue("SubstituteCode", 191);
        }
    }

    public static void SaveCharDisplay(int encodingMap, int byteKind, int substitute)
    {
        using (RegistryKey key = OpenKey(null))
        {
            // Written as DWords so the int casts in LoadCharDisplay succeed on the next load.
            key.SetValue("IndexCharSet", encodingMap, RegistryValueKind.DWord);
            key.SetValue("IndexCharDisplay", byteKind, RegistryValueKind.DWord);
            key.SetValue("SubstituteCode", substitute, RegistryValueKind.DWord);
        }
    }

    public static void LoadOffsetFormat(ref int offsetFormat, ref bool flag)
    {
        using (RegistryKey key = OpenKey(null))
        {
            offsetFormat = (int)key.GetValue("IndexOffsetFormat", 1);
            flag = GetFlag(key, "FlagOffsetFormat", 1);
        }
    }

    public static void SaveOffsetFormat(int offsetFormat, bool flag)
    {
        using (RegistryKey key = OpenKey(null))
        {
            key.SetValue("IndexOffsetFormat", offsetFormat, RegistryValueKind.DWord);
            SetFlag(key, "FlagOffsetFormat", flag);
        }
    }

    public static void LoadHpglOptions(ref bool showBinary)
    {
        // The HP-GL/2, PCL, PCL XL, PML and counts options each have their own subkey, so the same
        // value name, such as FlagShowBinary, is kept separately per section.
        using (RegistryKey key = OpenKey("HPGL2"))
        {
            showBinary = GetFlag(key, "FlagShowBinary", 0);
        }
    }

    public static void SaveHpglOptions(bool showBinary)
    {
        using (RegistryKey key = OpenKey("HPGL2"))
        {
            SetFlag(key, "FlagShowBinary", showBinary);
        }
    }

    /// <summary>The PCL options: which payloads are interpreted, the
    /// glyph display and its limits, and the binary display.</summary>
    public static void LoadPclOptions(ref bool fontHeader, ref bool fontData,
        ref bool showGlyph, ref int glyphHeight, ref int glyphWidth,
        ref bool macroData, ref bool bitFields, ref bool showBinary,
        ref bool typedField, ref bool colorTable, ref bool commandLine, ref bool headerBytes, ref bool bySubtype,
        ref bool statusRecord, ref bool extendedHeader, ref bool twoByteRecord, ref bool smallRecord, ref bool tripleRecord,
        ref bool calibrationRecord, ref bool variableRecord, ref bool eightByteRecord)
    {
        using (RegistryKey key = OpenKey("PCL"))
        {
            fontHeader = GetFlag(key, "FlagFontHeader", 1);
            fontData = GetFlag(key, "FlagFontChar", 1);
            showGlyph = GetFlag(key, "FlagFontDraw", 0);
            glyphHeight = (int)key.GetValue("FontDrawHeight", 100);
            glyphWidth = (int)key.GetValue("FontDrawWidth", 100);
            macroData = GetFlag(key, "FlagMacroDisplay", 1);
            bitFields = GetFlag(key, "FlagStyleData", 1);
            showBinary = GetFlag(key, "FlagShowBinary", 0);
            typedField = GetFlag(key, "FlagTypedField", 1);
            colorTable = GetFlag(key, "FlagColorTable", 1);
            commandLine = GetFlag(key, "FlagCommandLine", 1);
            headerBytes = GetFlag(key, "FlagHeaderBytes", 1);
            bySubtype = GetFlag(key, "FlagBySubtype", 1);
            statusRecord = GetFlag(key, "FlagStatusRecord", 1);
            extendedHeader = GetFlag(key, "FlagExtendedHeader", 1);
            twoByteRecord = GetFlag(key, "FlagTwoByteRecord", 1);
            smallRecord = GetFlag(key, "FlagSmallRecord", 1);
            tripleRecord = GetFlag(key, "FlagTripleRecord", 1);
            calibrationRecord = GetFlag(key, "FlagCalibrationRecord", 1);
            variableRecord = GetFlag(key, "FlagVariableRecord", 1);
            eightByteRecord = GetFlag(key, "FlagEightByteRecord", 1);
        }
    }

    /// <summary>
    /// Every value name here must match the one LoadPclOptions reads. Otherwise the saved setting
    /// is never read back and its default returns.
    /// </summary>
    public static void SavePclOptions(bool fontHeader, bool fontData,
        bool showGlyph, int glyphHeight, int glyphWidth,
        bool macroData, bool bitFields, bool showBinary,
        bool typedField, bool colorTable, bool commandLine, bool headerBytes, bool bySubtype,
        bool statusRecord, bool extendedHeader, bool twoByteRecord, bool smallRecord, bool tripleRecord,
        bool calibrationRecord, bool variableRecord, bool eightByteRecord)
    {
        using (RegistryKey key = OpenKey("PCL"))
        {
            SetFlag(key, "FlagFontHeader", fontHeader);
            SetFlag(key, "FlagFontChar", fontData);
            SetFlag(key, "FlagFontDraw", showGlyph);
            key.SetValue("FontDrawHeight", glyphHeight, RegistryValueKind.DWord);
            key.SetValue("FontDrawWidth", glyphWidth, RegistryValueKind.DWord);
            SetFlag(key, "FlagMacroDisplay", macroData);
            SetFlag(key, "FlagStyleData", bitFields);
            SetFlag(key, "FlagShowBinary", showBinary);
            SetFlag(key, "FlagTypedField", typedField);
            SetFlag(key, "FlagColorTable", colorTable);
            SetFlag(key, "FlagCommandLine", commandLine);
            SetFlag(key, "FlagHeaderBytes", headerBytes);
            SetFlag(key, "FlagBySubtype", bySubtype);
            SetFlag(key, "FlagStatusRecord", statusRecord);
            SetFlag(key, "FlagExtendedHeader", extendedHeader);
            SetFlag(key, "FlagTwoByteRecord", twoByteRecord);
            SetFlag(key, "FlagSmallRecord", smallRecord);
            SetFlag(key, "FlagTripleRecord", tripleRecord);
            SetFlag(key, "FlagCalibrationRecord", calibrationRecord);
            SetFlag(key, "FlagVariableRecord", variableRecord);
            SetFlag(key, "FlagEightByteRecord", eightByteRecord);
        }
    }

    /// <summary>The PCL XL options: which embedded data is analysed, the
    /// glyph display and its limits, and how operators and data are
    /// shown.</summary>
    public static void LoadPclxlOptions(ref bool fontHeader, ref bool fontChar,
        ref bool showGlyph, ref int glyphHeight, ref int glyphWidth,
        ref bool stream, ref bool passThrough, ref bool embedded,
        ref bool operatorPosition, ref bool showBinary, ref bool verbose)
    {
        using (RegistryKey key = OpenKey("PCLXL"))
        {
            fontHeader = GetFlag(key, "FlagFontHeader", 1);
            fontChar = GetFlag(key, "FlagFontChar", 1);
            showGlyph = GetFlag(key, "FlagFontDraw", 0);
            glyphHeight = (int)key.GetValue("FontDrawHeight", 100);
            glyphWidth = (int)key.GetValue("FontDrawWidth", 100);
            stream = GetFlag(key, "FlagStream", 1);
            passThrough = GetFlag(key, "FlagPassThrough", 1);
            embedded = GetFlag(key, "FlagEmbeddedPCL", 1);
            operatorPosition = GetFlag(key, "FlagOperatorPosition", 0);
            showBinary = GetFlag(key, "FlagShowBinary", 0);
            verbose = GetFlag(key, "FlagVerbose", 0);
        }
    }

    public static void SavePclxlOptions(bool fontHeader, bool fontChar,
        bool showGlyph, int glyphHeight, int glyphWidth,
        bool stream, bool passThrough, bool embedded,
        bool operatorPosition, bool showBinary, bool verbose)
    {
        using (RegistryKey key = OpenKey("PCLXL"))
        {
            SetFlag(key, "FlagFontHeader", fontHeader);
            SetFlag(key, "FlagFontChar", fontChar);
            SetFlag(key, "FlagFontDraw", showGlyph);
            key.SetValue("FontDrawHeight", glyphHeight, RegistryValueKind.DWord);
            key.SetValue("FontDrawWidth", glyphWidth, RegistryValueKind.DWord);
            SetFlag(key, "FlagStream", stream);
            SetFlag(key, "FlagPassThrough", passThrough);
            SetFlag(key, "FlagEmbeddedPCL", embedded);
            SetFlag(key, "FlagOperatorPosition", operatorPosition);
            SetFlag(key, "FlagShowBinary", showBinary);
            SetFlag(key, "FlagVerbose", verbose);
        }
    }

    /// <summary>The PML options: PML within PCL, PML within PJL, and every
    /// row of a value shown.</summary>
    public static void LoadPmlOptions(ref bool withinPcl, ref bool withinPjl, ref bool allRows)
    {
        using (RegistryKey key = OpenKey("PML"))
        {
            withinPcl = GetFlag(key, "FlagWithinPCL", 1);
            withinPjl = GetFlag(key, "FlagWithinPJL", 1);
            // Stored under FlagVerbose, the name PCL XL uses for its verbose option, but in the
            // PML subkey, so the two do not share a value.
            allRows = GetFlag(key, "FlagVerbose", 0);
        }
    }

    public static void SavePmlOptions(bool withinPcl, bool withinPjl, bool allRows)
    {
        using (RegistryKey key = OpenKey("PML"))
        {
            SetFlag(key, "FlagWithinPCL", withinPcl);
            SetFlag(key, "FlagWithinPJL", withinPjl);
            SetFlag(key, "FlagVerbose", allRows);
        }
    }

    /// <summary>The counts: how they are sorted, whether they are
    /// shown, and whether each level is counted apart.</summary>
    public static void LoadCountsOptions(ref int sortOrder, ref bool show, ref bool byLevel)
    {
        using (RegistryKey key = OpenKey("Statistics"))
        {
            sortOrder = (int)key.GetValue("IndexSortOrder", 0);
            show = GetFlag(key, "FlagShowCounts", 0);
            byLevel = GetFlag(key, "FlagByLevel", 1);
        }
    }

    public static void SaveCountsOptions(int sortOrder, bool show, bool byLevel)
    {
        using (RegistryKey key = OpenKey("Statistics"))
        {
            key.SetValue("IndexSortOrder", sortOrder, RegistryValueKind.DWord);
            SetFlag(key, "FlagShowCounts", show);
            SetFlag(key, "FlagByLevel", byLevel);
        }
    }
}
