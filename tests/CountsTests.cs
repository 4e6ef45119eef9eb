using System.Data;
using System.Linq;
using Xunit;

/// <summary>The counts that the PCL XL analysis gathers.</summary>
public class CountsTests
{
    private static string[] Counts(bool byLevel)
    {
        // Each row is joined as "level|item|count".
        return AnalysisCounts.GetTable(Codes.ParseKind.ByName, byLevel).Rows.Cast<DataRow>()
            .Select(row => string.Join("|", row.ItemArray)).ToArray();
    }

    [Fact]
    public void CountsWhatTheAnalysisMeetsByNameAndLevel()
    {
        byte[] stream = Report.Bytes(") HP-PCL XL;2;0\n", new byte[] { 0x61, 0x60 });
        byte[] job = Report.Bytes(Report.Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n) HP-PCL XL;2;0\n",
            new byte[] { 0xc0, 0x00, 0xf8, 0x86, 0x20, 0x41, 0x20, 0x5c, 0xfb, (byte)stream.Length }, stream,
            new byte[] { 0x5d, 0x42 });

        Report.Analyse(job);

        Assert.Equal(new[]
        {
            "0|Attribute Measure|1", "0|Data type ubyte|1", "0|Operator BeginSession|1", "0|Operator EndSession|1",
            "0|Operator EndStream|1", "0|Operator ReadStream|1", "0|White space <SP>|2",
            "1|Operator PopGS|1", "1|Operator PushGS|1"
        }, Counts(true));
        // Without levels, the counts are merged under "all".
        Assert.Contains("all|Operator PopGS|1", Counts(false));

        // An analysis with no PCL XL leaves no counts, so the counts are not carried over from the
        // earlier analysis.
        Report.Analyse(Report.Bytes(Report.Esc + "E"));
        Assert.Empty(Counts(true));
    }
}
