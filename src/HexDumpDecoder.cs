/*
 * Turns a block of bytes into report rows that show each field's offset, hex and decoded value.
 * DecodeHex first converts hex digit text into the shared data array, while DecodeHexVerified
 * reads the caller's buffer directly and expects a four-byte length prefix. Both write framing
 * rows around their output and hand the bytes to DecodeRecords. DecodeRecords splits the bytes
 * into a tag followed by type-and-length headers and values, and calls WriteRecord for each field.
 * WriteRecord walks a field in small chunks, builds the value text with FormatValue and the hex
 * text with FormatHex, and adds a row whenever a row is complete. The fields set at the start of
 * each public method carry the table, data and display options to the private methods, so they
 * must be set before DecodeRecords runs.
 */
using System;
using System.Data;
using System.Text;

internal sealed class HexDumpDecoder
{
    private DataTable table;
    /// <summary>
    /// Bytes being decoded: the converted hex in DecodeHex, or the caller's buffer in
    /// DecodeHexVerified. Every offset used by the private methods indexes into this array.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Added to a field's position within data to give the offset shown in each row.
    /// </summary>
    private int fileOffset;
    private int column;
    private Codes.CellStyle cellStyle;
    /// <summary>
    /// When true, every chunk gets its own row with its own hex, instead of one row per completed
    /// line of value text.
    /// </summary>
    private bool showAllRows;
    private Codes.ByteKind byteKind;
    /// <summary>
    /// These three values are passed on to CodePageWriter.DecodeByte when Text values are shown.
    /// </summary>
    private Codes.EncodingMap encodingMap;
    private int substituteChar;

