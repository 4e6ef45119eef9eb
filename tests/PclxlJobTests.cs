using System.IO;
using Xunit;

/// <summary>The PCL XL test jobs, read back through the analysis.</summary>
public class PclxlJobTests
{
    private static byte[] Write(System.Action<BinaryWriter> job)
    {
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
            job(writer);
        return stream.ToArray();
    }

    [Fact]
    public void WritesAPrintAreaPageWithItsTemplateAsAStream()
    {
        byte[] job = Write(writer => PrintLayout.WriteLabelPage(writer, 2, 1, 1, "Area", true));

        bool bad;
        var rows = Report.Analyse(job, out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "@PJL JOB| NAME = \"Area\"", "LANGUAGE = PCLXL", "PCL XL Stream Header", "BeginSession",
            "OpenDataSource", "\"PCLParaphernaliaForm\"", "BeginStream", "Embedded Stream data", "LineRelPath",
            "\"Arial           \"", "SetFont", "End of embedded Stream data", "EndStream",
            "eLandscapeOrientation", "eA4Paper", "\"Plain\"", "MediaType", "BeginPage", "ExecStream", "PushGS", "PopGS",
            "\"A4\"", "Text", "PageAngle", "SetPageRotation", "EndPage", "RemoveStream", "EndSession");
        Assert.DoesNotContain(rows, row => row.Contains("unknown"));
    }

    [Theory]
    [InlineData(0, "ubyte_array", "\" !\"#$%&'()*+,-./\"")]
    [InlineData(0x100, "uint16_array", "\"[0x0100][0x0101][0x0102][0x0103]")]
    public void WritesAFontSampleInline(int offset, string type, string codes)
    {
        byte[] job = Write(writer => RecordStreamWriter.WriteSectionWithFlags(writer, 0, 0, 0, false, false,
            "Courier", "sample", 629, "Courier", "19U", offset, 10.0, false, false, string.Empty));

        bool bad;
        var rows = Report.Analyse(job, out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "@PJL JOB| NAME = \"\"", "BeginSession", "eLetterPaper", "BeginPage", "BeginRastPattern",
            "ReadRastPattern", "EndRastPattern", "\"Courier         \"", "FontName", "629", "SymbolSet", "83.33",
            "CharSize", "SetFont", type, codes, "TextData", "XSpacingData", "Text", "EndPage", "EndSession");
        Assert.DoesNotContain(rows, row => row.Contains("unknown") || row.Contains("BeginStream"));
    }

    [Fact]
    public void WritesTextAtALargePointSizeWithItsWholeAdvances()
    {
        byte[] run = Write(writer => OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.RegularGlyphWidths, 72, 0, 0, "AA"));

        var rows = Report.Analyse(Report.Bytes(Report.Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n", ") HP-PCL XL;2;0\n", run));

        Report.HasInOrder(rows, "\"AA\"", "TextData", "( 400 400 )", "XSpacingData", "Text");
    }

    [Fact]
    public void WritesAFontSampleFormAsAStream()
    {
        byte[] job = Write(writer => RecordStreamWriter.WriteSectionWithFlags(writer, 2, 0, 1, true, true,
            "Arial", "sample", 629, "Arial", "19U", 0, 12.0, false, false, string.Empty));

        bool bad;
        var rows = Report.Analyse(job, out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "BeginStream", "Embedded Stream data", "BeginRastPattern", "End of embedded Stream data",
            "EndStream", "BeginPage", "ExecStream", "\"[0x00][0x01][0x02][0x03]", "EndPage", "RemoveStream");
    }
}
