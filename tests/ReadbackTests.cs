using System.IO;
using System.Linq;
using Xunit;

/// <summary>The status readback requests.</summary>
public class ReadbackTests
{
    private static string Request(System.Action<BinaryWriter> write)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        write(writer);
        writer.Flush();
        return new string(stream.ToArray().Select(b => (char)b).ToArray());
    }

    [Fact]
    public void WritesPclRequests()
    {
        Assert.Equal("\u001b*s4t0u3I", Request(w => TextLineWriter.WriteLine(w, 3, 3)));
        Assert.Equal("\u001b*s1M", Request(w => TextLineWriter.WriteLine(w, 5, 3)));
        Assert.Equal(string.Empty, Request(w => TextLineWriter.WriteLine(w, ItemCatalog.GetCount(), 0)));
    }

    [Fact]
    public void WritesPjlRequests()
    {
        Assert.Equal("@PJL INFO PAGECOUNT\r\n", Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.Info, 4, 0)));
        Assert.Equal("@PJL INQUIRE COPIES\r\n", Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.Inquire, 0, 0)));
        Assert.Equal("@PJL DINQUIRE LPARM:PCL SYMSET\r\n", Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.Dinquire, 0, 16)));
        Assert.Equal("@PJL INQUIRE LPARM:POSTSCRIPT PRTPSERRS\r\n", Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.Inquire, 0, 17)));
        Assert.Equal(string.Empty, Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.Info, LookupTable.GetEntryCount(), 0)));
        Assert.Equal(string.Empty, Request(w => LabelWriter.WriteEntryLine(w, TextHelper.ReadbackCommand.None, 0, 0)));
    }
}
