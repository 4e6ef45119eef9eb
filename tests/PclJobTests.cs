using System.IO;
using Xunit;

/// <summary>The PCL test jobs, read back through the analysis.</summary>
public class PclJobTests
{
    private static byte[] Write(System.Action<BinaryWriter> job)
    {
        MemoryStream stream = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(stream))
            job(writer);
        return stream.ToArray();
    }

    [Theory]
    [InlineData(0, 0, "Page size: Letter", "Orientation: portrait", "215.9 mm = 8.50 inches")]
    [InlineData(2, 1, "Page size: A4", "Orientation: landscape", "296.9 mm = 11.69 inches")]
    [InlineData(14, 0, "Page size: double Japanese postcard", "Orientation: portrait", "148.0 mm = 5.83 inches")]
    public void WritesAPrintAreaPage(int paper, int orientation, string size, string orient, string width)
    {
        byte[] job = Write(writer => LabelPrinter.WriteLabel(writer, paper, 3, orientation, "Area", true));

        bool bad;
        var rows = Report.Analyse(job, out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "@PJL JOB| NAME = \"Area\"", "Macro control: start definition", "Fill rectangle: solid black",
            "Paper size:", "Macro control: stop definition", size, "\"Letterhead\"", orient, "Macro control: call",
            width, " mm = ", "|Area", "Form feed", "Macro control: delete macro ID", "@PJL EOJ");
        Assert.DoesNotContain(rows, row => row.Contains("unknown"));
    }

    [Fact]
    public void WritesATrayMapPagePerTray()
    {
        bool[] trays = new bool[TrayTable.GetMaxId() + 1];
        trays[1] = trays[4] = true;
        byte[] job = Write(writer => BinaryTableWriter.WriteTable(writer, 2, 2, 0, 1, false, trays));

        bool bad;
        var rows = Report.Analyse(job, out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "Page size: A4", "Orientation: landscape", "Paper source: main tray", "PCL tray map",
            "|1 of 2", "|A4", "|<not set>", "|Landscape", "|1", "Form feed",
            "Paper source: alternate tray", "|2 of 2", "|4", "Form feed", "@PJL EOJ");
        Assert.DoesNotContain(rows, row => row.Contains("unknown"));
    }

    [Fact]
    public void WritesOnePageWhenNoTrayIsChosen()
    {
        byte[] job = Write(writer => BinaryTableWriter.WriteTable(writer, 0, 0, 0, 0, true, new bool[TrayTable.GetMaxId() + 1]));

        var rows = Report.Analyse(job);

        Assert.DoesNotContain(rows, row => row.Contains("Paper source: "));
        Report.HasInOrder(rows, "Macro control: start definition", "Macro control: call", "|1 of 1", "|Letter", "|<not set>",
            "|Portrait", "|<not set>", "Form feed");
    }
}
