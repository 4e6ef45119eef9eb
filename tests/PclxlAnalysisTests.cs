using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The analysis of PCL XL (little-endian binding), with its
/// embedded data and soft fonts.</summary>
public class PclxlAnalysisTests
{
    private static readonly string Esc = Report.Esc;
    private const string Header = ") HP-PCL XL;2;0\n";

    private static byte[] UByte(byte value, byte attribute) => new byte[] { 0xc0, value, 0xf8, attribute };

    private static byte[] UInt16(int value, byte attribute) => new byte[] { 0xc1, (byte)value, (byte)(value >> 8), 0xf8, attribute };

    private static byte[] Text(string text, byte attribute) =>
        new byte[] { 0xc8, 0xc1, (byte)text.Length, (byte)(text.Length >> 8) }
            .Concat(text.Select(c => (byte)c)).Concat(new byte[] { 0xf8, attribute }).ToArray();

    private static byte[] Embedded(byte[] data) => new byte[] { 0xfb, (byte)data.Length }.Concat(data).ToArray();

    private static byte[] Job(params object[] parts) =>
        Report.Bytes(new object[] { Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n", Header, new byte[] { 0x41 } }.Concat(parts)
            .Concat(new object[] { new byte[] { 0x42 }, Esc + "%-12345X" }).ToArray());

    [Fact]
    public void ReadsAttributesOfEachDataTypeByName()
    {
        byte[] real = BitConverter.GetBytes(12.5f);
        byte[] page = Report.Bytes(UByte(1, 0x28), UByte(2, 0x25), new byte[] { 0x43 },
            new byte[] { 0xd3, 100, 0, 200, 0, 0xf8, 0x4c, 0x6b },
            new byte[] { 0xc5 }, real, new byte[] { 0xf8, 0xa6 },
            new byte[] { 0xcb, 0xc0, 3, 1, 0, 2, 0, 0xfd, 0xff, 0xf8, 0xaf },
            Text("Hi", 0xab), new byte[] { 0xa8, 0x44 });

        bool bad;
        var rows = Report.Analyse(Job(page), out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "PCL XL Stream Header", "ubyte", "eLandscapeOrientation", "Orientation",
            "eA4Paper", "MediaSize", "BeginPage", "sint16_xy", "100 200", "Point", "SetCursor",
            "real32", "12.5", "CharSize", "sint16_array", "( 1 2 -3 )", "XSpacingData",
            "ubyte_array", "\"Hi\"", "TextData", "Text", "EndPage");
    }

    [Fact]
    public void AnalysesAStreamInside()
    {
        byte[] stream = Report.Bytes(Header, new byte[] { 0x61, 0x60 });
        byte[] job = Job(Text("S1", 0x8b), new byte[] { 0x5b, 0xc2, (byte)stream.Length, 0, 0, 0, 0xf8, 0x8c, 0x5c },
            Embedded(stream), new byte[] { 0x5d });

        var rows = Report.Analyse(job);

        Report.HasInOrder(rows, "BeginStream", "ReadStream", "Embedded Stream data: " + stream.Length + " bytes",
            "1:0x00000000|PCL XL Stream Header", "1:0x00000010|PCL XL Operator|0x61|PushGS",
            "|PCL XL Operator|0x60|PopGS", "End of embedded Stream data", "EndStream");
    }

    [Fact]
    public void ReadsASoftFontAcrossTwoBlocks()
    {
        byte[] segments = { 0xff, 0xff, 0, 0, 0, 0 };
        byte[] fontHeader = new byte[] { 0, 0, 0x01, 0x15, 1, 0, 0, 1 }.Concat(segments).ToArray();
        byte[] glyph = Enumerable.Repeat((byte)0x55, 40).ToArray();
        byte[] character = new byte[] { 1, 0, 0, (byte)(glyph.Length + 4), 0, 3 }.Concat(glyph).ToArray();

        List<byte> job = Job(Text("F1", 0xa8), UByte(0, 0xa9), new byte[] { 0x4f },
            UInt16(fontHeader.Length, 0xa7), new byte[] { 0x50 }, Embedded(fontHeader), new byte[] { 0x51 },
            Text("F1", 0xa8), new byte[] { 0x52 }).ToList();
        job.RemoveRange(job.Count - 10, 10);
        int pad = 16384 - 20 - job.Count;
        job.AddRange(Enumerable.Repeat((byte)0x20, pad));
        job.AddRange(Report.Bytes(UInt16(65, 0xa2), UInt16(character.Length, 0xa3), new byte[] { 0x53 },
            Embedded(character), new byte[] { 0x54, 0x42 }, Esc + "%-12345X"));

        bool bad;
        var rows = Report.Analyse(job.ToArray(), out bad);

        Assert.False(bad);
        Report.HasInOrder(rows, "BeginFontHeader", "ReadFontHeader", "Embedded FontHeader data", "Font header format fields",
            "Format||PCL XL font", "|identifier|8U", "Null segment", "EndFontHeader", "BeginChar",
            "ReadChar", "Embedded FontChar data: 46 bytes", "Format||TrueType", "Class||TrueType class 0",
            "Character data size||44 bytes (header 4, data 40)", "Glyph ID||3", "TrueType glyph data", "EndChar");
    }

    [Fact]
    public void ReportsBadHeadersAndAnUnknownTag()
    {
        bool bad;
        var rows = Report.Analyse(Report.Bytes(Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n",
            "* HP-PCL XL;2;0\n", new byte[] { 0x41, 0xff, 0x42 }), out bad);

        Assert.True(bad);
        Report.HasInOrder(rows, "PCL XL Binding|0x2A|*** unknown ***", "Little-endian binding is assumed",
            "BeginSession", "PCLXL|0xFF|*** unknown tag ***", "EndSession");

        byte[] fontHeader = { 0, 0, 0x01, 0x15, 1, 0, 0, 1, 0x41, 0x50, 0, 0, 0, 100, 1, 2, 3, 4 };
        rows = Report.Analyse(Job(Text("F1", 0xa8), UByte(0, 0xa9), new byte[] { 0x4f }, UInt16(fontHeader.Length, 0xa7),
            new byte[] { 0x50 }, Embedded(fontHeader), new byte[] { 0x51 }), out bad);

        Assert.True(bad);
        Report.HasInOrder(rows, "Embedded FontHeader data", "The segment size (100) runs past the end of the header", "EndFontHeader");
    }
}
