using Xunit;

/// <summary>The analysis of PJL, and of the PML that PJL lines carry.</summary>
public class PjlAnalysisTests
{
    private static readonly string Esc = Report.Esc;

    private static string Line(string hex) => "@PJL DMINFO ASCIIHEX=\"" + hex + "\"\r\n";

    [Fact]
    public void ReadsCommandsAndEntersTheirLanguage()
    {
        bool bad;
        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X@PJL\r\n@PJL SET COPIES=2\r\n@PJL EOJ\r\n@PJL ENTER LANGUAGE = PCL\r\n" + Esc + "E"), out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "PJL Command|@PJL|[0x0D][0x0A]", "@PJL SET| COPIES=2", "@PJL EOJ",
            "@PJL ENTER| LANGUAGE = PCL", "Language: PCL", "Printer reset");
    }

    [Fact]
    public void DecodesAPmlRequestAndReplyFieldByField()
    {
        string request = "00" + "0005" + "0101030601";
        string reply = "80" + "00" + "0005" + "0101030601" + "1007" + "0115" + "5265616479";

        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X" + Line(request) + Line(reply)));

        Report.HasInOrder(rows, "PML Request|0x00|action: Get request", "PML Type|0x0005|type: object identifier, length 5",
            "PML Value|0x010103...|1.1.3.6.1", "PML Reply|0x80|action: Get reply", "PML Outcome|0x00|outcome: OK",
            "PML Value|0x010103...|1.1.3.6.1", "PML Type|0x1007|type: string, length 7", "PML Symbol Set|0x0115|277 (8U)",
            "PML Value|0x526561...|Ready");
    }

    [Fact]
    public void ReadsAPmlStringTooShortForItsSymbolSet()
    {
        string request = "00" + "0005" + "0101030601" + "1000" + "0005" + "0101030602";
        string reply = "80" + "00" + "0005" + "0101030601" + "1001" + "41";

        bool bad;
        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X" + Line(request) + Line(reply)), out bad);

        Assert.False(bad);
        Assert.DoesNotContain(rows, row => row.Contains("PML Symbol Set"));
        Report.HasInOrder(rows, "PML Type|0x1000|type: string, length 0", "PML Value|0x010103...|1.1.3.6.2",
            "PML Type|0x1001|type: string, length 1", "PML Value|0x41|A");
    }

    [Fact]
    public void ReportsAPmlItemOfABadLength()
    {
        bool bad;
        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X" + Line("00" + "0009" + "0101")), out bad);

        Assert.True(bad);
        Assert.Contains(rows, row => row.Contains("A PML item runs past the end of the data"));
    }

    [Fact]
    public void LeavesPmlAloneWhenItsOptionIsOff()
    {
        ParseOptions options = new ParseOptions();
        options.StorePmlOptions(true, false, false);

        bool bad;
        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X" + Line("00" + "0009")), out bad, options);

        Assert.False(bad);
        Assert.DoesNotContain(rows, row => row.Contains("PML"));
    }
}
