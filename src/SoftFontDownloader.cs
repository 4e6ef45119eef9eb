/*
 * Decodes one download block over as many calls as the buffer supply needs. ReadFontData waits
 * until the 8-byte header is buffered, and pReadType reports its fields and checks the block kind.
 * An accepted block hands the rest of its data to a BinaryLogDecoder created once per instance,
 * while a rejected header sends the block to a skip stage that consumes the remaining bytes. The
 * stage, the first-block flag and the byte counters live in fields, so a block split across
 * buffers must be fed to one instance; an eqOK token starts a new block and any other token
 * resumes.
 */
using System.Data;

//
//  Decodes the 8-byte header of a download block, passes the following
//  data on to the binary decoder, or skips the data if the header is
//  not recognised.
//

internal sealed class SoftFontDownloader
    {
    private ParseOptions mOptions;
    /// <summary>
    /// Created in the constructor and reused for every block this instance handles.
    /// </summary>
    private BinaryLogDecoder mDecoder;
    private DataTable mTable;
    private DownloadState mDecodeState;
    private DownloadKind mType;
    private byte[] mBuffer;
    private int mFileOffset;
    private int mLevel;
    private bool mDecodeResult;
    /// <summary>
    /// True only for the first decoder call of a block; it is cleared after each call to
    /// DecodeRecords.
    /// </summary>
    private bool mFirstBlock;
    private int mBlockLength;
    /// <summary>
    /// Bytes of the block not yet consumed, header included; it is passed by reference to the
    /// decoder.
    /// </summary>
    private int mBlockRemaining;
    private int mBlockStart;
    /// <summary>
    /// Block length less the 8 header bytes; for example, 120 - 8 = 112.
    /// </summary>
    private int mDataLength;
    private int mDataRemaining;
    private bool mShowBinary;
    private Codes.CellStyle mOffsetFormat;

    public SoftFontDownloader()
        {
        mDecoder = new BinaryLogDecoder();
        }

    //
    //  binDataLen  = length of the download data
    //  buf         = buffer
    //  fileOffset  = file offset of the buffer start
    //  bufRem      = bytes remaining in the buffer
    //  bufOffset   = current position in the buffer
    //  parseState  = parser state
    //  options     = parse options
    //  table       = the diagnostic table
    //
    public bool ReadFontData(int binDataLen, byte[] buf, int fileOffset, ref int bufRem, ref int bufOffset, ParseState parseState, ParseOptions options, DataTable table)
        {
        int dataLen;
        bool invalidSeq = false;

        mTable = table;
        mBuffer = buf;
        mFileOffset = fileOffset;
        mLevel = parseState.GetColumn();
        mOptions = options;
        Codes.StreamCommand command = parseState.GetToken();
        mOffsetFormat = mOptions.GetOffsetFormat();
        mShowBinary = mOptions.IsPclxlShowBinary();

        // A fresh block resets stage, result and counters; otherwise the stored stage is resumed
        // and the token cleared.
        if (command == Codes.StreamCommand.eqOK)
            {
            mDecodeState = DownloadState.dsReadType;
            mDecodeResult = true;
            mFirstBlock = true;
            mBlockLength = binDataLen;
            mBlockRemaining = binDataLen;
            mBlockStart = fileOffset + bufOffset;
            }
        else
            {
            command = Codes.StreamCommand.eqOK;
            parseState.Reset();
            }

        //  the header must be wholly in the buffer
        if (mDecodeState == DownloadState.dsReadType)
            {
            // With fewer than 8 bytes, the stage stays dsReadType and the need-more token is
            // recorded with the negated buffered count.
            if (bufRem < 8)
                {
                command = Codes.StreamCommand.eqNeedMoreDataFB;
                parseState.BeginToken(command, -bufRem);
                }
            else
                {
                mDecodeState = DownloadState.dsReadHeader;
                }
            }

        if (mDecodeState == DownloadState.dsReadHeader)
            {
            // pReadType only reads the header; it is consumed here even when rejected, so skipping
            // starts after it.
            pReadType(ref bufRem, ref bufOffset);
            bufRem -= 8;
            mBlockRemaining -= 8;
            bufOffset += 8;

            if (mDecodeResult)
                {
                mDecodeState = DownloadState.dsDecodeData;
                }
            else
                {
                mDecodeState = DownloadState.dsUnhandled;
                }
            }

        if (mDecodeState == DownloadState.dsDecodeData)
            {
            int level = 0;

            // Buffer position, counters and the invalid-sequence flag are passed by reference, so
            // the decoder advances them itself, and the level starts at 0 on each call. The stage
            // stays dsDecodeData, so later calls for this block come straight back here.
            mDecoder.DecodeRecords(mBuffer, mFileOffset, false, mFirstBlock, true, ref bufRem, ref bufOffset, ref mDataRemaining, ref mBlockRemaining, ref level, ref invalidSeq, parseState, mOptions, mTable);
            mFirstBlock = false;
            }

        if (mDecodeState == DownloadState.dsFinished)
            {
            return mDecodeResult;
            }

        // The rejection message is written once, in the call where the stage turns into
        // dsSkipData.
        if (mDecodeState == DownloadState.dsUnhandled)
            {
            mDecodeState = DownloadState.dsSkipData;
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207262967));
            }

        //  skip the rest of an unrecognised block; if the length is more than
        //  the amount in the buffer, the rest is skipped on the next call
        if (mDecodeState == DownloadState.dsSkipData && mBlockRemaining != 0)
            {
            // Example: 192 bytes left with 100 buffered skips 100 and asks for more; the next call
            // skips the last 92.
            if (mBlockRemaining > bufRem)
                {
                command = Codes.StreamCommand.eqNeedMoreDataFB;
                dataLen = bufRem;
                mBlockRemaining -= bufRem;
                parseState.SetTokenOnly(command);
                }
            else
                {
                command = Codes.StreamCommand.eqOK;
                parseState.Reset();
                dataLen = mBlockRemaining;
                mBlockRemaining = 0;
                }

            if (dataLen != 0)
                {
                // Skipped bytes go through WriteBinaryData, with the show-binary option passed as
                // a flag.
                CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, buf, fileOffset, bufOffset, dataLen, StringTable.GetString(-207263370), mShowBinary, false, true, mOffsetFormat, mLevel);
                bufRem -= dataLen;
                bufOffset += dataLen;
                }
            }
        return mDecodeResult;
        }

    //
    //  displays the 8 header bytes at the current buffer position
    //
    //  bufRem      = bytes remaining in the buffer
    //  bufOffset   = current position in the buffer
    //
    private void pReadType(ref int bufRem, ref int bufOffset)
        {
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + 8.ToString() + StringTable.GetString(-207257694), StringTable.GetString(-207282972));

        if (mShowBinary)
            {
            CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, 8, string.Empty, mShowBinary, false, true, mOffsetFormat, mLevel);
            }

        // Only kind 0 is accepted; the data length is then the block length less the header.
        mType = (DownloadKind)mBuffer[bufOffset];

        if (mType == DownloadKind.Download)
            {
            mDataLength = mBlockLength - 8;
            mDataRemaining = mDataLength;
            }
        else
            {
            mDecodeResult = false;
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263178) + mType + StringTable.GetString(-207263208));
            }

        // A rejected kind stops the breakdown after the error rows.
        if (!mDecodeResult)
            {
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263226));
            return;
            }

        char symSetLetter;
        int value, symSetNo, letterCode;
        string message, symSet;
        FontFormat format;

        if (mType == DownloadKind.Download)
            {
            message = StringTable.GetString(-207282998);
            }
        else
            {
            message = mType + StringTable.GetString(-207261559);
            }
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261447), string.Empty, message);

        // Byte 1 names one of the values 0 to 3; any other value prints as its number.
        value = mBuffer[bufOffset + 1];

        switch (value)
            {
            case 0:
                message = StringTable.GetString(-207261009);
                break;
            case 1:
                message = StringTable.GetString(-207261027);
                break;
            case 2:
                message = StringTable.GetString(-207261056);
                break;
            case 3:
                message = StringTable.GetString(-207260946);
                break;
            default:
                message = value + StringTable.GetString(-207261559);
                break;
            }
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260971), string.Empty, message);

        //  symbol set: number in the top 11 bits, letter in the low 5 bits
        value = mBuffer[bufOffset + 2] * 256 + mBuffer[bufOffset + 3];
        // Example: 277 = 8 * 32 + 21 gives number 8 and letter 21 + 64 = 'U', shown as 8U; the raw
        // value is shown as well.
        symSetNo = value >> 5;
        letterCode = (value & 31) + 64;
        symSetLetter = (char)letterCode;
        symSet = symSetNo.ToString() + symSetLetter;
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282382), StringTable.GetString(-207261925), value.ToString());
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261938), StringTable.GetString(-207261825), symSet);

        // Byte 4 is the format, where 1 and 254 are named; byte 5 reuses symSetNo and is shown as
        // a plain number.
        format = (FontFormat)mBuffer[bufOffset + 4];
        symSetNo = mBuffer[bufOffset + 5];

        switch (format)
            {
            case FontFormat.TrueType:
                message = StringTable.GetString(-207261796);
                break;
            case FontFormat.Bitmap:
                message = StringTable.GetString(-207261822);
                break;
            default:
                message = format.ToString() + StringTable.GetString(-207261559);
                break;
            }
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261712), StringTable.GetString(-207261725), message);
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207261743), symSetNo.ToString());

        // Bytes 6 and 7 form one big-endian unsigned value.
        value = mBuffer[bufOffset + 6] * 256 + mBuffer[bufOffset + 7];
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262499), string.Empty, value.ToString());
        }

    #region Data-defs
    /// <summary>
    /// Compared with header byte 0; any other value rejects the block.
    /// </summary>
    private enum DownloadKind : byte
        {
        Download = 0
        }

    private enum FontFormat : byte
        {
        TrueType = 1,
        Bitmap = 254
        }

    /// <summary>
    /// Stages of ReadFontData; dsUnhandled becomes dsSkipData within the same call.
    /// </summary>
    private enum DownloadState
        {
        dsReadType = 0,
        dsReadHeader = 1,
        dsDecodeData = 2,
        dsFinished = 3,
        dsUnhandled = 4,
        dsSkipData = 5
        }
    #endregion
    }
