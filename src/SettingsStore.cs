using System;
using Microsoft.Win32;

/// <summary>The analysis tool's options, kept in the registry: the
/// character display, the offset format, the PCL, PCL XL and PML options,
/// and the counts.</summary>
internal static class SettingsStore
{
    private const string KeyName = "PrnAnalyse";

    private static string defaultFolder =
        Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    private static RegistryKey OpenKey(string name)
    {
        using (RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890)))
            return rootKey.CreateSubKey(name == null ? KeyName : KeyName + "\\" + name);
    }

    private static bool GetFlag(RegistryKey key, string name, int defaultValue)
    {
        return (int)key.GetValue(name, defaultValue) != 0;
    }

    private static void SetFlag(RegistryKey key, string name, bool flag)
    {
        key.SetValue(name, flag ? 1 : 0, RegistryValueKind.DWord);
    }

    public static void LoadPath(ref string fileName)
    {
        using (RegistryKey key = OpenKey(null))
        {
            fileName = (string)key.GetValue("PrintFile", defaultFolder + "\\PrintFile.prn");
        }
    }

    public static void LoadDimensions(ref int encodingMap, ref int byteKind, ref int substitute)
    {
        using (RegistryKey key = OpenKey(null))
        {
            encodingMap = (int)key.GetValue("IndexCharSet", 1);
            byteKind = (int)key.GetValue("IndexCharDisplay", 2);
            substitute = (int)key.GetValue("SubstituteCode", 191);
        }
    }

    public static void SaveDimensions(int encodingMap, int byteKind, int substitute)
    {
        using (RegistryKey key = OpenKey(null))
        {
            key.SetValue("IndexCharSet", encodingMap, RegistryValueKind.DWord);
            key.SetValue("IndexCharDisplay", byteKind, RegistryValueKind.DWord);
            key.SetValue("SubstituteCode", substitute, RegistryValueKind.DWord);
        }
    }

    public static void LoadIntWithFlag(ref int offsetFormat, ref bool flag)
    {
        using (RegistryKey key = OpenKey(null))
        {
            offsetFormat = (int)key.GetValue("IndexOffsetFormat", 1);
            flag = GetFlag(key, "FlagOffsetFormat", 1);
        }
    }

    public static void SaveIntWithFlag(int offsetFormat, bool flag)
    {
        using (RegistryKey key = OpenKey(null))
        {
            key.SetValue("IndexOffsetFormat", offsetFormat, RegistryValueKind.DWord);
            SetFlag(key, "FlagOffsetFormat", flag);
        }
    }

    public static void LoadFlag(ref bool flag)
    {
        using (RegistryKey key = OpenKey("HPGL2"))
        {
            flag = GetFlag(key, "FlagShowBinary", 0);
        }
    }

    public static void SaveFlag(bool flag)
    {
        using (RegistryKey key = OpenKey("HPGL2"))
        {
            SetFlag(key, "FlagShowBinary", flag);
        }
    }

    /// <summary>The PCL options: which payloads are interpreted, the
    /// glyph display and its limits, and the binary display.</summary>
    public static void LoadAllOptions(ref bool fontHeader, ref bool fontData,
        ref bool showGlyph, ref int glyphHeight, ref int glyphWidth,
        ref bool macroData, ref bool bitFields, ref bool showBinary,
        ref bool flag5, ref bool flag6, ref bool flag7, ref bool flag8, ref bool flag9,
        ref bool flag10, ref bool flag11, ref bool flag12, ref bool flag13, ref bool flag14,
        ref bool flag15, ref bool flag16, ref bool flag17)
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
            flag5 = GetFlag(key, "FlagTypedField", 1);
            flag6 = GetFlag(key, "FlagColorTable", 1);
            flag7 = GetFlag(key, "FlagCommandLine", 1);
            flag8 = GetFlag(key, "FlagHeaderBytes", 1);
            flag9 = GetFlag(key, "FlagBySubtype", 1);
            flag10 = GetFlag(key, "FlagStatusRecord", 1);
            flag11 = GetFlag(key, "FlagExtendedHeader", 1);
            flag12 = GetFlag(key, "FlagTwoByteRecord", 1);
            flag13 = GetFlag(key, "FlagSmallRecord", 1);
            flag14 = GetFlag(key, "FlagTripleRecord", 1);
            flag15 = GetFlag(key, "FlagCalibrationRecord", 1);
            flag16 = GetFlag(key, "FlagVariableRecord", 1);
            flag17 = GetFlag(key, "FlagEightByteRecord", 1);
        }
    }

    public static void SaveAllOptions(bool fontHeader, bool fontData,
        bool showGlyph, int glyphHeight, int glyphWidth,
        bool macroData, bool bitFields, bool showBinary,
        bool flag5, bool flag6, bool flag7, bool flag8, bool flag9,
        bool flag10, bool flag11, bool flag12, bool flag13, bool flag14,
        bool flag15, bool flag16, bool flag17)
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
            SetFlag(key, "FlagTypedField", flag5);
            SetFlag(key, "FlagColorTable", flag6);
            SetFlag(key, "FlagCommandLine", flag7);
            SetFlag(key, "FlagHeaderBytes", flag8);
            SetFlag(key, "FlagBySubtype", flag9);
            SetFlag(key, "FlagStatusRecord", flag10);
            SetFlag(key, "FlagExtendedHeader", flag11);
            SetFlag(key, "FlagTwoByteRecord", flag12);
            SetFlag(key, "FlagSmallRecord", flag13);
            SetFlag(key, "FlagTripleRecord", flag14);
            SetFlag(key, "FlagCalibrationRecord", flag15);
            SetFlag(key, "FlagVariableRecord", flag16);
            SetFlag(key, "FlagEightByteRecord", flag17);
        }
    }

    /// <summary>The PCL XL options: which embedded data is analysed, the
    /// glyph display and its limits, and how operators and data are
    /// shown.</summary>
    public static void LoadOptions(ref bool fontHeader, ref bool fontChar,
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

    public static void SaveOptions(bool fontHeader, bool fontChar,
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
    public static void LoadFlags(ref bool withinPcl, ref bool withinPjl, ref bool allRows)
    {
        using (RegistryKey key = OpenKey("PML"))
        {
            withinPcl = GetFlag(key, "FlagWithinPCL", 1);
            withinPjl = GetFlag(key, "FlagWithinPJL", 1);
            allRows = GetFlag(key, "FlagVerbose", 0);
        }
    }

    public static void SaveFlags(bool withinPcl, bool withinPjl, bool allRows)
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
    public static void LoadIntWithFlags(ref int sortOrder, ref bool show, ref bool byLevel)
    {
        using (RegistryKey key = OpenKey("Statistics"))
        {
            sortOrder = (int)key.GetValue("IndexSortOrder", 0);
            show = GetFlag(key, "FlagShowCounts", 0);
            byLevel = GetFlag(key, "FlagByLevel", 1);
        }
    }

    public static void SaveIntWithFlags(int sortOrder, bool show, bool byLevel)
    {
        using (RegistryKey key = OpenKey("Statistics"))
        {
            key.SetValue("IndexSortOrder", sortOrder, RegistryValueKind.DWord);
            SetFlag(key, "FlagShowCounts", show);
            SetFlag(key, "FlagByLevel", byLevel);
        }
    }
}
