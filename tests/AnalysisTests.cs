using System.Linq;
using Microsoft.Win32;
using Xunit;

/// <summary>The analysis driver: languages, blocks, the end of the data,
/// and the options.</summary>
public class AnalysisTests
{
    private static readonly string Esc = Report.Esc;

    [Fact]
    public void FollowsTheLanguageThroughTheFile()
    {
        byte[] pclxl = Report.Bytes(") HP-PCL XL;2;0\n", new byte[] { 0xc0, 0x00, 0xf8, 0x86, 0x41, 0x42 });
        byte[] data = Report.Bytes(Esc + "%-12345X@PJL JOB\r\n@PJL ENTER LANGUAGE = PCL\r\n",
            Esc + "E" + Esc + "&l1O", Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n", pclxl,
            Esc + "%-12345X@PJL EOJ\r\n");

        bool bad;
        var rows = Report.Analyse(data, out bad);

        Assert.False(bad);
        // After the PCL XL part, the exit sequence must switch back through PCL to PJL, in this
        // order.
        Report.HasInOrder(rows, "Language: PJL", "@PJL JOB", "Language: PCL", "Printer reset",
            "Orientation: landscape", "Language: PJL", "Language: PCLXL", "eInch", "Measure",
            "BeginSession", "EndSession", "Language: PCL", "Universal Exit Language", "Language: PJL", "@PJL EOJ");
        Assert.DoesNotContain(rows, row => row.Contains("unknown") || row.Contains("Error"));
    }

    [Fact]
    public void JoinsASequenceSplitAcrossTwoBlocks()
    {
        // The 16380 filler bytes put the sequence at 0x3ffc, so it crosses offset 0x4000 (16384).
        byte[] data = Report.Bytes(new string('A', 16380), Esc + "&l26a1O");

        var rows = Report.Analyse(data);

        Assert.Contains("0x00003ffc|PCL Parameterised|<Esc>&l26a|Page size: A4", rows);
        // 0x4002 is 0x3ffc plus the 6 bytes of "<Esc>&l26a"; the continuation row has no type and
        // is indented.
        Assert.Contains("0x00004002||       1O|Orientation: landscape", rows);
    }

    [Fact]
    public void ShowsEachLineOfTextAtItsOwnOffset()
    {
        byte[] data = Report.Bytes(Esc + "%-12345X@PJL ENTER LANGUAGE=POSTSCRIPT\r\n%!PS\nshowpage\n",
            Esc + "EAB\rCD");

        var rows = Report.Analyse(data);

        // 0x29 = 41: the 9-byte "<Esc>%-12345X" plus the 32-byte PJL line. Each later offset adds
        // the length of the line before it.
        Report.HasInOrder(rows, "0x00000029|PostScript||%!PS", "0x0000002e|PostScript||showpage",
            "0x00000039|Text||AB", "0x0000003b|PCL Control Code|<CR>", "0x0000003c|Text||CD");
    }

    [Fact]
    public void ReportsAFileThatEndsInsideASequenceOrItsData()
    {
        bool bad;
        // The data ends before the sequence's closing character.
        var rows = Report.Analyse(Report.Bytes(Esc + "&l26a1"), out bad);

        Assert.True(bad);
        Assert.Contains(rows, row => row.Contains("End of data within PclComplex"));

        // "10W" announces 10 data bytes, but only 2 follow.
        rows = Report.Analyse(Report.Bytes(Esc + "E" + Esc + "*b10Wab"), out bad);

        Assert.True(bad);
        Assert.Contains(rows, row => row.Contains("The data ends after 2 of its 10 bytes"));
    }

    [Fact]
    public void OptionsSurviveASave()
    {
        ParseOptions options = new ParseOptions();
        options.StoreOffsetFormat(Codes.CellStyle.Decimal, false);
        options.StorePmlOptions(false, true, true);
        // SaveState writes to the real current-user registry, so a new instance reads back what
        // was stored.
        options.SaveState();

        ParseOptions loaded = new ParseOptions();
        bool listed = true, indexed = false, marked = false;
        loaded.LoadPmlOptions(ref listed, ref indexed, ref marked);
        Assert.Equal(Codes.CellStyle.Decimal, loaded.GetOffsetFormat());
        Assert.False(loaded.IsEnabled());
        Assert.Equal(new[] { false, true, true }, new[] { listed, indexed, marked });

        // Deleting the subtree after the checks lets later runs start from defaults; a new
        // instance then gets the default hexadecimal format.
        Registry.CurrentUser.DeleteSubKeyTree(StringTable.GetString(-207333890) + "\\PrnAnalyse");
        Assert.Equal(Codes.CellStyle.Hexadecimal, new ParseOptions().GetOffsetFormat());
    }
}
