/*
 * Decodes a stream of segments into report rows in a DataTable, one buffer at a time; each segment
 * is a big-endian type code and size followed by a body. DecodeRecords reads each segment header
 * and passes it to a handler chosen by type. Every handler waits until its whole fixed block is in
 * the buffer, writes the header and fields through ShowSegmentHeader and AddField, then calls
 * EndSegment, which moves the shared counters forward and leaves the unparsed rest of the body in
 * _segRem for DecodeRecords to dump as binary. When a buffer ends part way through a segment, the
 * continuation command is registered with the ParseState; a later call with firstSegment false
 * resumes from the carried-over _segRem and _validSegs. Any error reported through ReportError
 * clears _validSegs, which stops segment reading until a new stream starts.
 */
using System.Data;
using System.Text;

internal sealed class BinaryLogDecoder
{
    /// <summary>
    /// Upper limit, in bytes, on a segment's header plus fixed fields plus counted entries; a count
    /// that would go past it is reported as oversize, and its entries are not listed.
    /// </summary>
    private const int MaxSegmentBlock = 2048;
    /// <summary>
    /// Longest run of body bytes that ProcessTextSegment puts in one report row.
    /// </summary>
    private const int TextChunkLen = 50;

    private ParseState _parseState;
    /// <summary>
    /// Command registered with the ParseState when data runs out inside a segment; DecodeRecords
    /// sets it on each call to PclFontHeader or PclxlFontHeader, depending on pclFormat.
    /// </summary>
    private Codes.StreamCommand _contCommand;
    private DataTable _table;
    private byte[] _buffer;
    /// <summary>
    /// Stream offset of _buffer[0]; adding it to a buffer index gives the file offset shown in each
    /// row.
    /// </summary>
    private int _fileOffset;
    private int _column;
    /// <summary>
    /// Body bytes of the current segment still waiting to be dumped as binary by DecodeRecords; it
    /// survives between calls, so a body split across buffers resumes where it stopped.
    /// </summary>
    private int _segRem;
    /// <summary>
    /// Cleared by ReportError; while false, DecodeRecords reads no more segments until a call with
    /// firstSegment true sets it again.
    /// </summary>
    private bool _validSegs;
    private bool _showBinary;
    /// <summary>
    /// True only for PCL format; ShowSegmentHeader and DecodeRecords then add each consumed byte
    /// into chksVal.
    /// </summary>
    private bool _checksumReqd;
    private ParseOptions _options;
    private Codes.CellStyle _cellStyle;
    private ASCIIEncoding _ascii = new ASCIIEncoding();

    public BinaryLogDecoder()
    {
    }

    /// <summary>
    /// Reads eight bytes at bufOffset as a big-endian 64-bit mask and writes rows describing it.
    /// One row describes the bits that CharCollectionBits classes as index bits, then one or more
    /// rows describe the collection bits; the method always returns true.
    /// </summary>
    public bool DescribeBits(bool isFont, bool isMsl, int fileOffset, byte[] buffer, int bufOffset, ParseState state, ParseOptions options, DataTable table)
    {
        string typeName = isFont ? StringTable.GetString(-207282387) : StringTable.GetString(-207282412);
        string desc;
        ulong bits = 0;
        ulong collBits = 0;
        ulong indexBits = 0;

        // Big-endian assembly puts the first byte in the top eight bits, so bytes 00 00 00 00 00
        // 00 00 07 give 7.
        for (int i = 0; i < 8; i++)
            bits = (bits << 8) + buffer[bufOffset + i];

        // Each set bit is sorted by the kind CharCollectionBits reports for its index, and its
        // mask is added to collBits or indexBits, so both keep every bit in its original position.
        for (int i = 0; i < 64; i++)
        {
            ulong mask = 1ul << i;

            if ((bits & mask) != 0)
            {
                int index = CharCollectionBits.GetIndexForBit(i);

                if (CharCollectionBits.GetBitKind(index) == CharCollectionBits.BitKind.Collection)
                    collBits += mask;
                else
                    indexBits += mask;
            }
        }

        // The text depends on isMsl, isFont and the exact indexBits value; any value other than
        // the listed special cases is written as a number inside a generic message.
        if (isMsl)
        {
            if (isFont && indexBits == 7)
                desc = StringTable.GetString(-207282307);
            else if (!isFont && indexBits == 0)
                desc = StringTable.GetString(-207282333);
            else
                desc = StringTable.GetString(-207298301) + indexBits + StringTable.GetString(-207282351);
        }
        else if (isFont && indexBits == 6)
        {
            desc = StringTable.GetString(-207282248);
        }
        else if (!isFont && indexBits == 1)
        {
            desc = StringTable.GetString(-207282270);
        }
        else
        {
            desc = StringTable.GetString(-207298301) + indexBits + StringTable.GetString(-207282284);
        }

        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, typeName, StringTable.GetString(-207282189), desc);

