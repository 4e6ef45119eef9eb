using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>The program's start: one command a tool.</summary>
internal static class Program
{
    private const string Usage =
        "PCL Paraphernalia: tools for printer languages\n" +
        "usage: PCLParaphernalia <command> [arguments]\n" +
        "  analyse <print file> [hex|decimal] [counts|nocounts] [export] [pcl|pjl|pclxl|hpgl2 (the language it starts in)]\n" +
        "  fontsample <output file> [font name] [symbol set] [size] [paper] [type] [orientation] [stream|inline]\n" +
        "             [controls|nocontrols] [download font file|none]\n" +
        "  overlay <print file> <overlay file> [macro id or stream name] [export]\n" +
        "  printarea pcl <output file> [paper] [type] [orientation] [macro|inline]\n" +
        "  printarea pclxl <output file> [paper] [type] [orientation] [stream|inline]\n" +
        "  readback pcl <entity> <location> [printer address] [port] [save]\n" +
        "  readback pjl <info|inquire|dinquire> <category or variable> [printer address] [port] [save]\n" +
        "  send <print file> [printer address] [port]\n" +
        "  softfont <TrueType file> <output file> [symbol set] [15|16 (format)] [bound|unbound] [text|symbol] [panose|nopanose]\n" +
        "  symset <output file> <symbol set, as 19U or its number> [first code] [last code] [donor symbol set file|none] [hex|decimal]\n" +
        "  traymap <output file> [paper] [type] [orientation] [macro|inline] [trays, as 1,4,5 or none]\n" +
        "paper, type and orientation are indexes into their tables (printarea lists them)\n";

    /// <summary>
    /// WPF controls, such as the TextBox that readback saves through, need a single-threaded
    /// apartment.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        // No command, or one not in the switch, falls through to the usage text and exit code 1.
        string command = args.Length > 0 ? args[0] : string.Empty;

        try
        {
            switch (command)
            {
                case "analyse": return Analyse(args);
                case "fontsample": return FontSample(args);
                case "overlay": return Overlay(args);
                case "printarea": return PrintArea(args);
                case "readback": return Readback(args);
                case "send": return Send(args);
                case "softfont": return SoftFont(args);
                case "symset": return SymbolSet(args);
                case "traymap": return TrayMap(args);
            }
        }
        catch (FormatException e)
        {
            return Fail(command + ": " + e.Message + (command == "readback" ? "\n" + ReadbackTables()
                : command == "printarea" || command == "traymap" || command == "fontsample" ? "\n" + Tables() : string.Empty));
        }

