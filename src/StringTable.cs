using System.Collections.Generic;

/// <summary>The program's strings, one entry a number: registry key and
/// value names, default file names, messages, escape sequences, operator
/// and font names, and report labels.</summary>
internal static class StringTable
{
    private static readonly Dictionary<int, string> entries = new Dictionary<int, string>
    {
        // Settings: the root key, and the environment variable for the default folder.
        { -207333890, "Software\\PCLParaphernalia" },
        { -207258623, "TEMP" },

        // Settings: value names shared by several tools.
        { -207234683, "OutputFile" },
        { -207234615, "IndexPDL" },
        { -207240003, "ReportFile" },
        { -207235037, "IndexPaperSize" },
        { -207235051, "IndexPaperType" },
        { -207234951, "IndexOrientation" },
        { -207234980, "FlagFormAsMacro" },
        { -207234279, "Mode" },
        { -207234202, "\\DefaultFile.pcl" },
        { -207234179, "FilePath" },
        { -207234963, "IndexFont" },
        { -207277908, "SizeHeight" },
        { -207234259, "SizePitch" },
        { -207234290, "SymbolSetNumber" },

        // Settings: status readback (AppSettings).
        { -207255241, "StatusReadback" },
        { -207255278, "\\StatusReadback.txt" },
        { -207255180, "\\StatusReadback.prn" },
        { -207255209, "StatusReadback\\PCL" },
        { -207255114, "IndexEntityType" },
        { -207255141, "IndexLocationType" },
        { -207255166, "StatusReadback\\PJL" },
        { -207255059, "IndexCommand" },
        { -207255088, "IndexCategory" },
        { -207255098, "IndexVariable" },

        // Settings: print area (PrinterSettings).
        { -207240390, "PrintArea" },
        { -207240404, "\\PrintArea.prn" },
        { -207240435, "PrintArea\\" },
        { -207240332, "IndexPlexMode" },

        // Settings: overlay (UserSettings).
        { -207238885, "MakeOverlay" },
        { -207238909, "PrintFile" },
        { -207238793, "\\PrintFile.prn" },
        { -207238829, "MakeOverlay\\PCL" },
        { -207238707, "MakeOverlay\\PCLXL" },
        { -207238724, "OverlayFile" },
        { -207238746, "\\Overlay.pcl" },
        { -207239122, "\\Overlay.pxl" },
        { -207238784, "MacroId" },
        { -207238670, "FlagRestoreCursor" },
        { -207238683, "FlagEncapsulateMacro" },
        { -207239047, "FlagEncapsulateStream" },
        { -207267199, "StreamName" },
        { -207239160, "Overlay" },

        // Settings: general options (RegistrySettings).
        { -207240102, "General" },
        { -207240114, "IndexPageSize" },
        { -207240030, "\\General.txt" },
        { -207240062, "General\\Modifiers" },
        { -207239958, "FlagRightCtrl" },
        { -207239969, "FlagLeftCtrl" },
        { -207239997, "FlagRightAlt" },
        { -207239372, "FlagLeftAlt" },
        { -207239394, "FlagShift" },
        { -207239424, "General\\Options" },
        { -207239314, "FlagOption1" },
        { -207239344, "FlagOption2" },
        { -207239237, "FlagOption3" },
        { -207239251, "FlagOption4" },
        { -207239286, "FlagOption5" },
        { -207239184, "FlagOption6" },
        { -207239208, "FlagOption7" },
        { -207239230, "General\\Extra" },
        { -207239638, "FlagExtra2" },
        { -207239650, "FlagExtra3" },
        { -207239677, "General\\PCLXL" },
        { -207239569, "FlagUsePCLXL" },

        // Settings: symbol sets (RegistrySettings3).
        { -207253977, "SymbolSetGenerate" },
        { -207229796, "FlagBrowse" },
        { -207254013, "DonorFile" },
        { -207253904, "SymbolSetGenerate\\Flags" },
        { -207253923, "FlagUserSet" },
        { -207253950, "FlagDefaultSet" },
        { -207253839, "FlagUseSet" },
        { -207253852, "FlagCodeRange" },
        { -207253873, "FlagCodeRangeDefault" },
        { -207253771, "TypeFlags" },
        { -207253794, "TypeFlagsDefault" },
        { -207253809, "FolderOutput" },

        // Settings: target printer (RegistrySettings4).
        { -207278915, "Target" },
        { -207278930, "IndexTarget" },
        { -207278957, "Target\\Network" },
        { -207278972, "PrinterAddress" },
        { -207278860, "192.168.1.100" },
        { -207278885, "PrinterPort" },

        // Settings: font sample (AppSettingsRegistry).
        { -207234670, "FontSample" },
        { -207234581, "\\FontSample.prn" },
        { -207235013, "FontSample\\PDL_" },
        { -207235002, "FlagShowC0Chars" },
        { -207234904, "FontSample\\Global" },
        { -207234929, "FlagDoubleAxis" },
        { -207234826, "FlagPrintOnLeft" },
        { -207234843, "FlagDownload" },
        { -207234859, "OffsetX" },
        { -207234879, "OffsetY" },
        { -207234256, "TimeoutWrite" },
        { -207234237, "FontSample\\Session" },
        { -207234140, "PortName" },
        { -207234165, "\\Session.log" },
        { -207234382, "\\Connection.log" },
        { -207234058, "BaudRate" },
        { -207234073, "FlagCtsRts" },
        { -207234104, "FlagAck" },
        { -207234511, "FontSample\\Font" },
        { -207234540, "IndexVariant" },
        { -207234438, "FontSample\\Server" },
        { -207266746, "ServerAddress" },
        { -207296733, "localhost" },
        { -207234471, "FontSample\\Connection" },
        { -207234407, "FontSample\\Summary" },

        // Settings: layout (LayoutSettingsRegistry).
        { -207235980, "Layout" },
        { -207236004, "\\Layout.prn" },
        { -207235917, "LayoutFile" },
        { -207235934, "\\Layout.txt" },
        { -207235954, "ResolutionX" },
        { -207235845, "ResolutionY" },
        { -207235852, "ScaleX" },
        { -207235871, "ScaleY" },
        { -207235886, "Offset" },
        { -207235898, "Layout\\PDL_" },

        // Resources.
        { -207279363, "PCLParaphernalia.Properties.Resources" },

        // SocketHelper messages.
        { -207278690, "Exception on sending to the printer:\r\n\r\nMessage: " },
        { -207278596, "\r\nError code: " },
        { -207278624, "\r\nSocket error code: " },
        { -207278642, "Printer connection" },
        { -207279053, "Unknown exception on sending to the printer:\r\n\r\n" },
        { -207279066, "No reply within " },
        { -207278991, " milliseconds.\r\n\r\nMessage: " },
        { -207279018, "\r\n" },
        { -207279025, "Unknown exception on reading the reply:\r\n\r\n" },
    };

    public static string GetString(int id)
    {
        string text;
        if (!entries.TryGetValue(id, out text))
            throw new KeyNotFoundException("No string with the number " + id);
        return text;
    }

    public static string Get(int id) => GetString(id);

    public static string zy(int id) => GetString(id);
}