        // With no collection bits set, one fixed row replaces the per-bit list.
        if (collBits == 0)
        {
            desc = isFont ? StringTable.GetString(-207282202) : StringTable.GetString(-207282641);
            ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, typeName, StringTable.GetString(-207272020), desc);
        }
        else
        {
            for (int i = 0; i < 64; i++)
            {
                ulong mask = 1ul << i;
                bool bitSet = (collBits & mask) != 0;

                // For a font (isFont true), bits clear in collBits are listed; otherwise bits set
                // in collBits are listed.
                if (bitSet != isFont)
                {
                    int index = CharCollectionBits.GetIndexForBit(i);
                    // isMsl decides which description table from CharCollectionBits supplies the
                    // text for the bit's index.
                    desc = isMsl ? CharCollectionBits.GetBitDescMsl(index) : CharCollectionBits.GetBitDescUnicode(index);
                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, typeName, StringTable.GetString(-207272020), desc);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Decodes segments from bufOffset until hddrRem reaches zero, the buffer runs short, or an
    /// error clears _validSegs. bufRem, bufOffset, hddrRem and hddrDataRem all move forward by
    /// every byte consumed, and in PCL format chksVal gains the sum of those bytes. Returns true
    /// when the caller must supply more data to go on; hddrEnd is set only when hddrRem reaches
    /// zero with no error.
    /// </summary>
    public bool DecodeRecords(byte[] buffer, int fileOffset, bool pclFormat, bool firstSegment, bool largeSegs, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal, ref bool hddrEnd, ParseState state, ParseOptions options, DataTable table)
    {
        bool continuation = false;

        // Per-call inputs are copied into fields because the handlers, ShowSegmentHeader and
        // EndSegment read them from there.
        _buffer = buffer;
        _fileOffset = fileOffset;
        _parseState = state;
        _table = table;
        _checksumReqd = pclFormat;
        _options = options;
        _column = _parseState.GetColumn();

        if (pclFormat)
        {
            _contCommand = Codes.StreamCommand.PclFontHeader;
            _showBinary = options.IsPclShowBinary();
        }
        else
        {
            _contCommand = Codes.StreamCommand.PclxlFontHeader;
            _showBinary = options.IsPclxlShowBinary();
        }

        // A large-segment header holds a four-byte size, so it is 2 + 4 = 6 bytes instead of 2 + 2
        // = 4.
        int hddrSize = largeSegs ? 6 : 4;

        _cellStyle = options.GetOffsetFormat();

        Codes.StreamCommand cmd = Codes.StreamCommand.None;

        _parseState.Reset();

        // A new stream clears the leftover body count and the error flag; on later calls both
        // carry over from the previous call.
        if (firstSegment)
        {
            _segRem = 0;
            _validSegs = true;

            string typeDesc = pclFormat ? StringTable.GetString(-207261681) : StringTable.GetString(-207282573);

            ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + bufOffset, _column, typeDesc, StringTable.GetString(-207257675) + hddrRem + StringTable.GetString(-207257694), StringTable.GetString(-207282585));
        }

        // The loop ends once the header length is used up, a continuation command has been set, or
        // an error has been reported.
        while (hddrRem != 0 && cmd == Codes.StreamCommand.None && _validSegs)
        {
            // A new segment header is read only between segments; a nonzero _segRem means the
            // previous segment's body is still being dumped.
            if (_segRem == 0)
            {
                // Fewer bytes remain than a segment header needs, so nothing is read and the
                // continuation command is registered with the remaining count negated.
                if (bufRem < hddrSize)
                {
                    continuation = true;
                    cmd = _contCommand;
                    _parseState.BeginToken(cmd, -bufRem);
                }
                else
                {
                    // Type and size are big-endian; for example, size bytes 01 2C give 300.
                    int segType = _buffer[bufOffset] * 256 + _buffer[bufOffset + 1];
                    int segSize;

                    // In a six-byte header, bytes 2 to 5 form a 32-bit big-endian size.
                    if (largeSegs)
                        segSize = _buffer[bufOffset + 2] * 65536 * 256 + _buffer[bufOffset + 3] * 65536 + _buffer[bufOffset + 4] * 256 + _buffer[bufOffset + 5];
                    else
                        segSize = _buffer[bufOffset + 2] * 256 + _buffer[bufOffset + 3];

                    // Types with fields get their own handler. The others share
                    // ProcessPlainSegment, which writes only the header and leaves the whole body
                    // to the binary dump below. Unknown types are still shown, with the type code
                    // formatted into the description.
                    switch (segType)
                    {
                        case 0x4150:
                            ProcessPlainSegment(StringTable.GetString(-207285843), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4252:
                            ProcessSegmentBR(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4343:
                            ProcessSegmentCC(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4345:
                            ProcessPlainSegment(StringTable.GetString(-207286250), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4350:
                            ProcessTextSegment(StringTable.GetString(-207286154), StringTable.GetString(-207286182), segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4743:
                            ProcessSegmentGC(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4749:
                            ProcessPlainSegment(StringTable.GetString(-207285436), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4754:
                            ProcessSegmentGT(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x4946:
                            ProcessPlainSegment(StringTable.GetString(-207284931), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5041:
                            ProcessSegmentPA(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5046:
                            ProcessPlainSegment(StringTable.GetString(-207284895), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5446:
                            ProcessPlainSegment(StringTable.GetString(-207284913), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5645:
                            ProcessSegmentVE(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5649:
                            ProcessTextSegment(StringTable.GetString(-207285214), StringTable.GetString(-207285233), segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5652:
                            ProcessSegmentVR(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5654:
                            ProcessSegmentVT(segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        case 0x5857:
                            ProcessPlainSegment(StringTable.GetString(-207285021), StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        // This type passes checkExtra true, so any nonzero body size is reported
                        // as an error.
                        case 0xFFFF:
                            ProcessPlainSegment(StringTable.GetString(-207271652), StringTable.GetString(-207282444), true, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;

                        default:
                            string unknownDesc = StringTable.GetString(-207295218) + segType.ToString(StringTable.GetString(-207337923)) + StringTable.GetString(-207261559);
                            ProcessPlainSegment(unknownDesc, StringTable.GetString(-207285944), false, segSize, hddrSize, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem, ref chksVal);
                            break;
                    }

                    // A handler that could not fit its block in the buffer has set a token here;
                    // the loop then stops and the call reports continuation.
                    cmd = _parseState.GetToken();

                    if (cmd != Codes.StreamCommand.None)
                        continuation = true;
                }
            }

            int dataLen;

            // The body runs past the end of the buffer, so the rest of the buffer is dumped and
            // the remainder is kept for the next call. For example, _segRem 500 and bufRem 200
            // dump 200 bytes and leave _segRem 300.
            if (_segRem > bufRem)
            {
                continuation = true;
                cmd = _contCommand;
                dataLen = bufRem;
                _segRem -= bufRem;
                hddrRem -= bufRem;
                hddrDataRem -= bufRem;
                _parseState.SetTokenOnly(cmd);
            }
            else
            {
                // The remaining body fits, so all of it is consumed, and the next iteration reads
                // a new segment header.
                dataLen = _segRem;
                _segRem = 0;
                hddrRem -= dataLen;
                hddrDataRem -= dataLen;
            }

            // A handler that consumed its whole segment leaves _segRem at zero, so nothing is
            // dumped here.
            if (dataLen != 0)
            {
                CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, _buffer, _fileOffset, bufOffset, dataLen, StringTable.GetString(-207282620), _showBinary, false, true, _cellStyle, _column);

                // The checksum is a plain sum of the unsigned body bytes, added after the header
                // bytes counted in ShowSegmentHeader.
                if (_checksumReqd)
                {
                    for (int i = 0; i < dataLen; i++)
                        chksVal += _buffer[bufOffset + i];
                }

                bufRem -= dataLen;
                bufOffset += dataLen;
            }
        }

        // hddrEnd is only ever set here and never cleared, so otherwise the caller's value is left
        // as it was.
        if (hddrRem == 0 && _validSegs)
            hddrEnd = true;

        return continuation;
    }

    /// <summary>
    /// Needs only the segment header in the buffer. Passing fixedLen 0 to EndSegment leaves all
    /// segSize body bytes for DecodeRecords to dump as binary.
    /// </summary>
    private void ProcessPlainSegment(string segDesc, string sizeSuffix, bool checkExtra, int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int blockLen = hddrSize;

        // Nothing is consumed; the registered token makes DecodeRecords stop and report
        // continuation.
        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(segDesc, sizeSuffix, segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        EndSegment(segSize, 0, blockLen, checkExtra, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The whole body must be in the buffer at once, because fixedLen equals segSize. It is written
    /// as ASCII in rows of up to TextChunkLen characters, with labels on the first row only; for
    /// example, 120 bytes give rows of 50, 50 and 20. EndSegment then finds no body left to dump.
    /// </summary>
    private void ProcessTextSegment(string segDesc, string fieldName, int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = segSize;
        int blockLen = hddrSize + fixedLen;
        // offset is the file offset of the first body byte, and dataOffset is its index in
        // _buffer.
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(segDesc, StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        bool firstLine = true;
        int textRem = segSize;
        int textPos = 0;

        while (textRem > 0)
        {
            int lineLen = textRem > TextChunkLen ? TextChunkLen : textRem;
            string typeName;
            string name;

            if (firstLine)
            {
                typeName = StringTable.GetString(-207285781);
                name = fieldName;
            }
            else
            {
                typeName = string.Empty;
                name = string.Empty;
            }

            // ASCIIEncoding writes '?' for any byte above 0x7F.
            ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, offset + textPos, _column, typeName, name, _ascii.GetString(_buffer, dataOffset + textPos, lineLen));

            textRem -= lineLen;
            textPos += lineLen;
            firstLine = false;
        }

        EndSegment(segSize, fixedLen, blockLen, false, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The body holds two unsigned 16-bit values. checkExtra is true, so a segSize other than 4 is
    /// an error; for example, segSize 6 leaves _segRem 2 and is reported.
    /// </summary>
    private void ProcessSegmentBR(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 4;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207285873), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        ushort value = ReadUInt16(dataOffset);
        AddField(offset, StringTable.GetString(-207285793), value + StringTable.GetString(-207262449));

        value = ReadUInt16(dataOffset + 2);
        AddField(offset + 2, StringTable.GetString(-207285821), value + StringTable.GetString(-207262449));

        EndSegment(segSize, fixedLen, blockLen, true, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// Eight body bytes go to DescribeBits as a font mask (isFont true, isMsl false). checkExtra is
    /// false, so any further body bytes are dumped without an error.
    /// </summary>
    private void ProcessSegmentCC(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 8;
        int blockLen = hddrSize + fixedLen;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207286217), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        DescribeBits(true, false, _fileOffset, _buffer, dataOffset, _parseState, _options, _table);

        EndSegment(segSize, fixedLen, blockLen, false, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The fixed part is six bytes: two 16-bit values, then an entry count at +4. Count entries of
    /// six bytes follow, each with three 16-bit values shown in hex. The length is checked in two
    /// stages: first the fixed part so the count can be read, then the entries.
    /// </summary>
    private void ProcessSegmentGC(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 6;
        int varLen = 0;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;
        ushort count = 0;
        bool countValid = false;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
        }
        else
        {
            count = ReadUInt16(dataOffset + 4);
            // For example, count 10 gives 60 entry bytes, so with a four-byte header blockLen
            // becomes 70; count 400 gives 4 + 6 + 2400 = 2410, which is above 2048.
            varLen = 6 * count;

            if (blockLen + varLen <= MaxSegmentBlock)
            {
                fixedLen += varLen;
                blockLen += varLen;
                countValid = true;
            }
            else
            {
                // On oversize, blockLen keeps only the header and fixed part, so the fields are
                // still shown but the entries are not; the leftover body is later dumped as
                // binary, and the loop then stops.
                _validSegs = false;
            }
        }

        // The second check covers the entries now that their length is known.
        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207286197), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        ushort value = ReadUInt16(dataOffset);
        AddField(offset, StringTable.GetString(-207263314), value.ToString());

        value = ReadUInt16(dataOffset + 2);
        AddField(offset + 2, StringTable.GetString(-207286090), Hex16(value));

        // count was read during the size check above, so it is written here without reading again.
        AddField(offset + 4, StringTable.GetString(-207286120), count.ToString());

        if (countValid)
        {
            for (int i = 0; i < count; i++)
            {
                int pos = i * 6;

                value = ReadUInt16(dataOffset + 6 + pos);
                AddField(offset + 6 + pos, StringTable.GetString(-207286132), Hex16(value));

                value = ReadUInt16(dataOffset + 8 + pos);
                AddField(offset + 8 + pos, StringTable.GetString(-207286032), Hex16(value));

                value = ReadUInt16(dataOffset + 10 + pos);
                AddField(offset + 10 + pos, StringTable.GetString(-207286042), Hex16(value));
            }
        }
        else
        {
            ReportOversize(StringTable.GetString(-207286069), count, blockLen + varLen);
        }

        EndSegment(segSize, fixedLen, blockLen, true, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The fixed part is twelve bytes: a 32-bit hex value, an entry count at +4, and three 16-bit
    /// values. Entries of sixteen bytes follow, each holding a four-character ASCII tag, a 32-bit
    /// hex value, an offset and a length.
    /// </summary>
    private void ProcessSegmentGT(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 12;
        int varLen = 0;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;
        ushort count = 0;
        bool countValid = false;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
        }
        else
        {
            count = ReadUInt16(dataOffset + 4);
            varLen = 16 * count;

            if (blockLen + varLen <= MaxSegmentBlock)
            {
                fixedLen += varLen;
                blockLen += varLen;
                countValid = true;
            }
            else
            {
                _validSegs = false;
            }
        }

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207285343), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        // Entry offsets are counted from the first body byte, so tableBase is that byte's file
        // offset.
        int tableBase = offset;

        uint longValue = ReadUInt32(dataOffset);
        AddField(offset, StringTable.GetString(-207285361), Hex32(longValue));

        AddField(offset + 4, StringTable.GetString(-207285261), count.ToString());

        ushort value = ReadUInt16(dataOffset + 6);
        AddField(offset + 6, StringTable.GetString(-207285274), value.ToString());

        value = ReadUInt16(dataOffset + 8);
        AddField(offset + 8, StringTable.GetString(-207285302), value.ToString());

        value = ReadUInt16(dataOffset + 10);
        AddField(offset + 10, StringTable.GetString(-207285700), value.ToString());

        if (countValid)
        {
            for (int i = 0; i < count; i++)
            {
                int pos = i * 16;

                AddField(offset + 12 + pos, StringTable.GetString(-207285725), _ascii.GetString(_buffer, dataOffset + 12 + pos, 4));

                longValue = ReadUInt32(dataOffset + 16 + pos);
                AddField(offset + 16 + pos, StringTable.GetString(-207285744), Hex32(longValue));

                uint tableOffset = ReadUInt32(dataOffset + 20 + pos);
                // For example, tableBase 100 and tableOffset 40 give a file offset of 140.
                uint absOffset = (uint)(tableBase + tableOffset);

                // An offset of zero is written as fixed text instead of as a number.
                if (tableOffset == 0)
                    AddField(offset + 20 + pos, StringTable.GetString(-207285638), StringTable.GetString(-207297824));
                else
                    AddField(offset + 20 + pos, StringTable.GetString(-207285638), tableOffset.ToString() + StringTable.GetString(-207285650) + absOffset.ToString() + StringTable.GetString(-207285678));

                uint tableLen = ReadUInt32(dataOffset + 24 + pos);
                // A length that is not a multiple of four is also shown padded; for example, 13
                // leaves remainder 1, so padding 3 gives 16.
                int padLen = (int)(tableLen % 4);

                if (padLen == 0)
                {
                    AddField(offset + 24 + pos, StringTable.GetString(-207285693), tableLen.ToString());
                }
                else
                {
                    padLen = 4 - padLen;
                    uint paddedLen = (uint)(tableLen + padLen);
                    AddField(offset + 24 + pos, StringTable.GetString(-207285693), tableLen.ToString() + StringTable.GetString(-207285583) + paddedLen.ToString() + StringTable.GetString(-207337482));
                }

                // Each entry must lie inside the segment body, so both its offset and its offset
                // plus length must be at most segSize; otherwise an error is reported, and it also
                // stops later segments.
                if (tableOffset > segSize || tableOffset + tableLen > segSize)
                    ReportError(StringTable.GetString(-207285608), string.Empty, string.Empty);
            }
        }
        else
        {
            ReportOversize(StringTable.GetString(-207285536), count, blockLen + varLen);
        }

        // checkExtra is false, so body bytes after the entries are dumped as binary without an
        // error.
        EndSegment(segSize, fixedLen, blockLen, false, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The ten body bytes are written as decimal numbers in a single row, joined by a separator
    /// string.
    /// </summary>
    private void ProcessSegmentPA(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 10;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207284968), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        string values = string.Empty;

        for (int i = 0; i < 10; i++)
        {
            byte value = _buffer[dataOffset + i];

            if (values.Length != 0)
                values += StringTable.GetString(-207284987);

            values += value;
        }

        AddField(offset, StringTable.GetString(-207284867), values);

        EndSegment(segSize, fixedLen, blockLen, false, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The body starts with a one-byte value and a one-byte entry count. Count entries of four
    /// bytes follow, each holding two 16-bit values shown in hex.
    /// </summary>
    private void ProcessSegmentVE(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 2;
        int varLen = 0;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;
        ushort count = 0;
        bool countValid = false;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
        }
        else
        {
            // Unlike the GC and GT handlers, this count is a single byte, so it is at most 255.
            count = _buffer[dataOffset + 1];
            varLen = 4 * count;

            if (blockLen + varLen <= MaxSegmentBlock)
            {
                fixedLen += varLen;
                blockLen += varLen;
                countValid = true;
            }
            else
            {
                _validSegs = false;
            }
        }

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207284822), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        ushort value = _buffer[dataOffset];
        AddField(offset, StringTable.GetString(-207263314), value.ToString());

        AddField(offset + 1, StringTable.GetString(-207284847), count.ToString());

        if (countValid)
        {
            for (int i = 0; i < count; i++)
            {
                // Entries start after the two leading bytes, so entry i is at 2 + 4i; for example,
                // entry 3 is at 14.
                int pos = 2 + i * 4;

                value = ReadUInt16(dataOffset + pos);
                AddField(offset + pos, StringTable.GetString(-207284860), Hex16(value));

                pos += 2;

                value = ReadUInt16(dataOffset + pos);
                AddField(offset + pos, StringTable.GetString(-207284753), Hex16(value));
            }
        }
        else
        {
            ReportOversize(StringTable.GetString(-207284783), count, blockLen + varLen);
        }

        EndSegment(segSize, fixedLen, blockLen, true, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The body holds an unsigned 16-bit value followed by a signed 16-bit value, both big-endian.
    /// </summary>
    private void ProcessSegmentVR(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = 4;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207285134), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        ushort value = ReadUInt16(dataOffset);
        AddField(offset, StringTable.GetString(-207263314), value.ToString());

        // The cast to short reads the word as two's complement; for example, bytes FF FE give
        // 65534, which becomes -2.
        short signedValue = (short)(_buffer[dataOffset + 2] * 256 + _buffer[dataOffset + 3]);
        AddField(offset + 2, StringTable.GetString(-207285154), signedValue.ToString());

        EndSegment(segSize, fixedLen, blockLen, true, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// The whole segment must be in the buffer. All bytes before the last four are read as pairs of
    /// 16-bit decimal values, and the final four bytes are read as two hex values.
    /// </summary>
    private void ProcessSegmentVT(int segSize, int hddrSize, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem, ref int chksVal)
    {
        int fixedLen = segSize;
        int blockLen = hddrSize + fixedLen;
        int offset = bufOffset + _fileOffset + hddrSize;
        int dataOffset = bufOffset + hddrSize;

        if (bufRem < blockLen)
        {
            _parseState.BeginToken(_contCommand, -bufRem);
            return;
        }

        ShowSegmentHeader(StringTable.GetString(-207285184), StringTable.GetString(-207285944), segSize, hddrSize, blockLen, bufOffset, ref chksVal);

        // For example, segSize 20 gives 16 / 4 = 4 pairs, so the closing values start at 16.
        // Math.Max keeps the pair count at zero when segSize is below 4.
        ushort pairCount = (ushort)(System.Math.Max(segSize - 4, 0) / 4);
        ushort value;

        for (int i = 0; i < pairCount; i++)
        {
            int pos = i * 4;

            value = ReadUInt16(dataOffset + pos);
            AddField(offset + pos, StringTable.GetString(-207260001), value.ToString());

            value = ReadUInt16(dataOffset + pos + 2);
            AddField(offset + pos + 2, StringTable.GetString(-207285082), value.ToString());
        }

        int endPos = pairCount * 4;

        // The lengths are recomputed from the bytes actually parsed. For example, segSize 14 gives
        // 2 pairs, endPos 8 and fixedLen 12, so EndSegment leaves _segRem 2 and reports it as
        // extra.
        blockLen = hddrSize + endPos + 4;
        fixedLen = endPos + 4;

        value = ReadUInt16(dataOffset + endPos);
        AddField(offset + endPos, StringTable.GetString(-207285109), Hex16(value));

        value = ReadUInt16(dataOffset + endPos + 2);
        AddField(offset + endPos + 2, StringTable.GetString(-207284993), Hex16(value));

        EndSegment(segSize, fixedLen, blockLen, true, ref bufRem, ref bufOffset, ref hddrRem, ref hddrDataRem);
    }

    /// <summary>
    /// Writes the type row at the segment start and the size row at +2; when binary display is on,
    /// it first dumps the header plus fixed fields as binary. The same blockLen bytes are added to
    /// the checksum, and EndSegment then steps past them, so DecodeRecords never counts them again.
    /// </summary>
    private void ShowSegmentHeader(string segDesc, string sizeSuffix, int segSize, int hddrSize, int blockLen, int bufOffset, ref int chksVal)
    {
        int offset = bufOffset + _fileOffset;

        if (_showBinary)
            CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, _buffer, _fileOffset, bufOffset, blockLen, StringTable.GetString(-207282517), true, false, true, _cellStyle, _column);

        if (_checksumReqd)
        {
            for (int i = 0; i < blockLen; i++)
                chksVal += _buffer[bufOffset + i];
        }

        ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, offset, _column, StringTable.GetString(-207282532), string.Empty, segDesc);

        // The size row shows the body size and the total including the header; for example,
        // segSize 300 with a four-byte header shows 300 and 304.
        ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, offset + 2, _column, StringTable.GetString(-207282560), string.Empty, segSize + StringTable.GetString(-207313466) + (segSize + hddrSize) + sizeSuffix);
    }

    /// <summary>
    /// Steps all four counters past the block the handler parsed, then sets _segRem to the body
    /// bytes beyond the fixed fields so DecodeRecords can dump them.
    /// </summary>
    private void EndSegment(int segSize, int fixedLen, int blockLen, bool checkExtra, ref int bufRem, ref int bufOffset, ref int hddrRem, ref int hddrDataRem)
    {
        bufOffset += blockLen;
        bufRem -= blockLen;
        hddrRem -= blockLen;
        hddrDataRem -= blockLen;

        // A body longer than what the header has left is an error, and _segRem is clamped so the
        // dump stops at the header's end; for example, segSize 500, fixedLen 0 and hddrRem 100
        // give _segRem 100.
        if (segSize - fixedLen > hddrRem)
        {
            ReportError(StringTable.GetString(-207282482) + segSize + StringTable.GetString(-207285965), StringTable.GetString(-207285977) + hddrRem + StringTable.GetString(-207285995), StringTable.GetString(-207261493));
            _segRem = hddrRem;
            return;
        }

        _segRem = segSize - fixedLen;

        // Handlers that pass checkExtra expect a body of exactly fixedLen bytes, so any surplus is
        // reported, which also stops later segments.
        if (checkExtra && _segRem != 0)
            ReportError(StringTable.GetString(-207285901) + _segRem + StringTable.GetString(-207285928), string.Empty, string.Empty);
    }

    /// <summary>
    /// Every field row uses the same type label and is placed at the given file offset.
    /// </summary>
    private void AddField(int offset, string name, string value)
    {
        ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, offset, _column, StringTable.GetString(-207285781), name, value);
    }

    /// <summary>
    /// Reports the count, the total length it implies, and the MaxSegmentBlock limit as three error
    /// rows.
    /// </summary>
    private void ReportOversize(string countDesc, ushort count, int totalLen)
    {
        ReportError(countDesc + count, StringTable.GetString(-207285467) + totalLen + StringTable.GetString(-207258242), StringTable.GetString(-207285390) + MaxSegmentBlock + StringTable.GetString(-207258242));
    }

    /// <summary>
    /// Big-endian; for example, bytes 12 34 give 0x1234, which is 4660. Handlers call it only after
    /// bufRem has been checked against their blockLen.
    /// </summary>
    private ushort ReadUInt16(int pos)
    {
        return (ushort)(_buffer[pos] * 256 + _buffer[pos + 1]);
    }

    /// <summary>
    /// Big-endian over four bytes. Unsigned arithmetic keeps a first byte of 0x80 or more from
    /// turning the result negative.
    /// </summary>
    private uint ReadUInt32(int pos)
    {
        return _buffer[pos] * 65536u * 256u + _buffer[pos + 1] * 65536u + _buffer[pos + 2] * 256u + _buffer[pos + 3];
    }

    /// <summary>
    /// The hex text is a prefix string followed by the value formatted with a format string from
    /// StringTable.
    /// </summary>
    private string Hex16(ushort value)
    {
        return StringTable.GetString(-207295218) + value.ToString(StringTable.GetString(-207337923));
    }

    private string Hex32(uint value)
    {
        return StringTable.GetString(-207295218) + value.ToString(StringTable.GetString(-207321312));
    }

    /// <summary>
    /// _validSegs is cleared before anything is written, so any reported error ends the
    /// DecodeRecords loop; empty second and third lines are skipped.
    /// </summary>
    private void ReportError(string line1, string line2, string line3)
    {
        _validSegs = false;

        ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, line1);

        if (line2 != string.Empty)
            ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, line2);

        if (line3 != string.Empty)
            ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, line3);
    }
}