    /// <summary>
    /// Returns true when the hex text is empty, has an odd length or holds a non-hex digit, or when
    /// DecodeRecords reports a malformed record; false means the decode succeeded.
    /// </summary>
    public bool DecodeHex(byte[] buffer, int bufferOffset, int hexLength, int hexStart, ParseState state, ParseOptions options, DataTable outputTable)
    {
        bool invalid = false;
        int dataLength = 0;
        table = outputTable;
        fileOffset = bufferOffset;
        // The decoded rows use the parser state's column plus one.
        column = state.GetColumn() + 1;
        showAllRows = options.IsPmlVerbose();
        cellStyle = options.GetOffsetFormat();
        options.LoadCharDisplay(ref encodingMap, ref byteKind, ref substituteChar);
        // Two hex digits make one byte, so 10 digits give 5 bytes; an odd count is rejected below
        // before this value is used.
        dataLength = hexLength / 2;

        // The opening rows are written before any check, so even a rejected block is framed; the
        // matching closing rows follow at the end.
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207258261), string.Empty, StringTable.GetString(-207258282));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207279878));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty,
            StringTable.GetString(-207276950) + hexLength + StringTable.GetString(-207279914) + dataLength + StringTable.GetString(-207260221));

        // Empty or odd-length text is rejected as a whole: data is not rebuilt and DecodeRecords
        // is never called.
        if (hexLength == 0 || hexLength % 2 != 0)
        {
            invalid = true;
            ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279309));
        }
        else
        {
            // Convert each pair of hex digits into one byte
            int value = 0;
            int position = hexStart;
            byte digit;
            data = new byte[dataLength];
            // The loop ends at the first bad digit; position then stops advancing and the partly
            // filled array is never decoded.
            for (int i = 0; i < dataLength && !invalid; i++)
            {
                digit = buffer[position];
                if (digit >= '0' && digit <= '9')
                {
                    value = digit - '0';
                }
                else if (digit >= 'A' && digit <= 'F')
                {
                    // Letters A to F and a to f map to 10 to 15, so 'c' gives 12.
                    value = digit - 'A' + 10;
                }
                else if (digit >= 'a' && digit <= 'f')
                {
                    value = digit - 'a' + 10;
                }
                else
                {
                    invalid = true;
                }

                if (!invalid)
                {
                    // The first digit is the high nibble: "1F" gives 1 * 16 + 15 = 31.
                    value *= 16;
                    digit = buffer[position + 1];
                    if (digit >= '0' && digit <= '9')
                    {
                        value += digit - '0';
                    }
                    else if (digit >= 'A' && digit <= 'F')
                    {
                        value += digit - 'A' + 10;
                    }
                    else if (digit >= 'a' && digit <= 'f')
                    {
                        value += digit - 'a' + 10;
                    }
                    else
                    {
                        invalid = true;
                    }
                }

                if (!invalid)
                {
                    data[i] = (byte)value;
                    position += 2;
                }
            }

            if (invalid)
            {
                ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279349));
            }
            else
            {
                // Converted hex has no length prefix and starts at index 0 of data.
                invalid = DecodeRecords(dataLength, 0, false);
            }
        }

        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207279233));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty,
            StringTable.GetString(-207276950) + hexLength + StringTable.GetString(-207279914) + dataLength + StringTable.GetString(-207260221));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207258147), string.Empty, StringTable.GetString(-207258568));
        return invalid;
    }

    /// <summary>
    /// Unlike DecodeHex, this returns true on success. The bytes are read in place from the
    /// caller's buffer, starting at start, and length counts the four-byte prefix as well as the
    /// records.
    /// </summary>
    public bool DecodeHexVerified(byte[] buffer, int bufferOffset, int length, int start, ParseState state, ParseOptions options, DataTable outputTable)
    {
        bool valid;
        table = outputTable;
        data = buffer;
        fileOffset = bufferOffset;
        column = state.GetColumn() + 1;
        showAllRows = options.IsPmlVerbose();
        cellStyle = options.GetOffsetFormat();
        options.LoadCharDisplay(ref encodingMap, ref byteKind, ref substituteChar);

        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207258261), string.Empty, StringTable.GetString(-207258282));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207279878));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty,
            StringTable.GetString(-207276950) + length + StringTable.GetString(-207258242));

        // DecodeRecords reports an error as true, so the result is inverted here.
        valid = !DecodeRecords(length, start, true);

        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207279233));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty,
            StringTable.GetString(-207276950) + length + StringTable.GetString(-207258242));
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207258147), string.Empty, StringTable.GetString(-207258568));
        return valid;
    }

    /// <summary>
    /// Returns true when a record is cut short. The layout is an optional four-byte length prefix,
    /// one tag byte, one extension byte for tags of 128 or more, then repeated records made of a
    /// two-byte header and a value. position is relative to start and length is measured from
    /// start, so the loops run while bytes remain in the first length bytes.
    /// </summary>
    private bool DecodeRecords(int length, int start, bool hasLengthPrefix)
    {
        bool error = false;
        int position, size, valueLength, remaining;
        byte current, typeCode;
        string description = string.Empty;

        position = 0;
        if (hasLengthPrefix)
        {
            size = 4;
            WriteRecord(Codes.RecordKind.LengthPrefix, ValueFormatter.ValueKind.Text, start + position, size, StringTable.GetString(-207279275), string.Empty);
            position += size;
        }

        size = 1;
        current = data[start + position];
        ByteFormatter.Format(current, ref description);

        // A tag byte below 128 is a short tag with no extension byte; records follow it at once.
        if (current < 128)
        {
            WriteRecord(Codes.RecordKind.ShortTag, ValueFormatter.ValueKind.NotApplicable, start + position, size, StringTable.GetString(-207279291), description);
            position += size;

            while (position < length)
            {
                remaining = length - position;
                size = 2;
                // Fewer than two bytes left cannot hold a header, so the record is reported as
                // broken.
                if (size > remaining)
                {
                    error = true;
                }
                else
                {
                    current = data[start + position];
                    typeCode = (byte)(current / 4);
                    // The header's top six bits are the value type, and its low two bits with the
                    // second byte give a ten-bit length of up to 1023: bytes 0x11 0x05 give type 4
                    // and length 1 * 256 + 5 = 261.
                    valueLength = (current & 3) * 256 + data[start + position + 1];
                    ValueFormatter.Format(typeCode, ref description);
                    description = description + StringTable.GetString(-207279189) + valueLength;
                    WriteRecord(Codes.RecordKind.TypeLength, ValueFormatter.ValueKind.NotApplicable, start + position, size, StringTable.GetString(-207279199), description);
                    position += size;
                    remaining -= size;

                    // remaining now counts only the bytes after the header, so a value that runs
                    // past length is an error.
                    if (valueLength > remaining)
                    {
                        error = true;
                    }
                    else
                    {
                        // For type 4, the first two value bytes are written as a separate
                        // packed-code field, and the rest (259 bytes in the example above) as the
                        // type 4 value.
                        if (typeCode == 4 && valueLength >= 2)
                        {
                            size = 2;
                            WriteRecord(Codes.RecordKind.Value, ValueFormatter.ValueKind.PackedCode, start + position, size, StringTable.GetString(-207279220), string.Empty);
                            position += size;
                            valueLength -= size;
                        }
                        size = valueLength;
                        // The type code is cast straight to ValueKind, so the wire type picks
                        // FormatValue's branch; a zero-length value makes WriteRecord add no row.
                        WriteRecord(Codes.RecordKind.Value, (ValueFormatter.ValueKind)typeCode, start + position, size, StringTable.GetString(-207279126), string.Empty);
                        position += size;
                    }
                }

                if (error)
                {
                    // Moving position past length ends the while loop once the error row is
                    // written.
                    position = length + 1;
                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279137));
                }
            }
        }
        else
        {
            // A tag of 128 or more is shown as a long tag and must be followed by an extension
            // byte.
            WriteRecord(Codes.RecordKind.LongTag, ValueFormatter.ValueKind.NotApplicable, start + position, size, StringTable.GetString(-207279161), description);
            position += size;
            remaining = length - position;
            size = 1;

            // With no byte left for the extension, position is moved past length, so the record
            // loop is skipped and the error is returned.
            if (size > remaining)
            {
                error = true;
                position = length + 1;
            }
            else
            {
                current = data[start + position];
                CharFormatter.Format(current, ref description);
                WriteRecord(Codes.RecordKind.TagExtension, ValueFormatter.ValueKind.NotApplicable, start + position, size, StringTable.GetString(-207279561), description);
                position += size;
            }

            while (position < length)
            {
                remaining = length - position;
                size = 2;
                if (size > remaining)
                {
                    error = true;
                }
                else
                {
                    current = data[start + position];
                    typeCode = (byte)(current / 4);
                    valueLength = (current & 3) * 256 + data[start + position + 1];
                    ValueFormatter.Format(typeCode, ref description);
                    description = description + StringTable.GetString(-207279189) + valueLength;
                    WriteRecord(Codes.RecordKind.TypeLength, ValueFormatter.ValueKind.NotApplicable, start + position, size, StringTable.GetString(-207279199), description);
                    position += size;
                    remaining -= size;

                    if (valueLength > remaining)
                    {
                        error = true;
                    }
                    else if (valueLength != 0)
                    {
                        // Same packed-code split as for short tags; here zero-length values are
                        // skipped before reaching WriteRecord.
                        if (typeCode == 4 && valueLength >= 2)
                        {
                            size = 2;
                            WriteRecord(Codes.RecordKind.Value, ValueFormatter.ValueKind.PackedCode, start + position, size, StringTable.GetString(-207279220), string.Empty);
                            position += size;
                            valueLength -= size;
                        }
                        size = valueLength;
                        WriteRecord(Codes.RecordKind.Value, (ValueFormatter.ValueKind)typeCode, start + position, size, StringTable.GetString(-207279126), string.Empty);
                        position += size;
                    }
                }

                if (error)
                {
                    position = length + 1;
                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279137));
                }
            }
        }
        return error;
    }

    /// <summary>
    /// Adds the rows for one field of length bytes at offset in data, with label only on the first
    /// row. Tag and type-length fields show description on their last row. Other fields get their
    /// text from FormatValue, which keeps adding to valueBuffer until it decides a row is complete.
    /// </summary>
    private void WriteRecord(Codes.RecordKind kind, ValueFormatter.ValueKind valueKind, int offset, int length, string label, string description)
    {
        int step, rowLength, textLength, rowStart, position, done, pendingValue, pendingBytes;
        bool firstRow, firstChunk, lastChunk, rowComplete, forceRow;
        string hexText, valueText;
        StringBuilder valueBuffer = new StringBuilder();

        firstRow = true;
        firstChunk = true;
        lastChunk = false;
        rowComplete = false;
        forceRow = false;
        position = offset;

        // step is how many bytes each pass handles: four for values and the length prefix, two for
        // a type-length header, one for tag bytes.
        if (kind == Codes.RecordKind.ShortTag)
        {
            step = 1;
        }
        else if (kind == Codes.RecordKind.TypeLength)
        {
            step = 2;
        }
        else if (kind == Codes.RecordKind.Value)
        {
            step = 4;
        }
        else if (kind == Codes.RecordKind.LongTag)
        {
            step = 1;
        }
        else if (kind == Codes.RecordKind.LengthPrefix)
        {
            step = 4;
        }
        else
        {
            step = 1;
        }

        done = 0;
        rowLength = 0;
        rowStart = position;
        textLength = 0;
        pendingValue = 0;
        pendingBytes = 0;

        while (done < length)
        {
            valueText = string.Empty;
            // The last chunk is cut to what is left: a 10-byte value with step 4 is handled as 4,
            // 4 and 2 bytes, and an 8-byte value as 4 and 4, because the second pass sees 4 + 4 >=
            // 8.
            if (done + step >= length)
            {
                step = length - done;
                lastChunk = true;
            }

            if (kind == Codes.RecordKind.ShortTag || kind == Codes.RecordKind.TypeLength
                || kind == Codes.RecordKind.LongTag || kind == Codes.RecordKind.TagExtension)
            {
                // Tag and header bytes only grow the row; their text comes from description on the
                // last chunk.
                rowLength += step;
                if (lastChunk)
                {
                    valueText = description;
                }
            }
            else
            {
                // pendingValue and pendingBytes live across chunks, so an object-id component
                // split over a four-byte boundary is finished on the next pass.
                valueText = FormatValue(ref valueBuffer, ref rowLength, ref textLength, ref pendingValue, ref pendingBytes,
                    ref rowComplete, ref forceRow, position, step, rowStart, firstRow, firstChunk, lastChunk, valueKind);
            }

            hexText = FormatHex(step, position, rowLength, rowStart, lastChunk, rowComplete, forceRow);
            // The last chunk always completes the row, so the field's final row is written even
            // when showAllRows and forceRow are false.
            if (lastChunk)
            {
                rowComplete = true;
            }

            // Without showAllRows or forceRow, chunks are merged and only a complete row is
            // written; FormatHex and FormatValue return empty text for the chunks in between.
            if (showAllRows || forceRow || rowComplete)
            {
                if (firstRow)
                {
                    ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + rowStart, column, label, hexText, valueText);
                }
                else
                {
                    ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + rowStart, column, string.Empty, hexText, valueText);
                }
                firstRow = false;

                if (rowComplete)
                {
                    rowComplete = false;
                    // The next row starts right after this one, with empty value text.
                    rowStart += rowLength;
                    rowLength = 0;
                    textLength = 0;
                    valueBuffer.Clear();
                }
            }
            firstChunk = false;
            done += step;
            position += step;
        }
    }

    /// <summary>
    /// Adds the text for one chunk to valueText and returns the whole row's text only when the row
    /// completes, or empty otherwise. It sets rowComplete when showAllRows, the last chunk,
    /// forceRow or text near maxWidth calls for a row. Terminator and unknown kinds set forceRow,
    /// so each of their chunks becomes its own row.
    /// </summary>
    private string FormatValue(ref StringBuilder valueText, ref int rowLength, ref int textLength, ref int pendingValue, ref int pendingBytes,
        ref bool rowComplete, ref bool forceRow, int position, int step, int rowStart, bool firstRow, bool firstChunk, bool lastChunk,
        ValueFormatter.ValueKind valueKind)
    {
        StringBuilder result = new StringBuilder();
        int maxWidth = 48;

        if (valueKind == ValueFormatter.ValueKind.ObjectId)
        {
            // dot separated numbers, each either one byte or a length byte followed by its bytes
            int current;
            // A byte above 127 is followed by (its low seven bits) bytes joined big-endian, so
            // 0x82 0x01 0x2C gives 1 * 256 + 44 = 300; a byte below 128 is a component by itself.
            int value = pendingValue;
            int bytesLeft = pendingBytes;
            for (int i = 0; i < step; i++)
            {
                // rowStart + rowLength is this chunk's first byte, because rowLength has grown by
                // each earlier step of the row.
                current = data[rowStart + rowLength + i];
                if (bytesLeft != 0)
                {
                    value = value * 256 + current;
                }
                else if (current > 127)
                {
                    bytesLeft = (current & 127) + 1;
                    value = 0;
                }
                else
                {
                    bytesLeft = 1;
                    value = current;
                }
                bytesLeft--;

                if (bytesLeft == 0)
                {
                    // Every component but the very first of the field gets a leading dot, so
                    // continuation rows start with a dot.
                    if (!firstRow || valueText.Length != 0)
                    {
                        valueText.Append('.');
                    }
                    valueText.Append(value.ToString());
                }
            }

            // A component still waiting for bytes is kept for the next chunk.
            if (bytesLeft != 0)
            {
                pendingValue = value;
            }
            else
            {
                pendingValue = 0;
            }
            pendingBytes = bytesLeft;
        }
        else if (valueKind == ValueFormatter.ValueKind.Integer)
        {
            if (step > 4)
            {
                if (lastChunk)
                {
                    valueText.Append(StringTable.GetString(-207279579));
                }
            }
            else
            {
                // Each chunk of up to four bytes is read as a signed big-endian number: FF FE
                // gives 255 - 256 = -1, then -1 * 256 + 254 = -2.
                int current;
                int number = 0;
                bool first = true;
                for (int i = 0; i < step; i++)
                {
                    current = data[position + i];
                    if (first && current >= 128)
                    {
                        number = current - 256;
                    }
                    else
                    {
                        number = number * 256 + current;
                    }
                    first = false;
                }
                valueText.Append(number.ToString());
            }
        }
        else if (valueKind == ValueFormatter.ValueKind.Enumeration)
        {
            if (step > 4)
            {
                if (lastChunk)
                {
                    valueText.Append(StringTable.GetString(-207279579));
                }
            }
            else
            {
                // Read the same way as Integer.
                int current;
                int number = 0;
                bool first = true;
                for (int i = 0; i < step; i++)
                {
                    current = data[position + i];
                    if (first && current >= 128)
                    {
                        number = current - 256;
                    }
                    else
                    {
                        number = number * 256 + current;
                    }
                    first = false;
                }
                valueText.Append(number.ToString());
            }
        }
        else if (valueKind == ValueFormatter.ValueKind.Real)
        {
            // A real needs exactly four bytes; a shorter chunk only adds fixed text, and only on
            // the last chunk.
            if (step != 4)
            {
                if (lastChunk)
                {
                    valueText.Append(StringTable.GetString(-207279489));
                }
            }
            else
            {
                uint bits = 0u;
                float real;
                for (int i = 0; i < step; i++)
                {
                    // The bytes are joined big-endian into a bit pattern; GetBytes and ToSingle
                    // use the same machine byte order, so the bits are read as an IEEE single: 3F
                    // 80 00 00 gives 1.0.
                    bits = bits * 256u + data[position + i];
                }
                real = BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
                valueText.Append(real.ToString(StringTable.GetString(-207277234)));
            }
        }
        else if (valueKind == ValueFormatter.ValueKind.PackedCode)
        {
            // eleven bit number followed by a five bit letter
            int packed = data[position] * 256 + data[position + 1];
            // 0x00 0x61 is 97: 97 >> 5 = 3 and 97 & 31 = 1, and 1 + 64 is 'A', so after the raw 97
            // the code shows as 3A.
            int number = packed >> 5;
            int letter = (packed & 31) + 64;
            valueText.Append(packed + StringTable.GetString(-207279536) + number.ToString() + (char)letter + StringTable.GetString(-207337482));
        }
        else if (valueKind == ValueFormatter.ValueKind.Text)
        {
            for (int i = 0; i < step; i++)
            {
                // Text bytes are decoded one at a time with the code page settings loaded from
                // options.
                valueText.Append(CodePageWriter.DecodeByte(data[rowStart + rowLength + i], byteKind, (byte)substituteChar, encodingMap));
            }
        }
        else if (valueKind == ValueFormatter.ValueKind.Binary)
        {
            string hex = ReportWriter.FormatBytes(data, position, step);
            // The opening text is added only to the first chunk of a row, and the closing ']' only
            // when the row completes, so each row holds one hex run.
            if (valueText.Length == 0)
            {
                valueText.Append(StringTable.GetString(-207257675));
            }
            valueText.Append(hex);
        }
        else if (valueKind == ValueFormatter.ValueKind.Character)
        {
            string character = string.Empty;
            // Only a one-byte field is shown as a character; longer ones get fixed text on their
            // last chunk.
            if (step != 1)
            {
                if (lastChunk)
                {
                    valueText.Append(StringTable.GetString(-207279537));
                }
            }
            else
            {
                CharFormatter.Format(data[position], ref character);
                valueText.Append(character);
            }
        }
        else if (valueKind == ValueFormatter.ValueKind.Terminator)
        {
            forceRow = true;
            valueText.Append(StringTable.GetString(-207279452));
        }
        else if (valueKind == ValueFormatter.ValueKind.Opaque)
        {
            string hex = ReportWriter.FormatBytes(data, position, step);
            if (valueText.Length == 0)
            {
                valueText.Append(StringTable.GetString(-207257675));
            }
            valueText.Append(hex);
        }
        else
        {
            forceRow = true;
            valueText.Append(StringTable.GetString(-207279697));
        }

        rowLength = rowLength + step;
        textLength = valueText.Length;
        // With maxWidth 48, a row is flushed once its text reaches 46 characters.
        if (showAllRows || lastChunk || forceRow || textLength + 2 >= maxWidth)
        {
            rowComplete = true;
            if (valueKind == ValueFormatter.ValueKind.Binary || valueKind == ValueFormatter.ValueKind.Opaque)
            {
                valueText.Append(']');
            }
            result.Append(valueText.ToString());
        }
        return result.ToString();
    }

    /// <summary>
    /// Returns the hex text for a row, or empty for chunks that don't end a row. With showAllRows
    /// or forceRow it shows only this chunk's bytes. Otherwise it shows the whole row when the row
    /// is four bytes or fewer, and for longer rows only the first three bytes followed by a marker,
    /// so a 12-byte row shows six digits.
    /// </summary>
    private string FormatHex(int step, int position, int rowLength, int rowStart, bool lastChunk, bool rowComplete, bool forceRow)
    {
        StringBuilder text = new StringBuilder();
        byte hexChar;
        int count;
        int from = 0;
        int to = 0;
        int nibble;
        bool truncated = false;
        bool show = false;
        // Nine chars hold the eight digits of at most four bytes, which is the most any branch
        // below shows.
        char[] digits = new char[9];

        if (showAllRows || forceRow)
        {
            show = true;
            from = position;
            to = position + step;
        }
        else if (rowComplete || lastChunk)
        {
            show = true;
            if (rowLength > 4)
            {
                from = rowStart;
                to = rowStart + 4 - 1;
                truncated = true;
            }
            else
            {
                from = rowStart;
                to = rowStart + rowLength;
            }
        }

        if (show)
        {
            count = 0;
            for (int i = from; i < to; i++)
            {
                // High nibble first, each looked up in Codes.HexDigits.
                nibble = data[i] >> 4;
                hexChar = Codes.HexDigits[nibble];
                digits[count++] = (char)hexChar;
                nibble = data[i] & 15;
                hexChar = Codes.HexDigits[nibble];
                digits[count++] = (char)hexChar;
            }
            text.Append(StringTable.GetString(-207295218));
            text.Append(digits, 0, count);
            if (truncated)
            {
                text.Append(StringTable.GetString(-207279734));
            }
        }
        return text.ToString();
    }
}