        Console.Error.Write(Usage);
        return 1;
    }

    /// <summary>
    /// A missing argument keeps the saved value passed in; a given one replaces it.
    /// </summary>
    private static string Arg(string[] args, int index, string value)
    {
        return args.Length > index ? args[index] : value;
    }

    private static int Arg(string[] args, int index, int value)
    {
        return args.Length > index ? Number(args[index]) : value;
    }

    /// <summary>A whole number given as an argument, up to the largest that
    /// the argument takes.</summary>
    private static int Number(string text, int largest = int.MaxValue)
    {
        int value;
        // NumberStyles.None allows digits only, with no sign, space or separator. So no index is
        // ever negative, and callers check only the top of each range. A number past int.MaxValue
        // fails TryParse and gets the same message.
        if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > largest)
            throw new FormatException("'" + text + "' is not a whole number" + (largest < int.MaxValue ? " up to " + largest : string.Empty));
        return value;
    }

    /// <summary>A flag given as one of two words.</summary>
    private static bool Arg(string[] args, int index, bool value, string yes, string no)
    {
        if (args.Length <= index)
            return value;
        // The match is exact and case-sensitive.
        if (args[index] != yes && args[index] != no)
            throw new FormatException("'" + args[index] + "' is neither " + yes + " nor " + no);
        return args[index] == yes;
    }

    /// <summary>overlay: makes a PCL macro or a PCL XL stream from a print
    /// file (its kind follows the file's language), with the overlay tool's
    /// saved settings, and prints its report.</summary>
    private static int Overlay(string[] args)
    {
        if (args.Length < 3)
            return Fail("overlay: give the print file and the overlay file");
        if (!File.Exists(args[1]))
            return Fail("overlay: no such file: " + args[1]);

        string printFile = args[1], overlayFile = null, streamName = null;
        // export counts only as the fourth argument after the command.
        bool encapsulate = true, restore = true, export = args.Length > 4 && args[4] == "export";
        int macroId = 0;
        // The language is taken from the file's whole text. Bytes above 127 decode to '?', which
        // leaves the ASCII marker intact.
        bool pclxl = System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(args[1])).Contains(") HP-PCL XL;");

        // Saved options are loaded first, so encapsulate and restore, which have no argument, keep
        // their saved values. The overlay file argument then replaces the saved one.
        if (pclxl)
            UserSettings.LoadPclxlOptions(ref overlayFile, ref encapsulate, ref restore, ref streamName);
        else
            UserSettings.LoadPclOptions(ref overlayFile, ref encapsulate, ref restore, ref macroId);
        overlayFile = args[2];
        // Argument 3 is a stream name for PCL XL and a macro id for PCL.
        if (pclxl)
            streamName = Arg(args, 3, streamName);
        else
            macroId = Arg(args, 3, macroId);
        if (pclxl && streamName.Length == 0)
            return Fail("overlay: the stream name is empty");

        // Settings are saved before the overlay is made, so they are kept even if making it fails.
        UserSettings.SavePrintFile(printFile);
        if (pclxl)
            UserSettings.SavePclxlOptions(overlayFile, encapsulate, restore, streamName);
        else
            UserSettings.SavePclOptions(overlayFile, encapsulate, restore, macroId);

        Console.WriteLine("making a " + (pclxl ? "PCL XL stream '" + streamName + "'" : "PCL macro " + macroId) +
            " from " + printFile + " into " + overlayFile);
        DataTable table = ReportWriter.NewTable(true);
        int result = Run(() =>
        {
            using (FileStream input = File.OpenRead(printFile))
            using (BinaryWriter writer = new BinaryWriter(File.Create(overlayFile)))
            {
                new OutputSink(OutputSink.OutputMode.Analysis).MakeOverlay(input, new ParseOptions(), table, writer,
                    pclxl, encapsulate, restore, macroId, streamName);
            }
            return 0;
        });
        // The rows print even when Run reports a failure, so the part already analysed still
        // shows. Column 0 is left out of the columns and shown in brackets only when it is not
        // empty.
        foreach (DataRow row in table.Rows)
            Console.WriteLine(Columns(row.ItemArray.Skip(1).ToArray()) + (row[0].ToString().Length == 0 ? string.Empty : "  [" + row[0] + "]"));
        // The export runs only after a successful run.
        if (result != 0 || !export)
            return result;
        return Run(() =>
        {
            ReportExporter.ExportTable(table, printFile, overlayFile);
            return 0;
        });
    }

    private static string Tables()
    {
        string text = "paper:";
        for (int i = 0; i < PaperTable.GetCount(); i++)
            text += " " + i + "=" + PaperTable.GetCode(i);
        text += "\ntype:";
        for (int i = 0; i < KindTable.GetCount(); i++)
            text += " " + i + "=" + KindTable.GetName(i);
        text += "\norientation:";
        for (int i = 0; i < FontMetrics.GetCount(); i++)
            text += " " + i + "=" + FontMetrics.GetName(i);
        return text;
    }

    private static string Page(int paper, int type, int orientation)
    {
        return PaperTable.GetCode(paper) + ", " + KindTable.GetName(type) + ", " + FontMetrics.GetName(orientation);
    }

    /// <summary>printarea: writes a page that shows the printable area and
    /// the logical page, with the print area tool's saved settings.</summary>
    private static int PrintArea(string[] args)
    {
        string language = Arg(args, 1, string.Empty);
        if (language != "pcl" && language != "pclxl")
            return Fail("printarea: the language must be pcl or pclxl\n" + Tables());
        if (args.Length < 3)
            return Fail("printarea: no output file given\n" + Tables());

        int paper = 0, type = 0, orientation = 0, plex = 0;
        bool macro = true;
        PrinterSettings.LoadPageOptions(language, ref paper, ref type, ref orientation, ref plex, ref macro);
        paper = Arg(args, 3, paper);
        type = Arg(args, 4, type);
        orientation = Arg(args, 5, orientation);
        // The word for true is macro for pcl and stream for pclxl; inline means false for both.
        macro = Arg(args, 6, macro, language == "pcl" ? "macro" : "stream", "inline");
        // Number has already refused negatives, so only the upper bounds need checking.
        if (paper >= PaperTable.GetCount() || type >= KindTable.GetCount() || orientation >= FontMetrics.GetCount())
            return Fail("printarea: an index is past the end of its table\n" + Tables());

        // In the saved language index, 0 stands for pcl and 1 for pclxl.
        PrinterSettings.SavePdlIndex(language == "pcl" ? 0 : 1);
        PrinterSettings.SaveOutputFile(args[2]);
        // plex has no argument and is saved back as loaded.
        PrinterSettings.SavePageOptions(language, paper, type, orientation, plex, macro);

        using (BinaryWriter writer = new BinaryWriter(File.Create(args[2])))
        {
            if (language == "pcl")
                LabelPrinter.WriteLabel(writer, paper, type, orientation, Path.GetFileName(args[2]), macro);
            else
                PrintLayout.WriteLabelPage(writer, paper, type, orientation, Path.GetFileName(args[2]), macro);
        }
        Console.WriteLine("wrote " + args[2] + ": " + (language == "pcl" ? "PCL" : "PCL XL") + " print area page, " +
            Page(paper, type, orientation) + ", template " + (macro ? (language == "pcl" ? "as a macro" : "as a stream") : "inline"));
        return 0;
    }

    /// <summary>fontsample: writes a PCL XL page with a grid of the
    /// characters of a font, with the font sample tool's saved settings.</summary>
    private static int FontSample(string[] args)
    {
        if (args.Length < 2)
            return Fail("fontsample: no output file given\n" + Tables());

        string fontName = null, download = null;
        double pointSize = 0, pitch = 0;
        int charOffset = 0, paper = 0, type = 0, orientation = 0, unused = 0, mode = 0;
        ushort symbolSet = 0, fontSymbolSet = 0;
        bool asStream = true, controls = false;
        FontSampleOptions.FontVariant variant = FontSampleOptions.FontVariant.Regular;
        AppSettingsRegistry.LoadSelection(ref fontName, ref pointSize, ref charOffset, ref symbolSet);
        AppSettingsRegistry.LoadPdlOptions("PCLXL", ref paper, ref type, ref orientation, ref unused, ref asStream, ref controls);
        AppSettingsRegistry.LoadFontOptions(ref unused, ref variant, ref pitch, ref pitch, ref mode, ref fontSymbolSet, ref download);

        fontName = Arg(args, 2, fontName);
        if (args.Length > 3)
            symbolSet = args[3].All(char.IsDigit) ? (ushort)Number(args[3], ushort.MaxValue) : RecordStreamWriter.SymbolSetNameToId(args[3]);
        // NumberStyles.Float takes a sign, decimals and an exponent, all read in the invariant
        // culture.
        if (args.Length > 4 && !double.TryParse(args[4], NumberStyles.Float, CultureInfo.InvariantCulture, out pointSize))
            throw new FormatException("'" + args[4] + "' is not a point size");
        paper = Arg(args, 5, paper);
        type = Arg(args, 6, type);
        orientation = Arg(args, 7, orientation);
        asStream = Arg(args, 8, asStream, "stream", "inline");
        controls = Arg(args, 9, controls, "controls", "nocontrols");
        download = Arg(args, 10, download);
        if (fontName.Length == 0 || fontName.Length > 16)
            return Fail("fontsample: a font name has 1 to 16 characters");
        if (symbolSet == 65535)
            return Fail("fontsample: the symbol set is not a number and a letter (A-W), such as 19U");
        if (paper >= PaperTable.GetCount() || type >= KindTable.GetCount() || orientation >= FontMetrics.GetCount())
            return Fail("fontsample: an index is past the end of its table\n" + Tables());
        // With no download argument, a saved font file that no longer exists turns into none. A
        // font file given on the command line must exist.
        if (args.Length <= 10 && !File.Exists(download))
            download = "none";
        bool downloadFont = download != "none";
        if (downloadFont && !File.Exists(download))
            return Fail("fontsample: no such font file: " + download);

        AppSettingsRegistry.SaveOutputFile(args[1]);
        AppSettingsRegistry.SaveSelection(fontName, pointSize, charOffset, symbolSet);
        AppSettingsRegistry.SavePdlOptions("PCLXL", paper, type, orientation, unused, asStream, controls);
        AppSettingsRegistry.SaveFontOptions(unused, variant, pitch, pitch, mode, fontSymbolSet, download);

        string symbolSetName = RecordStreamWriter.SymbolSetIdToName(symbolSet);
        int result = Run(() =>
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(args[1])))
            {
                // downloadFont is passed twice, and the file name is passed only when a font is
                // downloaded.
                RecordStreamWriter.WriteSectionWithFlags(writer, paper, type, orientation, asStream, controls, fontName,
                    "PCL XL font sample", symbolSet, fontName, symbolSetName, charOffset, pointSize, downloadFont, downloadFont,
                    downloadFont ? download : string.Empty);
            }
            return 0;
        });
        if (result != 0)
            return result;
        Console.WriteLine("wrote " + args[1] + ": PCL XL font sample of " + fontName + ", symbol set " + symbolSetName +
            ", " + pointSize + " point, " + Page(paper, type, orientation) + ", form " + (asStream ? "as a stream" : "inline") +
            (controls ? ", with the control code rows" : string.Empty));
        return 0;
    }

    /// <summary>softfont: builds a PCL TrueType soft font from a TrueType
    /// font, prints its character log and exports its report, with the soft
    /// font tool's saved settings.</summary>
    private static int SoftFont(string[] args)
    {
        if (args.Length < 3)
            return Fail("softfont: give the TrueType file and the output file");

        string fontFile = null, outputFile = null, unused = null;
        int symbolSet = 0, format = 0, typeface = 0, directory = 0;
        bool bound = true, symbolCodes = false, typoMetrics = true, panose = true, usePdb = true;
        ulong complement = 0;
        SoftFontSettings.LoadFontOptions(ref fontFile, ref symbolSet, ref bound, ref symbolCodes, ref typoMetrics, ref complement);
        SoftFontSettings.LoadFormatOptions(ref format, ref panose);
        SoftFontSettings.LoadUserSettings(ref unused, ref typeface, ref usePdb);
        SoftFontSettings.LoadOutputFile(ref directory, ref outputFile);

        fontFile = args[1];
        outputFile = args[2];
        if (args.Length > 3)
            symbolSet = args[3].All(char.IsDigit) ? Number(args[3], ushort.MaxValue) : RecordStreamWriter.SymbolSetNameToId(args[3]);
        if (args.Length > 4)
            format = args[4] == "16" ? 1 : args[4] == "15" ? 0 : -1;
        bound = Arg(args, 5, bound, "bound", "unbound");
        symbolCodes = Arg(args, 6, symbolCodes, "symbol", "text");
        panose = Arg(args, 7, panose, "panose", "nopanose");
        if (format < 0)
            return Fail("softfont: the format is 15 or 16");
        if (symbolSet == 65535)
            return Fail("softfont: the symbol set is not a number and a letter (A-W), such as 19U");
        if (!File.Exists(fontFile))
            return Fail("softfont: no such file: " + fontFile);

        DumpFileReader reader = new DumpFileReader();
        // The font is opened before any settings are saved, so a file that is not TrueType leaves
        // them as they were.
        if (!reader.Open(fontFile, (ushort)symbolSet, symbolCodes))
            return Fail("softfont: " + fontFile + " is not a TrueType font");

        SoftFontSettings.SaveFontOptions(fontFile, symbolSet, bound, symbolCodes, typoMetrics, complement);
        SoftFontSettings.SaveFormatOptions(format, panose);
        SoftFontSettings.SaveOutputFile(directory, outputFile);

        ushort rangeEnd = 0, firstCode = 0, lastCode = 0, idLimit = 0, reserved = 0, scale = 0;
        bool hasDefault = false;
        reader.GetCodeRanges(ref rangeEnd, ref firstCode, ref lastCode, ref idLimit, ref reserved, ref scale, ref hasDefault);
        // A bound font always has 256 codes. An unbound one has rangeEnd + 1, so a rangeEnd of 500
        // gives 501.
        int codeCount = bound ? 256 : rangeEnd + 1;
        Console.WriteLine("font " + reader.FontName() + ": " + (idLimit + 1) + " glyphs, " + scale + " units per em, codes " +
            firstCode + " to " + lastCode + " in symbol set " + RecordStreamWriter.SymbolSetIdToName((ushort)symbolSet));

        DataTable log = DataTableRowBuilder.NewTable();
        DataTable details = new DataTable();
        details.Columns.Add("Item", typeof(string));
        details.Columns.Add("Value", typeof(string));
        details.Rows.Add("Font", reader.FontName());
        details.Rows.Add("Symbol set", RecordStreamWriter.SymbolSetIdToName((ushort)symbolSet));
        details.Rows.Add("Format", format == 1 ? "16" : "15");

        int result = Run(() =>
        {
            bool warnings = false;
            string output = outputFile;
            bool written = new RecordFileWriter(log, reader).Export(ref output, symbolCodes, format == 1, typoMetrics,
                !bound, panose, false, codeCount, (ushort)symbolSet, (ushort)typeface, complement, new byte[0], ref warnings);
            foreach (DataRow row in log.Rows)
                Console.WriteLine(string.Join(" ", row.ItemArray));
            // Fail returns 1, which Run passes on as the command's result.
            if (!written)
                return Fail("softfont: the soft font could not be written");
            Console.WriteLine("wrote " + output + (warnings ? ", with codes that have no glyph" : string.Empty));
            SoftFontReportExporter.ExportTables(details, log, output, fontFile, output + "_report");
            return 0;
        });
        // The reader's streams close once the step has returned, whatever it returned.
        reader.CloseStreams();
        return result;
    }

    /// <summary>symset: builds a PCL symbol set file (its map from a donor
    /// symbol set file, or each code to itself) and its report, with the
    /// symbol set tool's saved settings.</summary>
    private static int SymbolSet(string[] args)
    {
        if (args.Length < 3)
            return Fail("symset: give the output file and the symbol set");

        int firstCode = 0;
        bool hex = false, bound = true, invisible = true, use = false, range = true, rangeDefault = false;
        string donor = null, outputFile = null;
        // These are the defaults used when nothing is saved: flags 1 and codes up to 255.
        ulong flags = 1, lastCode = 255;
        SymbolSetSettings.LoadSettings(ref firstCode, ref hex, ref donor);
        SymbolSetSettings.LoadFlags(ref bound, ref invisible, ref use, ref range, ref rangeDefault, ref flags, ref lastCode, ref outputFile);

        outputFile = args[1];
        ushort setId = args[2].All(char.IsDigit) ? (ushort)Number(args[2], ushort.MaxValue) : RecordStreamWriter.SymbolSetNameToId(args[2]);
        firstCode = Arg(args, 3, firstCode);
        // The last code is the argument, else the saved value, with a saved 0 meaning 255.
        lastCode = args.Length > 4 ? (ulong)Number(args[4]) : lastCode == 0 ? 255 : lastCode;
        donor = Arg(args, 5, donor);
        hex = Arg(args, 6, hex, "hex", "decimal");
        if (setId == 65535)
            return Fail("symset: the symbol set is not a number and a letter (A-W), such as 19U");
        // After this check first <= last <= 255, and first is never negative, so count below is 1
        // to 256.
        if ((int)lastCode > 255 || firstCode > (int)lastCode)
            return Fail("symset: the codes must run from first to last within 0 to 255");
        // As in fontsample, a missing saved donor becomes none, and a missing given one is an
        // error.
        if (args.Length <= 5 && !File.Exists(donor))
            donor = "none";
        if (donor != "none" && !File.Exists(donor))
            return Fail("symset: no such donor symbol set file: " + donor);

        SymbolSetSettings.SaveSettings(firstCode, hex, donor);
        SymbolSetSettings.SaveFlags(bound, invisible, use, range, rangeDefault, flags, lastCode, outputFile);

        // Each code maps to itself unless a donor file replaces the map.
        ushort[] map = new ushort[256];
        for (int code = 0; code < 256; code++)
            map[code] = (ushort)code;
        // count = last - first + 1, so codes 32 to 126 give 95.
        ushort first = (ushort)firstCode, last = (ushort)lastCode, count = (ushort)(last - first + 1);

        Console.WriteLine("symbol set " + RecordStreamWriter.SymbolSetIdToName(setId) + " (" + setId + "), codes " +
            first + " to " + last + ", mapped " + (donor == "none" ? "each to itself" : "as in " + donor));
        return Run(() =>
        {
            ushort donorSetId = 0;
            if (donor != "none" && !FontFileReader.LoadFontFile(donor, ref donorSetId, ref map))
                return Fail("symset: the donor symbol set file could not be read");
            // outputFile goes by ref, and the report below uses the name that comes back.
            if (!new FontFileWriter().WriteFont(ref outputFile, bound, invisible, setId, first, last, flags, map))
                return Fail("symset: the symbol set file could not be written");
            TextReportWriter.Export(outputFile, setId, map, first, last, count, flags, bound, invisible, hex);
            Console.WriteLine("wrote " + outputFile + " and its report");
            return 0;
        });
    }

    /// <summary>traymap: writes a page from each chosen tray, with the tray
    /// map tool's saved settings.</summary>
    private static int TrayMap(string[] args)
    {
        if (args.Length < 2)
            return Fail("traymap: no output file given\n" + Tables());

        int paper = 0, type = 0, orientation = 0, plex = 0;
        bool macro = true;
        // There is one slot per tray id from 0 to the largest, so an id indexes the array
        // directly.
        bool[] trays = new bool[TrayTable.GetMaxId() + 1];
        TrayMapSettings.LoadSettings("PCL", ref paper, ref type, ref orientation, ref plex, ref macro, TrayTable.GetMaxId(), ref trays);
        paper = Arg(args, 2, paper);
        type = Arg(args, 3, type);
        orientation = Arg(args, 4, orientation);
        macro = Arg(args, 5, macro, "macro", "inline");
        if (args.Length > 6)
        {
            // A trays argument replaces the saved choice entirely, and none clears it.
            trays = new bool[TrayTable.GetMaxId() + 1];
            if (args[6] != "none")
            {
                foreach (string tray in args[6].Split(','))
                {
                    int id = Number(tray);
                    // The id is checked before indexing. Number has already refused negatives, and
                    // a repeated id just sets its slot again.
                    if (id > TrayTable.GetMaxId())
                        return Fail("traymap: tray " + id + " is not between 0 and " + TrayTable.GetMaxId());
                    trays[id] = true;
                }
            }
        }
        if (paper >= PaperTable.GetCount() || type >= KindTable.GetCount() || orientation >= FontMetrics.GetCount())
            return Fail("traymap: an index is past the end of its table\n" + Tables());

        TrayMapSettings.SaveSettings("PCL", paper, type, orientation, plex, macro, TrayTable.GetMaxId(), trays);
        // The folder is taken from the full path, so a bare file name saves the current folder.
        TrayMapSettings.SaveLastFolder(Path.GetDirectoryName(Path.GetFullPath(args[1])));

        int count = 0;
        string chosen = string.Empty;
        for (int i = 0; i <= TrayTable.GetMaxId(); i++)
        {
            if (trays[i])
            {
                count++;
                chosen += (chosen.Length == 0 ? string.Empty : ",") + i;
            }
        }

        using (BinaryWriter writer = new BinaryWriter(File.Create(args[1])))
        {
            BinaryTableWriter.WriteTable(writer, count, paper, type, orientation, macro, trays);
        }
        Console.WriteLine("wrote " + args[1] + ": PCL tray map, " + Page(paper, type, orientation) + ", trays " +
            (count == 0 ? "none" : chosen) + ", frame " + (macro ? "as a macro" : "inline"));
        return 0;
    }

    /// <summary>analyse: reports what each sequence, command or operator
    /// in a print file means, with the saved analysis options.</summary>
    private static int Analyse(string[] args)
    {
        if (args.Length < 2)
            return Fail("analyse: no print file given");
        if (!File.Exists(args[1]))
            return Fail("analyse: no such file: " + args[1]);

        ParseOptions options = new ParseOptions();
        Codes.ParseKind order = Codes.ParseKind.ByName;
        bool counts = false, byLevel = false, export = false;
        options.LoadCountsOptions(ref order, ref counts, ref byLevel);
        // Options follow the file in any order, and a later word overrides an earlier one of the
        // same kind.
        for (int i = 2; i < args.Length; i++)
        {
            if (args[i] == "hex" || args[i] == "decimal")
                options.StoreOffsetFormat(args[i] == "hex" ? Codes.CellStyle.Hexadecimal : Codes.CellStyle.Decimal, options.IsEnabled());
            else if (args[i] == "counts" || args[i] == "nocounts")
                counts = args[i] == "counts";
            else if (args[i] == "export")
                export = true;
            else if (args[i] == "pcl" || args[i] == "pjl" || args[i] == "pclxl" || args[i] == "hpgl2")
                StartIn(options, (Codes.LanguageKind)Enum.Parse(typeof(Codes.LanguageKind), args[i], true));
            else
                return Fail("analyse: unknown option: " + args[i]);
        }
        options.StoreCountsOptions(order, counts, byLevel);

        DataTable table = ReportWriter.NewTable(false);
        bool bad;
        using (FileStream input = File.OpenRead(args[1]))
        {
            // An empty file is refused before any analysis.
            if (input.Length == 0)
                return Fail("analyse: the file is empty: " + args[1]);
            bad = new OutputSink(OutputSink.OutputMode.Compatibility).Analyse(input, options, table);
        }
        options.SaveState();

        Console.WriteLine("offsets: " + options.GetOffsetFormat());
        foreach (DataRow row in table.Rows)
            Console.WriteLine(Columns(row.ItemArray));
        Console.WriteLine(table.Rows.Count + " rows; " + (bad ? "the file holds errors" : "no errors"));

        DataTable countTable = AnalysisCounts.GetTable(order, byLevel);
        if (counts)
        {
            Console.WriteLine("counts (level, item, count):");
            foreach (DataRow row in countTable.Rows)
                Console.WriteLine(Columns(row.ItemArray));
        }

        if (!export)
            return 0;
        long size = new FileInfo(args[1]).Length;
        Console.WriteLine("exporting the report" + (counts ? " and the counts" : string.Empty));
        return Run(() =>
        {
            AnalysisReportExporter.Save(PCLParaphernalia.ToolPrnAnalyse.ReportTableFormat.PC, table, args[1], size);
            if (counts)
                AnalysisReportExporter.Save(PCLParaphernalia.ToolPrnAnalyse.ReportTableFormat.PU, countTable, args[1], size);
            return 0;
        });
    }

    /// <summary>
    /// Only the starting language changes; the rest of the format is loaded and stored back as it
    /// was.
    /// </summary>
    private static void StartIn(ParseOptions options, Codes.LanguageKind start)
    {
        Codes.LanguageKind language = Codes.LanguageKind.PCL;
        Codes.ByteOrder byteOrder = Codes.ByteOrder.None;
        Codes.CellStyle style = Codes.CellStyle.Hexadecimal;
        int startOffset = 0, endOffset = -1, currentOffset = 0;
        options.LoadFormat(ref language, ref byteOrder, ref style, ref startOffset, ref endOffset, ref currentOffset);
        options.StoreFormat(start, byteOrder, style, startOffset, endOffset);
    }

    private static string Columns(object[] values)
    {
        // These are the widths of the first three columns. The fourth and later are not padded,
        // and TrimEnd drops the trailing padding.
        int[] widths = { 12, 24, 20 };
        string line = string.Empty;
        for (int i = 0; i < values.Length; i++)
            line += i < widths.Length ? values[i].ToString().PadRight(widths[i]) + " " : values[i].ToString();
        return line.TrimEnd();
    }

    private static string ReadbackTables()
    {
        string text = "pcl entity:";
        for (int i = 0; i < ItemCatalog.GetCount(); i++)
            text += " " + i + "=" + ItemCatalog.GetName(i);
        text += "\npcl location:";
        for (int i = 0; i < TextFormatter.GetCount(); i++)
            text += " " + i + "=" + TextFormatter.GetName(i);
        text += "\npjl info category:";
        for (int i = 0; i < LookupTable.GetEntryCount(); i++)
            text += " " + i + "=" + LookupTable.GetEntryName(i);
        text += "\npjl variable:";
        for (int i = 0; i < PjlVariableTable.GetCount(); i++)
            text += " " + i + "=" + PjlVariableTable.GetName(i);
        return text;
    }

    /// <summary>readback: writes a PCL or PJL status readback request,
    /// sends it to the printer and prints the reply (and saves it to the
    /// report file), with the readback tool's saved settings.</summary>
    private static int Readback(string[] args)
    {
        string language = Arg(args, 1, string.Empty);
        // At least the language, the command or entity, and one more index are needed.
        if ((language != "pcl" && language != "pjl") || args.Length < 4)
            return Fail("readback: give pcl <entity> <location> or pjl <command> <category or variable>\n" + ReadbackTables());

        int languageIndex = 0, entity = 0, location = 0, command = 0, category = 0, variable = 0, targetIndex = 0, port = 0;
        string requestFile = null, address = null, reportFile = null;
        // save counts only as the sixth argument after the command.
        bool save = args.Length > 6 && args[6] == "save";
        AppSettings.LoadRequest(ref languageIndex, ref requestFile);
        AppSettings.LoadPclRequest(ref entity, ref location);
        AppSettings.LoadPjlRequest(ref command, ref category, ref variable);
        TargetSettings.LoadTargetIndex(ref targetIndex);
        TargetSettings.LoadEndpoint(ref address, ref port);
        address = Arg(args, 4, address);
        port = Arg(args, 5, port);

        MemoryStream request = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(request);
        if (language == "pcl")
        {
            // In the saved request, 0 stands for PCL and 1 for PJL.
            languageIndex = 0;
            entity = Number(args[2]);
            location = Number(args[3]);
            if (entity >= ItemCatalog.GetCount() || location >= TextFormatter.GetCount())
                return Fail("readback: an index is past the end of its table\n" + ReadbackTables());
            TextLineWriter.WriteLine(writer, entity, location);
        }
        else
        {
            languageIndex = 1;
            TextHelper.ReadbackCommand kind;
            // None parses but is not a command, so it is refused.
            if (!Enum.TryParse(args[2], true, out kind) || kind == TextHelper.ReadbackCommand.None)
                return Fail("readback: the PJL command must be info, inquire or dinquire");
            command = (int)kind;
            // Only one of category and variable comes from the argument, and the other keeps its
            // saved value. Both are checked, so a saved value past its table also fails.
            if (kind == TextHelper.ReadbackCommand.Info)
                category = Number(args[3]);
            else
                variable = Number(args[3]);
            if (category >= LookupTable.GetEntryCount() || variable >= PjlVariableTable.GetCount())
                return Fail("readback: an index is past the end of its table\n" + ReadbackTables());
            LabelWriter.WriteEntryLine(writer, kind, category, variable);
        }
        // Flushed so that ToArray sees every byte written.
        writer.Flush();

        AppSettings.SaveRequest(languageIndex, requestFile);
        AppSettings.SavePclRequest(entity, location);
        AppSettings.SavePjlRequest(command, category, variable);
        TargetSettings.SaveEndpoint(targetIndex, address, port);

        byte[] bytes = request.ToArray();
        File.WriteAllBytes(requestFile, bytes);
        Console.WriteLine("request (" + bytes.Length + " bytes, written to " + requestFile + "): " +
            string.Concat(bytes.Select(b => b < 0x20 || b > 0x7e ? "<" + b.ToString("X2") + ">" : ((char)b).ToString())));
        Console.WriteLine("sending it to " + address + ":" + port);

        // The reply is cut at 64 KiB, the buffer length passed as the limit.
        byte[] reply = new byte[65536];
        int replyLength = 0;
        // Rewound so the request is read from its start.
        request.Position = 0;
        int result = Run(() => SocketHelper.SendAndReceive(new BinaryReader(request), address, port, reply.Length,
            ref reply, ref replyLength, language == "pjl"));
        if (result != 0)
            return result;
        // ASCII decoding turns bytes above 127 into '?'.
        string replyText = System.Text.Encoding.ASCII.GetString(reply, 0, replyLength);
        Console.WriteLine("reply (" + replyLength + " bytes):\n" + replyText);
        if (!save)
            return 0;

        AppSettings.LoadOutputFile(ref reportFile);
        return Run(() =>
        {
            // The TextBox is a WPF control, and creating it needs the STA thread that Main sets.
            System.Windows.Controls.TextBox box = new System.Windows.Controls.TextBox();
            box.Text = replyText;
            TextBoxExporter.Save(box, ref reportFile);
            AppSettings.SaveOutputFile(reportFile);
            Console.WriteLine("saved the reply to " + reportFile);
            return 0;
        });
    }

    /// <summary>send: sends a print file to the target printer.</summary>
    private static int Send(string[] args)
    {
        if (args.Length < 2)
            return Fail("send: no print file given");
        if (!File.Exists(args[1]))
            return Fail("send: no such file: " + args[1]);

        int targetIndex = 0, port = 0;
        string address = string.Empty;
        TargetSettings.LoadTargetIndex(ref targetIndex);
        TargetSettings.LoadEndpoint(ref address, ref port);
        address = Arg(args, 2, address);
        port = Arg(args, 3, port);
        TargetSettings.SaveEndpoint(targetIndex, address, port);

        using (BinaryReader reader = new BinaryReader(File.OpenRead(args[1])))
        {
            Console.WriteLine("sending " + args[1] + " (" + reader.BaseStream.Length +
                " bytes) to " + address + ":" + port);
            return Run(() => SocketHelper.SendFile(reader, address, port));
        }
    }

    /// <summary>Runs a step that names WPF types: under Mono such a method
    /// cannot be loaded, which is said and not hidden.</summary>
    private static int Run(Func<int> step)
    {
        try
        {
            // The step runs as a separate lambda, so its WPF types are loaded only when it is
            // compiled, which happens inside this try. Only a missing assembly whose name starts
            // with Presentation is caught. Other exceptions pass through, and argument errors go
            // on to Main.
            return step();
        }
        catch (FileNotFoundException e) when (e.FileName != null && e.FileName.StartsWith("Presentation"))
        {
            return Fail("this step uses WPF (" + e.FileName + "), which does not run here");
        }
    }

    private static int Fail(string message)
    {
        // Messages go to standard error, and 1 becomes the exit code.
        Console.Error.WriteLine(message);
        return 1;
    }
}
