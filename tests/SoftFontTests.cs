using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The TrueType reader and the soft font's segments, on a real
/// TrueType font (Debian's fonts-dejavu-core).</summary>
public class SoftFontTests
{
    /// <summary>
    /// The tests need this font installed at this path; the counts and glyph checks below hold for
    /// this font only.
    /// </summary>
    private const string Font = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

    private static DumpFileReader Open()
    {
        DumpFileReader reader = new DumpFileReader();
        // 629 is the symbol set the reader is opened with; the header written below carries the
        // same value as 0x0275.
        Assert.True(reader.Open(Font, 629, false));
        return reader;
    }

    [Fact]
    public void ReadsTheCountsAndTheCharacterMap()
    {
        DumpFileReader reader = Open();
        ushort rangeEnd = 0, first = 0, last = 0, idLimit = 0, reserved = 0, scale = 0, mapped = 0, id = 0;
        bool hasDefault = false;
        reader.GetCodeRanges(ref rangeEnd, ref first, ref last, ref idLimit, ref reserved, ref scale, ref hasDefault);

        Assert.Equal(new[] { 32, 255, 2048 }, new int[] { first, last, scale });
        Assert.True(idLimit > 3000 && hasDefault && rangeEnd > 0xf000);
        // Code 0x80 maps through the symbol set to the euro sign, 0x20AC.
        Assert.True(reader.TryGetGlyph(0x80, ref mapped, ref id));
        Assert.Equal(0x20ac, mapped);
        // An unmapped code returns false and sets the mapped value to 0xFFFF.
        Assert.False(reader.TryGetGlyph(0x81, ref mapped, ref id));
        Assert.Equal(0xffff, mapped);
        reader.CloseStreams();
    }

    [Fact]
    public void ReadsSimpleAndCompositeGlyphs()
    {
        DumpFileReader reader = Open();
        ushort mapped = 0, a = 0, aAcute = 0, width = 0, height = 0;
        short left = 0, top = 0;
        uint offset = 0, length = 0;
        bool composite = true;
        reader.TryGetGlyph(0x41, ref mapped, ref a);
        reader.TryGetGlyph(0xc1, ref mapped, ref aAcute);

        reader.GetGlyphDetails(a, ref width, ref height, ref left, ref top, ref offset, ref length, ref composite);
        Assert.False(composite || reader.IsComposite(a));
        Assert.True(width > 1000 && height > 1000 && length > 10);
        byte[] data = null;
        // In TrueType the first two glyph bytes are the big-endian contour count, which is
        // positive for a simple glyph.
        reader.ReadBytes((int)offset, 2, ref data);
        Assert.True(data[0] * 256 + data[1] > 0);

        reader.GetGlyphDetails(aAcute, ref width, ref height, ref left, ref top, ref offset, ref length, ref composite);
        Assert.True(composite && reader.IsComposite(aAcute));

        // The downloaded marks start clear, are set per glyph, and ClearDownloaded resets them
        // all.
        Assert.False(reader.IsDownloaded(a));
        reader.MarkDownloaded(a);
        Assert.True(reader.IsDownloaded(a));
        reader.ClearDownloaded();
        Assert.False(reader.IsDownloaded(a));
        reader.CloseStreams();
    }

    [Fact]
    public void RefusesAFileThatIsNotATrueTypeFont()
    {
        string file = Path.GetTempFileName();
        // The file has enough bytes for a table directory but no TrueType signature.
        File.WriteAllText(file, "not a font, but long enough to hold a table directory");
        Assert.False(new DumpFileReader().Open(file, 629, false));
        File.Delete(file);
    }

    [Fact]
    public void WritesAFontHeaderAndACharacterThatTheAnalysisReads()
    {
        DumpFileReader reader = Open();
        string file = Path.GetTempFileName();
        BinaryWriter writer = null;
        Stream stream = null;
        ExportWriter export = new ExportWriter();
        export.LoadSource(reader);
        export.OpenSaveFile(ref file, false, ref writer, ref stream);

        byte[] header = new byte[72];
        // Bytes 0 and 1 hold the header length, big-endian 72, which is the array's size.
        header[1] = 72;
        header[2] = 15;
        header[3] = 2;
        header[14] = 0x02;
        header[15] = 0x75;
        // First and last code, 32 and 255, match the font's range.
        header[37] = 32;
        header[39] = 255;
        header[64] = 0x08;
        header[70] = 1;
        // The checksum covers header bytes from offset 64 on, wrapping as a byte. The trailer (256
        // - sum) % 256 brings the total to 0 mod 256; a sum of 9 gives 247.
        byte checksum = (byte)header.Skip(64).Sum(b => b);
        // Declared size is the 72 header bytes, the record set block, and the 2 trailer bytes. The
        // flags must match the ones passed to WriteRecordSet.
        BinaryFormat.WriteFontHeader(writer, (uint)(72 + export.CalculateBlockLength(false, false, true, false, true, false, 0) + 2));
        export.WriteBytes(72, header);
        Assert.True(export.WriteRecordSet(false, false, true, false, true, false, 0, new byte[0], new byte[10], ref checksum));
        export.WriteBytes(2, new byte[] { 0, (byte)((256 - checksum) % 256) });

        ushort mapped = 0, id = 0, width = 0, height = 0;
        short left = 0, top = 0;
        uint offset = 0, length = 0;
        bool composite = false;
        reader.TryGetGlyph(0x41, ref mapped, ref id);
        reader.GetGlyphDetails(id, ref width, ref height, ref left, ref top, ref offset, ref length, ref composite);
        byte[] glyph = null;
        reader.ReadBytes((int)offset, (int)length, ref glyph);
        byte sum = 0;
        BinaryFormat.WriteCharCode(writer, 0x41);
        // Data size is 4 descriptor bytes, 4 bytes of length and ID, the glyph, and 2 trailer
        // bytes.
        BinaryFormat.WriteCharData(writer, (ushort)(10 + length));
        export.WriteBytes(4, new byte[] { 15, 0, 2, 15 });
        // The glyph checksum starts after the 4 descriptor bytes. It covers the big-endian 4 +
        // length and glyph ID, then the glyph bytes.
        export.WriteBytesWithChecksum(4, new byte[] { (byte)((4 + length) >> 8), (byte)(4 + length), (byte)(id >> 8), (byte)id }, ref sum);
        export.WriteBytesWithChecksum((int)length, glyph, ref sum);
        export.WriteBytes(2, new byte[] { 0, (byte)((256 - sum) % 256) });
        // The stream is closed before the file is read back, so every byte is on disk.
        stream.Close();
        reader.CloseStreams();

        bool bad;
        var rows = Report.Analyse(File.ReadAllBytes(file), out bad);
        File.Delete(file);

        Assert.False(bad);
        Report.HasInOrder(rows, "Font header descriptor", "Format||TrueType", "PA: PANOSE description",
            "GT: global TrueType data", "Table tag|gdir", "Table tag|head", "Table tag|hmtx", "Table tag|prep",
            "GC: galley characters", "Default galley character|0xFFFF", "Null segment", "Checksum|trailer",
            "Character code: 65", "Format||TrueType", "Glyph ID||" + id, "TrueType glyph data", "Checksum|trailer");
        Assert.DoesNotContain(rows, row => row.Contains("unknown") || row.Contains("Error"));
    }
}
