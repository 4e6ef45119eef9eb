using System;
using System.Data;
using System.Text;

/// <summary>Decodes the binary data that follows PCL sequences, one method
/// for each kind. The whole of the data is decoded in one buffer: when it
/// runs past the end of the block, the ParseState token asks for the next
/// block to start at the data, and the decode is done from the token.</summary>
internal sealed class CommandDecoder
{
    private readonly FontHeaderParser fontHeaderParser;
    private readonly ASCIIEncoding ascii = new ASCIIEncoding();

    /// <summary>
    /// Set by Begin for the current decode and read by Field, Text, Word, Real, Error and Finish,
    /// so every public decode must call Begin before any of them.
    /// </summary>
    private DataTable table;
    private byte[] buffer;
    private int fileOffset;
    private int column;
    private int start;
    private int length;
    private Codes.CellStyle cellStyle;

    public CommandDecoder(FontHeaderParser fontHeaderParser)
    {
        this.fontHeaderParser = fontHeaderParser;
    }

    /// <summary>ESC&amp;n#W alphanumeric ID: an operation, then the string ID.</summary>
    public bool DecodeTypedField(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        // Begin returns false when it has moved the data to the next block; true is returned here
        // so that the caller goes on, with the block already used up.
        if (!Begin(Codes.StreamCommand.TypedField, "Alphanumeric ID", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 1;
        if (valid)
        {
            string[] operations =
            {
                "set current font ID to the string ID", "associate current font with the string ID",
                "select the string ID's font as primary", "select the string ID's font as secondary",
                "set current macro ID to the string ID", "associate current macro with the string ID"
            };
            // Operations 0 to 5 index the array; 20, 21 and 100 are the only others named, and any
            // other value makes the data invalid.
            int operation = buffer[start];
            string name = operation < operations.Length ? operations[operation]
                : operation == 20 ? "delete font association" : operation == 21 ? "delete macro association"
                : operation == 100 ? "select media type by name" : null;
            valid = name != null;
            Field(0, 1, "Operation", operation + (valid ? ": " + name : " (unknown)"));
            // With a 1-byte data the string ID is empty, and Text still writes one row for it.
            Text(1, length - 1, "String ID");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*l#W color lookup tables: a color space, two reserved
    /// bytes, then a table of 256 levels for each of the three primaries.</summary>
    public bool DecodeColorTable(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.Triplets, "Color lookup tables", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        // 3 header bytes plus 256 levels for each of 3 primaries gives 3 + 768 = 771, the only
        // length besides 0 that is valid.
        bool valid = length == 0 || length == 3 + 3 * 256;
        if (length >= 1)
            Field(0, 1, "Color space", ColorSpace(buffer[start]));
        // Only primaries whose 256 bytes are all present get a row: with 300 bytes, primary 1
        // needs 259 and fits, and primary 2 needs 515 and is left out.
        for (int primary = 0; primary < 3 && 3 + (primary + 1) * 256 <= length; primary++)
            Field(3 + primary * 256, 256, "Primary " + (primary + 1), "256 levels, " + buffer[start + 3 + primary * 256] + " to " + buffer[start + 2 + (primary + 1) * 256]);
        if (!valid)
            Error("The data must be 0 or 771 bytes");

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    public bool DecodeTriplets(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table) =>
        DecodeColorTable(dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table);

    /// <summary>ESC&amp;b#W I/O configuration: a keyword and its value, or PML
    /// (data that starts with "PML ") when PML within PCL is analysed.</summary>
    public bool DecodeCommandLine(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        // The 4-byte test reads buf directly, so it is only made when the whole data lies in this
        // block.
        if (options.IsPmlWithinPcl() && dataLen >= 4 && dataLen <= bufRem && ascii.GetString(buf, bufOffset, 4) == "PML ")
            return DecodeEmbeddedPml(dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table);

        if (!Begin(Codes.StreamCommand.CommandLine, "I/O configuration", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        // ASCII gives one char per byte, so the index of the space is also its byte offset in the
        // data.
        string text = ascii.GetString(buffer, start, length);
        int space = text.IndexOf(' ');
        if (space < 0)
        {
            Text(0, length, "Keyword");
        }
        else
        {
            Text(0, space, "Keyword");
            Text(space + 1, length - space - 1, "Value");
        }

        // Empty data is decoded but reported as invalid.
        return Finish(length != 0, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*c#W user-defined pattern: format, continuation, bits
    /// per pixel, reserved, height and width (and the resolution for format
    /// 20), then the rows of the pattern.</summary>
    public bool DecodeHeaderBytes(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.HeaderBytes, "User-defined pattern", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 8;
        if (valid)
        {
            int format = buffer[start];
            // Format 20 adds two 2-byte resolutions, so its pattern rows start at 12 instead of 8.
            int header = format == 20 ? 12 : 8;
            Field(0, 1, "Format", format + (format == 0 ? ": monochrome" : format == 1 ? ": color" : format == 20 ? ": resolution specified" : " (unknown)"));
            Field(1, 1, "Continuation", buffer[start + 1].ToString());
            Field(2, 1, "Pixel encoding", buffer[start + 2] + " bits per pixel");
            Field(3, 1, "Reserved", buffer[start + 3].ToString());
            int height = Word(4), width = Word(6);
            Field(4, 2, "Height", height + " pixels");
            Field(6, 2, "Width", width + " pixels");
            if (format == 20 && length >= 12)
            {
                Field(8, 2, "X resolution", Word(8) + " dots per inch");
                Field(10, 2, "Y resolution", Word(10) + " dots per inch");
            }

            // A pixel encoding of 0 is counted as 1 bit, so the expected size does not drop to the
            // header alone.
            int bits = Math.Max((int)buffer[start + 2], 1);
            // Each row is rounded up to whole bytes: width 10 at 1 bit is (10 + 7) / 8 = 2 bytes,
            // so 8 rows need 8 + 16 = 24 bytes.
            int expected = header + height * ((width * bits + 7) / 8);
            // Format 20 with fewer than 12 bytes fails here even though the 8-byte check passed.
            valid = length >= header && (format == 0 || format == 1 || format == 20);
            // Field writes nothing when no bytes follow the header.
            Field(header, length - header, "Pattern data", (length - header) + " bytes for " + height + " rows");
            if (length != expected)
            {
                valid = false;
                Error("The pattern needs " + expected + " bytes, the data has " + length);
            }
        }
        else
        {
            Error("The pattern header needs 8 bytes");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*v#W configure image data: color space, pixel encoding
    /// mode, bits per index and per primary (the short form), then the long
    /// form's data for the color space.</summary>
    public bool DecodeBySubtype(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.BySubtype, "Configure image data", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 6;
        if (valid)
        {
            string[] modes = { "indexed by plane", "indexed by pixel", "direct by plane", "direct by pixel" };
            int mode = buffer[start + 1];
            Field(0, 1, "Color space", ColorSpace(buffer[start]));
            Field(1, 1, "Pixel encoding mode", mode + (mode < modes.Length ? ": " + modes[mode] : " (unknown)"));
            Field(2, 1, "Bits per index", buffer[start + 2].ToString());
            for (int primary = 1; primary <= 3; primary++)
                Field(2 + primary, 1, "Bits of primary " + primary, buffer[start + 2 + primary].ToString());
            if (length > 6)
                Field(6, length - 6, "Long form", (length - 6) + " bytes for the color space");
            // Color spaces 0 to 4 are the ones ColorSpace names.
            valid = mode < modes.Length && buffer[start] <= 4;
        }
        else
        {
            Error("Configure image data needs at least 6 bytes");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*s#W status readback data: lines of text.</summary>
    public bool DecodeStatusRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.StatusRecord, "Status readback data", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        int lineStart = 0;
        // Running to i == length ends the last line even when the data does not end in a line
        // feed.
        for (int i = 0; i <= length; i++)
        {
            if (i == length || buffer[start + i] == 0x0a)
            {
                // A carriage return before the line feed is left out of the line, and empty lines
                // get no row.
                int end = i > lineStart && buffer[start + i - 1] == 0x0d ? i - 1 : i;
                if (end > lineStart)
                    Text(lineStart, end - lineStart, "Line");
                lineStart = i + 1;
            }
        }

        return Finish(true, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC(f#W define symbol set: an 18-byte header (with the
    /// character requirements) and one mapped character code per code.</summary>
    public bool DecodeExtendedHeader(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.ExtendedHeader, "Symbol set definition", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        // The header size in the first word must cover the fixed 18 bytes and lie within the data.
        bool valid = length >= 18 && Word(0) >= 18 && Word(0) <= length;
        if (valid)
        {
            int header = Word(0), id = Word(2), format = buffer[start + 4], type = buffer[start + 5];
            int first = Word(6), last = Word(8);
            string[] types = { "7-bit (33-126)", "7-bit (32-127)", "8-bit (33-126, 160-255)", "8-bit (0-255)" };
            Field(0, 2, "Header size", header + " bytes");
            Field(2, 2, "Symbol set", id + " = " + RecordStreamWriter.SymbolSetIdToName((ushort)id));
            Field(4, 1, "Format", format + (format == 1 ? ": MSL" : format == 3 ? ": Unicode" : " (unknown)"));
            Field(5, 1, "Type", type + (type < types.Length ? ": " + types[type] : " (unknown)"));
            Field(6, 2, "First code", first.ToString());
            Field(8, 2, "Last code", last.ToString());
            fontHeaderParser.GetGlyphBuilder().DescribeBits(false, format == 1, fileOffset, buffer, start + 10, state, options, table);

            // For codes 32 to 127 the count is 96, so with an 18-byte header the data must be 18 +
            // 2 * 96 = 210 bytes.
            int count = last - first + 1;
            if (count < 0 || header + 2 * count != length)
            {
                valid = false;
                Error("Codes " + first + " to " + last + " need " + (header + 2 * Math.Max(count, 0)) + " bytes, the data has " + length);
            }

            // Lists as many whole 2-byte entries as the data holds, even when their number does
            // not match the code range.
            for (int i = 0; header + 2 * i + 2 <= length; i++)
            {
                int mapped = Word(header + 2 * i);
                // 0xffff marks a code with no character.
                Field(header + 2 * i, 2, "Code " + (first + i), mapped == 0xffff ? "not mapped" : mapped.ToString());
            }
        }
        else
        {
            Error("The symbol set header is bad");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*b#W transfer raster data by row.</summary>
    public bool DecodeTwoByteRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.RasterRows, "Raster row", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        Field(0, length, "Row data", length + " bytes, as the compression method sets");
        return Finish(true, ref bufRem, ref bufOffset, options);
    }

    public bool DecodeRasterRows(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table) =>
        DecodeTwoByteRecord(dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table);

    /// <summary>ESC*b#V transfer raster data by plane (one of the three
    /// planes of a row).</summary>
    public bool DecodeTripleRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.TripleRecord, "Raster plane", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        Field(0, length, "Plane data", length + " bytes, as the compression method sets");
        return Finish(true, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*g#W configure raster data: format 2, the number of
    /// components, then for each a resolution pair and its intensity
    /// levels.</summary>
    public bool DecodeSmallRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.SmallRecord, "Configure raster data", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 2;
        if (valid)
        {
            int components = buffer[start + 1];
            Field(0, 1, "Format", buffer[start].ToString());
            Field(1, 1, "Components", components.ToString());
            // Only whole 6-byte components are listed, and no more than the count declares.
            for (int i = 0; 2 + 6 * i + 6 <= length && i < components; i++)
            {
                int at = 2 + 6 * i;
                Field(at, 6, "Component " + (i + 1), Word(at) + " x " + Word(at + 2) + " dots per inch, " + Word(at + 4) + " levels");
            }
            // 3 components need 2 + 6 * 3 = 20 bytes exactly.
            valid = buffer[start] == 2 && length == 2 + 6 * components;
            if (!valid)
                Error("Format 2 with " + components + " components needs " + (2 + 6 * components) + " bytes");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*o#W driver configuration: device ID, function index and
    /// its arguments.</summary>
    public bool DecodeCalibrationRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.CalibrationRecord, "Driver configuration", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 2;
        if (valid)
        {
            Field(0, 1, "Device ID", buffer[start].ToString());
            Field(1, 1, "Function index", buffer[start + 1].ToString());
            for (int i = 2; i < length; i++)
                Field(i, 1, "Argument " + (i - 1), ((sbyte)buffer[start + i]).ToString());
        }
        else
        {
            Error("Driver configuration needs a device ID and a function index");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>ESC*m#W download dither matrix: format, number of planes,
    /// then for each plane its height, width and cells.</summary>
    public bool DecodeVariableRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.RepeatBlock, "Dither matrix", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length >= 2;
        if (valid)
        {
            int planes = buffer[start + 1], at = 2;
            Field(0, 1, "Format", buffer[start].ToString());
            Field(1, 1, "Planes", planes.ToString());
            // Stops at the first plane whose size or cells do not fit in the data.
            for (int plane = 1; plane <= planes && valid; plane++)
            {
                // A 16 x 16 plane takes 4 bytes of size and 256 bytes of cells.
                valid = at + 4 <= length && at + 4 + Word(at) * Word(at + 2) <= length;
                if (valid)
                {
                    int cells = Word(at) * Word(at + 2);
                    Field(at, 4, "Plane " + plane, Word(at) + " x " + Word(at + 2) + " cells");
                    Field(at + 4, cells, "Plane " + plane + " cells", cells + " bytes");
                    at += 4 + cells;
                }
            }
            // Bytes left over after the last plane also make the data invalid.
            valid = valid && at == length;
        }
        if (!valid)
            Error("The dither matrix does not match its planes");

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    public bool DecodeRepeatBlock(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table) =>
        DecodeVariableRecord(dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table);

    /// <summary>ESC*i#W viewing illuminant: the x and y chromaticities of
    /// the white point, two 4-byte reals.</summary>
    public bool DecodeEightByteRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.FourByteRecord, "Viewing illuminant", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        bool valid = length == 8;
        if (valid)
        {
            // Only reached with exactly 8 bytes, so both reals are read within the data.
            Field(0, 4, "White point x", Real(0).ToString("0.0000"));
            Field(4, 4, "White point y", Real(4).ToString("0.0000"));
        }
        else
        {
            Error("The viewing illuminant needs 8 bytes");
        }

        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    public bool DecodeFourByteRecord(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table) =>
        DecodeEightByteRecord(dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table);

    /// <summary>PML within PCL: a 4-byte prefix, then a PML request or
    /// reply.</summary>
    public bool DecodeEmbeddedPml(int dataLen, int fileOffset, byte[] buf, ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        if (!Begin(Codes.StreamCommand.EmbeddedPml, "PML", dataLen, fileOffset, buf, ref bufRem, ref bufOffset, state, options, table))
            return true;

        // The data must hold more than the 4-byte prefix.
        bool valid = length > 4 && new HexDumpDecoder().DecodeHexVerified(buffer, fileOffset, length, start, state, options, table);
        return Finish(valid, ref bufRem, ref bufOffset, options);
    }

    /// <summary>Starts a decode when the data is in the buffer (or the file
    /// ends in it); else sets the state to go on at the data's start in the
    /// next block, and returns false.</summary>
    private bool Begin(Codes.StreamCommand kind, string title, int dataLen, int fileOffset, byte[] buf,
        ref int bufRem, ref int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        // The token holds this kind only when an earlier Begin moved the same data to this block.
        bool continuing = state.GetToken() == kind;

        // On the last block the data is decoded as far as it goes instead of being moved on.
        if (dataLen > bufRem && !continuing && !state.IsLastBlock())
        {
            // The offset -bufRem, together with using up the rest of the block below, puts the
            // next block's start at the data.
            state.SetToken(kind, 0, -bufRem, dataLen, true, 32, 32);
            bufOffset += bufRem;
            bufRem = 0;
            return false;
        }

        // Clears the token, so that a later command of the same kind is not taken as a
        // continuation.
        if (continuing)
            state.Reset();

        this.table = table;
        this.buffer = buf;
        this.fileOffset = fileOffset;
        this.column = state.GetColumn();
        this.cellStyle = options.GetOffsetFormat();
        this.start = bufOffset;
        // Less than dataLen only when the file ends within the data.
        this.length = Math.Min(dataLen, bufRem);

        ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + start, column,
            StringTable.GetString(-207261681), StringTable.GetString(-207257675) + dataLen + StringTable.GetString(-207257694), title);
        if (length < dataLen)
            Error("The data ends after " + length + " of its " + dataLen + " bytes");
        return true;
    }

    private bool Finish(bool valid, ref int bufRem, ref int bufOffset, ParseOptions options)
    {
        // Shows just the bytes decoded, never more than were in the block.
        if (options.IsPclShowBinary() && length != 0)
            CodePageWriter.WriteBinaryData(table, Codes.MessageKind.None, buffer, fileOffset, start, length,
                string.Empty, true, false, true, cellStyle, column);

        // Uses up length bytes, not dataLen, so a short data at the end of the file does not take
        // the offset past the block.
        bufRem -= length;
        bufOffset += length;
        return valid;
    }

    private void Field(int offset, int size, string name, string value)
    {
        if (size <= 0)
            return;
        // Up to 4 bytes are shown in hex; longer fields show only their size.
        string bytes = size <= 4 ? StringTable.GetString(-207295218) + ReportWriter.ToHex(buffer, start + offset, size)
            : StringTable.GetString(-207257675) + size + StringTable.GetString(-207257694);
        ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + start + offset, column, name, bytes, value);
    }

    private void Text(int offset, int size, string name)
    {
        // Text is written in rows of at most 50 chars, with the name only on the first: 120 bytes
        // give rows of 50, 50 and 20. An empty text still gets one row.
        for (int done = 0; done < size || done == 0; done += 50)
        {
            int chunk = Math.Min(50, size - done);
            ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + start + offset + done, column,
                done == 0 ? name : string.Empty, string.Empty, "\"" + ascii.GetString(buffer, start + offset + done, chunk) + "\"");
            if (size == 0)
                break;
        }
    }

    private void Error(string text)
    {
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, text);
    }

    private int Word(int offset)
    {
        // Big-endian: bytes 0x01 0x2c give 300. A word not wholly within the data reads as 0.
        return offset + 1 < length ? buffer[start + offset] * 256 + buffer[start + offset + 1] : 0;
    }

    private float Real(int offset)
    {
        // The bytes are reversed for BitConverter, which reads in the machine's order; this gives
        // the big-endian value on a little-endian machine.
        byte[] bytes = { buffer[start + offset + 3], buffer[start + offset + 2], buffer[start + offset + 1], buffer[start + offset] };
        return BitConverter.ToSingle(bytes, 0);
    }

    private static string ColorSpace(byte value)
    {
        string[] spaces = { "device RGB", "device CMY", "colorimetric RGB", "CIE L*a*b*", "luminance-chrominance" };
        return value + (value < spaces.Length ? ": " + spaces[value] : " (unknown)");
    }
}
