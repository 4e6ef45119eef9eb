using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>The sequences of a symbol set file, read back through the
/// analysis.</summary>
public class SymbolSetTests
{
    [Fact]
    public void WritesASymbolSetThatTheAnalysisReadsEntryByEntry()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // The first two bytes are the header length, 18. Then 0x0275 (629), format 3, and first
        // and last code, 65 and 67.
        List<byte> header = new List<byte> { 0, 18, 0x02, 0x75, 3, 2, 0, 65, 0, 67, 0, 0, 0, 0, 0, 0, 0, 1 };
        BinaryFormat.WriteSymbolSetId(writer, 629);
        // 18 header bytes plus 6 bytes of entries give the 24 in the expected row.
        BinaryFormat.WriteSymbolSetDefinition(writer, (ushort)(header.Count + 6));
        writer.Write(header.ToArray());
        // Codes 65 to 67 each take one big-endian 16-bit entry; 0xFFFF marks a code that is not
        // mapped.
        writer.Write(new byte[] { 0, 0x41, 0xff, 0xff, 0x20, 0xac });
        BinaryFormat.WriteSymbolSetControl(writer, true);
        writer.Flush();

        bool bad;
        var rows = Report.Analyse(stream.ToArray(), out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "<Esc>*c629R|Symbol set ID code: 629", "<Esc>(f24W|Define symbol set: 24 bytes",
            "Symbol set definition", "Symbol set|0x0275|629 = 19U", "Format|0x03|3: Unicode", "First code|0x0041|65",
            "Last code|0x0043|67", "Character requirements|index|Unicode symbol index", "Code 65|0x0041|65",
            "Code 66|0xFFFF|not mapped", "Code 67|0x20AC|8364", "<Esc>*c5S|Symbol set control: make the current symbol set permanent");
    }

    [Fact]
    public void TakesASymbolSetNameOnlyAsANumberAndALetter()
    {
        // A name that isn't a number followed by a letter yields 65535.
        Assert.Equal(65535, RecordStreamWriter.SymbolSetNameToId("1xU"));
    }
}
