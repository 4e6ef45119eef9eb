/*
 * Decodes one downloaded character in stages, over as many calls as the buffer supply needs.
 * ProcessCharacter runs a state machine held in mDecodeState: first the two format bytes
 * (pReadHandler), then the class-specific header (pBreakDownFH), then the glyph data
 * (pDownloadBitmap, pDownloadBitmapBlock or pDownloadTrueType). If the type, class or a size check
 * fails, it falls back to skipping the rest of the character. The stages share the buffer, the
 * remaining-byte counter and the header length through fields, and they write rows into the same
 * DataTable. A call whose token is eqOK resets these fields, and any other token resumes from the
 * stored stage, so one character must be fed to one instance.
 */
using System.Data;

//
//  Decodes the header of a downloaded character (bitmap or TrueType),
//  and optionally shows the dot pattern of bitmap characters.
//

internal sealed class GlyphDataReader
    {
    private ParseState mParseState;
    private ParseOptions mOptions;
    private DataTable mTable;
    /// <summary>
    /// Stage reached so far; it is kept between calls so that a character split across buffers
    /// resumes where it stopped.
    /// </summary>
    private ReadState mDecodeState;
    private FontType mFontType;
    private FontSubclass mClass;
    private byte[] mBuffer;
    private int mFileOffset;
    private int mLevel;
    private int mCharLength;
    /// <summary>
    /// Bytes of the character not yet consumed. It starts at the full length and falls by 2 for the
    /// format bytes, by mHeaderLength for the header and by each data block.
    /// </summary>
    private int mCharRemaining;
    private int mCharStart;
    /// <summary>
    /// Header size after the two format bytes, set by class in pReadHandler: 8 for bitmap, and 4, 8
    /// or 10 for TrueType classes 0, 1 and 2.
    /// </summary>
    private int mHeaderLength;
    /// <summary>
    /// Bytes left for glyph data right after the header; pDownloadBitmap compares it with the 2048
    /// drawing limit.
    /// </summary>
    private int mGlyphDataLength;
    private int mGlyphHeight;
    private int mGlyphWidth;
    /// <summary>
    /// TrueType size field read as a signed 16-bit value; it must equal the character length minus
    /// the two format bytes.
    /// </summary>
    private int mCharDataSize;
    private int mGlyphMaxHeight;
    private int mGlyphMaxWidth;
    private bool mShowBinary;
    /// <summary>
    /// Value returned to the caller; it becomes false once the type, class or a size check fails.
    /// </summary>
    private bool mDecodeResult;
    private bool mShowGlyph;
    private bool mBitmap;
    private bool mTrueType;
    private Codes.CellStyle mOffsetFormat;

    //
    //  binDataLen  = length of the character data
    //  buf         = buffer
    //  fileOffset  = file offset of the buffer start
    //  bufRem      = bytes remaining in the buffer
    //  bufOffset   = current position in the buffer
    //  parseState  = parser state
    //  options     = parse options
    //  table       = the diagnostic table
    //
    public bool ProcessCharacter(int binDataLen, byte[] buf, int fileOffset, ref int bufRem, ref int bufOffset, ParseState parseState, ParseOptions options, DataTable table)
        {
        mTable = table;
        mBuffer = buf;
        mFileOffset = fileOffset;
        mParseState = parseState;
        mOptions = options;

        int dataLen;
        // The column from the shared parse state becomes the report level for every row written
        // for this character.
        Codes.StreamCommand command = mParseState.GetToken();
        mLevel = mParseState.GetColumn();
        mOffsetFormat = mOptions.GetOffsetFormat();
        mShowBinary = mOptions.IsPclxlShowBinary();
        // Display options and drawing limits are read again on every call, not once per character.
        mOptions.LoadPclxlFontDraw(ref mShowGlyph, ref mGlyphMaxHeight, ref mGlyphMaxWidth);

        // Only a fresh character resets the stage, result and counters; the start offset is the
        // absolute file position of the first format byte.
        if (command == Codes.StreamCommand.eqOK)
            {
            mDecodeState = ReadState.dsReadType;
            mDecodeResult = true;
            mCharLength = binDataLen;
            mCharRemaining = binDataLen;
            mCharStart = fileOffset + bufOffset;
            // -1 marks the glyph size as unknown until a bitmap header supplies it.
            mGlyphHeight = -1;
            mGlyphWidth = -1;
            }
        else
            {
            // On a resumed call the pending token is cleared and decoding continues at the stored
            // mDecodeState.
            command = Codes.StreamCommand.eqOK;
            mParseState.Reset();
            }

        //  the two format bytes must be in the buffer
        if (mDecodeState == ReadState.dsReadType)
            {
            // With fewer than two bytes, the stage stays dsReadType and nothing is consumed;
            // BeginToken records the need-more token with the negated count of buffered bytes.
            if (bufRem < 2)
                {
                command = Codes.StreamCommand.eqNeedMoreDataChar;
                mParseState.BeginToken(command, -bufRem);
                }
            else
                {
                pReadHandler(ref bufRem, ref bufOffset);
                }
            }

        //  the whole character header must be in the buffer
        if (mDecodeState == ReadState.dsCheckHeader)
            {
            // Same wait for the whole header, whose size pReadHandler set; for example, a TrueType
            // class 2 header waits until 10 bytes are buffered.
            if (mHeaderLength > bufRem)
                {
                command = Codes.StreamCommand.eqNeedMoreDataChar;
                mParseState.BeginToken(command, -bufRem);
                }
            else
                {
                mDecodeState = ReadState.dsBreakdownFH;
                }
            }

        // The stage checks are separate ifs, not else-ifs, so one call can run several stages in a
        // row when the buffer holds enough bytes.
        if (mDecodeState == ReadState.dsBreakdownFH)
            {
            pBreakDownFH(ref bufRem, ref bufOffset);
            }

        // Data stages run only while bytes of the character remain; the font type stored by
        // pReadHandler picks the handler.
        if (mDecodeState == ReadState.dsDownloadFirst && mCharRemaining != 0)
            {
            if (mFontType == FontType.Bitmap)
                {
                pDownloadBitmap(ref bufRem, ref bufOffset);
                }
            else if (mFontType == FontType.TrueType)
                {
                pDownloadTrueType(ref bufRem, ref bufOffset);
                }
            else
                {
                mDecodeState = ReadState.dsUnhandled;
                }
            }

        // Reached on calls after pDownloadBitmap switched to block mode. In the call that made the
        // switch, bufRem is already zero, so the block handler reports nothing and only renews the
        // need-more token.
        if (mDecodeState == ReadState.dsDownloadBlock && mCharRemaining != 0)
            {
            if (mFontType == FontType.Bitmap)
                {
                pDownloadBitmapBlock(ref bufRem, ref bufOffset);
                }
            else if (mFontType == FontType.TrueType)
                {
                pDownloadTrueType(ref bufRem, ref bufOffset);
                }
            else
                {
                mDecodeState = ReadState.dsUnhandled;
                }
            }

        // A completed bitmap character returns here without entering the skip stage.
        if (mDecodeState == ReadState.dsFinished)
            {
            return mDecodeResult;
            }

        // A rejected stage lands here once; the state then moves to dsSkipData, so the message row
        // is written only in the first call.
        if (mDecodeState == ReadState.dsUnhandled)
            {
            mDecodeState = ReadState.dsSkipData;
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207263459));
            }

        //  skip the rest of an unrecognised character; if the length is more
        //  than the amount in the buffer, the rest is skipped on the next call
        if (mDecodeState == ReadState.dsSkipData && mCharRemaining != 0)
            {
            // Example: 300 bytes left with 120 buffered reports and consumes 120, keeps 180 and
            // asks for more; the next call skips the 180 if they are all present.
            if (mCharRemaining > bufRem)
                {
                command = Codes.StreamCommand.eqNeedMoreDataChar;
                dataLen = bufRem;
                mCharRemaining -= bufRem;
                mParseState.SetTokenOnly(command);
                }
            else
                {
                command = Codes.StreamCommand.eqOK;
                mParseState.Reset();
                dataLen = mCharRemaining;
                mCharRemaining = 0;
                }

            // The skipped bytes are reported as one row at their file offset and are not dumped.
            if (dataLen != 0)
                {
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, fileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + dataLen + StringTable.GetString(-207257694), string.Empty);
                bufRem -= dataLen;
                bufOffset += dataLen;
                }
            }
        return mDecodeResult;
        }

    //
    //  reads the format and class bytes
    //
    //  bufRem      = bytes remaining in the buffer
    //  bufOffset   = current position in the buffer
    //
    private void pReadHandler(ref int bufRem, ref int bufOffset)
        {
        // The caller has already checked that both bytes are buffered; they are reported first and
        // then decoded.
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + 2 + StringTable.GetString(-207257694), StringTable.GetString(-207263387));

        if (mShowBinary)
            {
            CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, 2, string.Empty, true, false, true, mOffsetFormat, mLevel);
            }

        // The first byte is the font type and the second is the class. Both are cast straight to
        // the enums, so an undefined byte keeps its number and prints as that number.
        mFontType = (FontType)mBuffer[bufOffset];
        mClass = (FontSubclass)mBuffer[bufOffset + 1];
        // Reset here so that the type and class checks below decide the result afresh.
        mDecodeResult = true;

        string message;

        switch (mFontType)
            {
            case FontType.Bitmap:
                message = StringTable.GetString(-207263416);
                mBitmap = true;
                mTrueType = false;
                break;
            case FontType.TrueType:
                message = StringTable.GetString(-207263304);
                mBitmap = false;
                mTrueType = true;
                break;
            default:
                message = mFontType.ToString() + StringTable.GetString(-207261559);
                mBitmap = false;
                mTrueType = false;
                mDecodeResult = false;
                break;
            }
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207263314), string.Empty, message);

        // Default message for a class byte that does not fit the font type; it is replaced when
        // the class matches.
        message = mClass.ToString() + StringTable.GetString(-207261559);

        // Header length depends on both type and class: bitmap class 0 takes 8 bytes, and TrueType
        // classes 0, 1 and 2 take 4, 8 and 10. Any other pair clears mDecodeResult.
        if (mBitmap)
            {
            if (mClass == FontSubclass.Bitmap)
                {
                message = StringTable.GetString(-207263416);
                mHeaderLength = 8;
                }
            else
                {
                mDecodeResult = false;
                }
            }
        else if (mTrueType)
            {
            // FontSubclass.Bitmap and TTFClass0 are both 0, so the same class byte is read
            // differently only through mFontType.
            if (mClass == FontSubclass.TTFClass0)
                {
                message = StringTable.GetString(-207263336);
                mHeaderLength = 4;
                }
            else if (mClass == FontSubclass.TTFClass1)
                {
                message = StringTable.GetString(-207263349);
                mHeaderLength = 8;
                }
            else if (mClass == FontSubclass.TTFClass2)
                {
                message = StringTable.GetString(-207263237);
                mHeaderLength = 10;
                }
            else
                {
                mDecodeResult = false;
                }
            }
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261006), string.Empty, message);

        // The format bytes are consumed whether or not they were accepted, so a rejected character
        // is skipped from the byte after them.
        bufRem -= 2;
        bufOffset += 2;
        mCharRemaining -= 2;

        if (mDecodeResult)
            {
            mDecodeState = ReadState.dsCheckHeader;
            return;
            }

        // ProcessCharacter turns dsUnhandled into dsSkipData and skips the remaining
        // mCharRemaining bytes.
        mDecodeState = ReadState.dsUnhandled;
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207263266));
        }

    //
    //  displays the character header fields and checks the data size
    //
    private void pBreakDownFH(ref int bufRem, ref int bufOffset)
        {
        // Runs only after ProcessCharacter has seen the whole header in the buffer, so all
        // mHeaderLength bytes at bufOffset can be read directly.
        ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + mHeaderLength + StringTable.GetString(-207257694), StringTable.GetString(-207263684));

        if (mShowBinary)
            {
            CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, mHeaderLength, string.Empty, true, false, true, mOffsetFormat, mLevel);
            }

        ushort wordValue;
        uint dataSize;
        short value;

        // The bitmap header holds four big-endian 16-bit fields at offsets 0, 2, 4 and 6. The
        // first two are shown as signed values; the last two are the width, counted in bits per
        // row, and the height.
        if (mFontType == FontType.Bitmap)
            {
            value = (short)(mBuffer[bufOffset] * 256 + mBuffer[bufOffset + 1]);
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260360), string.Empty, value.ToString() + StringTable.GetString(-207260369));

            value = (short)(mBuffer[bufOffset + 2] * 256 + mBuffer[bufOffset + 3]);
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260389), string.Empty, value.ToString() + StringTable.GetString(-207260369));

            mGlyphWidth = (ushort)(mBuffer[bufOffset + 4] * 256 + mBuffer[bufOffset + 5]);
            // Rows are padded to whole bytes: a width of 10 gives 10 / 8 = 1, plus 1 for the
            // remainder, so 2 bytes per row.
            ushort bytesPerRow = (ushort)(mGlyphWidth / 8);
            if (mGlyphWidth % 8 != 0)
                {
                bytesPerRow++;
                }

            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260407), string.Empty, mGlyphWidth + StringTable.GetString(-207260304) + bytesPerRow + StringTable.GetString(-207260325));

            mGlyphHeight = (ushort)(mBuffer[bufOffset + 6] * 256 + mBuffer[bufOffset + 7]);
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260348), string.Empty, mGlyphHeight.ToString() + StringTable.GetString(-207260369));

            // Expected bitmap size; for example, 2 bytes per row times a height of 12 gives 24
            // bytes.
            dataSize = (uint)(bytesPerRow * mGlyphHeight);
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260285), string.Empty, dataSize + StringTable.GetString(-207260181) + mGlyphHeight + StringTable.GetString(-207260205) + bytesPerRow + StringTable.GetString(-207260221));

            //  the bitmap size must agree with the character length less
            //  the format bytes and the header
            if (dataSize != mCharLength - 2 - mHeaderLength)
                {
                // Continuing the example, 24 bytes of data with the 8-byte header need a character
                // length of 24 + 2 + 8 = 34. Any other length rejects the character, and the three
                // rows set out this arithmetic.
                mDecodeResult = false;
                mDecodeState = ReadState.dsUnhandled;
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207260611) + dataSize + StringTable.GetString(-207261311));
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261215) + mCharLength + StringTable.GetString(-207260647) + 2 + StringTable.GetString(-207260671));
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207263720) + mHeaderLength + StringTable.GetString(-207258242));
                }
            }
        else if (mTrueType)
            {
            // Read as signed 16-bit, so a field of 32768 or more turns negative and fails the
            // length check below.
            mCharDataSize = (short)(mBuffer[bufOffset] * 256 + mBuffer[bufOffset + 1]);
            // Glyph bytes are reported as the size field less the header; for example, 100 - 8 =
            // 92 for class 1.
            wordValue = (ushort)(mCharDataSize - mHeaderLength);
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260088), string.Empty, mCharDataSize.ToString() + StringTable.GetString(-207263731) + mHeaderLength + StringTable.GetString(-207259882) + wordValue + StringTable.GetString(-207337482));

            // The size field counts everything after the two format bytes, so a character of
            // length 102 needs a field of 100.
            if (mCharDataSize + 2 != mCharLength)
                {
                mDecodeResult = false;
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263638) + mCharDataSize + StringTable.GetString(-207261311));
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261215) + mCharLength + StringTable.GetString(-207261240) + 2 + StringTable.GetString(-207258242));
                }
            else
                {
                // Classes 1 and 2 carry two extra signed fields at offsets 2 and 4, and class 2
                // adds a third at offset 6.
                if (mClass == FontSubclass.TTFClass1 || mClass == FontSubclass.TTFClass2)
                    {
                    value = (short)(mBuffer[bufOffset + 2] * 256 + mBuffer[bufOffset + 3]);
                    ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207263658), string.Empty, value.ToString() + StringTable.GetString(-207263553));
                    }
                if (mClass == FontSubclass.TTFClass1 || mClass == FontSubclass.TTFClass2)
                    {
                    value = (short)(mBuffer[bufOffset + 4] * 256 + mBuffer[bufOffset + 5]);
                    ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207263571), string.Empty, value.ToString() + StringTable.GetString(-207263553));
                    }
                if (mClass == FontSubclass.TTFClass2)
                    {
                    value = (short)(mBuffer[bufOffset + 6] * 256 + mBuffer[bufOffset + 7]);
                    ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207263594), string.Empty, value.ToString() + StringTable.GetString(-207263553));
                    }

                // The last reported field is the final two bytes of the header in each class:
                // offset 2 of 4, 6 of 8, or 8 of 10.
                wordValue = 0;
                if (mClass == FontSubclass.TTFClass0)
                    {
                    wordValue = (ushort)(mBuffer[bufOffset + 2] * 256 + mBuffer[bufOffset + 3]);
                    }
                else if (mClass == FontSubclass.TTFClass1)
                    {
                    wordValue = (ushort)(mBuffer[bufOffset + 6] * 256 + mBuffer[bufOffset + 7]);
                    }
                else if (mClass == FontSubclass.TTFClass2)
                    {
                    wordValue = (ushort)(mBuffer[bufOffset + 8] * 256 + mBuffer[bufOffset + 9]);
                    }
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207263490), string.Empty, wordValue.ToString());
                }
            }

        // The header is consumed even when a check failed, so the skip stage starts at the glyph
        // data.
        bufRem -= mHeaderLength;
        bufOffset += mHeaderLength;
        mCharRemaining -= mHeaderLength;
        // Glyph data size is kept apart because mCharRemaining keeps falling as blocks are read.
        mGlyphDataLength = mCharRemaining;

        if (mDecodeResult)
            {
            mDecodeState = ReadState.dsDownloadFirst;
            return;
            }

        mDecodeState = ReadState.dsUnhandled;
        }

    //
    //  first block of bitmap data; when the glyph is to be shown, the
    //  whole of its data is wanted in one buffer
    //
    private void pDownloadBitmap(ref int bufRem, ref int bufOffset)
        {
        Codes.StreamCommand command;
        int dataLen;
        bool sizeIssues = false;

        // The size check matters only when drawing; otherwise sizeIssues stays false. Height,
        // width or data length over its limit each block the drawing, and 2048 is the fixed data
        // limit.
        if (mShowGlyph)
            {
            if (mGlyphHeight > mGlyphMaxHeight ||
                    mGlyphWidth > mGlyphMaxWidth ||
                    mGlyphDataLength > 2048)
                {
                sizeIssues = true;
                }
            else
                {
                sizeIssues = false;
                }
            }

        if (mCharRemaining > bufRem)
            {
            // When drawing, the buffered bytes are not reported yet. The parse state gets an
            // eqContinuation token with the negated buffered count, the buffer is marked as used,
            // and the stage stays dsDownloadFirst, so the next call tries again.
            if (mShowGlyph && !sizeIssues)
                {
                command = Codes.StreamCommand.eqContinuation;
                mParseState.BeginToken(command, -bufRem);
                bufOffset += bufRem;
                bufRem = 0;
                dataLen = 0;
                }
            else
                {
                // Otherwise the buffered part is reported now, and the rest goes to
                // pDownloadBitmapBlock on later calls.
                mDecodeState = ReadState.dsDownloadBlock;
                command = Codes.StreamCommand.eqNeedMoreDataChar;
                dataLen = bufRem;
                mCharRemaining -= bufRem;
                mParseState.SetTokenOnly(command);
                }
            }
        else
            {
            // All remaining data is buffered, so it is consumed as one block and the character is
            // finished.
            command = Codes.StreamCommand.eqOK;
            mParseState.Reset();
            dataLen = mCharRemaining;
            mCharRemaining = 0;
            mDecodeState = ReadState.dsFinished;
            }

        if (dataLen != 0)
            {
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + dataLen + StringTable.GetString(-207257694), StringTable.GetString(-207260115));

            if (mShowBinary)
                {
                CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, dataLen, string.Empty, true, false, true, mOffsetFormat, mLevel);
                }

            // Without size issues this is reached only with the whole data buffered. With size
            // issues, pShowGlyph writes warnings, possibly for a partial block.
            if (mShowGlyph)
                {
                pShowGlyph(bufOffset, dataLen, sizeIssues);
                }

            bufRem -= dataLen;
            bufOffset += dataLen;
            }
        }

    //
    //  further blocks of bitmap data
    //
    private void pDownloadBitmapBlock(ref int bufRem, ref int bufOffset)
        {
        Codes.StreamCommand command;
        int dataLen;

        // Example: 500 data bytes arriving as 200, 200 and 100 are taken by pDownloadBitmap and
        // then by two calls here; the last call sets dsFinished.
        if (mCharRemaining > bufRem)
            {
            command = Codes.StreamCommand.eqNeedMoreDataChar;
            dataLen = bufRem;
            mCharRemaining -= bufRem;
            mParseState.SetTokenOnly(command);
            }
        else
            {
            command = Codes.StreamCommand.eqOK;
            mParseState.Reset();
            dataLen = mCharRemaining;
            mCharRemaining = 0;
            mDecodeState = ReadState.dsFinished;
            }

        if (dataLen != 0)
            {
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + dataLen + StringTable.GetString(-207257694), StringTable.GetString(-207260115));

            if (mShowBinary)
                {
                CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, dataLen, string.Empty, true, false, true, mOffsetFormat, mLevel);
                }

            bufRem -= dataLen;
            bufOffset += dataLen;
            }
        }

    //
    //  TrueType glyph data
    //
    private void pDownloadTrueType(ref int bufRem, ref int bufOffset)
        {
        Codes.StreamCommand command;
        int dataLen;

        // Same split as pDownloadBitmapBlock but with an eqContinuation token, and the stage is
        // left as it is, so later calls come back through the dsDownloadFirst branch. TrueType
        // data is never drawn.
        if (mCharRemaining > bufRem)
            {
            command = Codes.StreamCommand.eqContinuation;
            dataLen = bufRem;
            mCharRemaining -= bufRem;
            mParseState.SetTokenOnly(command);
            }
        else
            {
            command = Codes.StreamCommand.eqOK;
            mParseState.Reset();
            dataLen = mCharRemaining;
            mCharRemaining = 0;
            }

        if (dataLen != 0)
            {
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, mOffsetFormat, mFileOffset + bufOffset, mLevel, StringTable.GetString(-207263370), StringTable.GetString(-207257675) + dataLen + StringTable.GetString(-207257694), StringTable.GetString(-207260151));

            if (mShowBinary)
                {
                CodePageWriter.WriteBinaryData(mTable, Codes.MessageKind.None, mBuffer, mFileOffset, bufOffset, dataLen, string.Empty, true, false, true, mOffsetFormat, mLevel);
                }

            bufRem -= dataLen;
            bufOffset += dataLen;
            }
        }

    //
    //  shows the dot pattern of a bitmap glyph, one row per line, or
    //  warns why it can't be shown
    //
    //  offset      = position of the glyph data in the buffer
    //  dataLen     = length of the glyph data
    //  sizeIssues  = glyph exceeds the display limits
    //
    private void pShowGlyph(int offset, int dataLen, bool sizeIssues)
        {
        bool firstRow;
        int bytesPerRow, rowBytes, pos, bits;
        string row;
        int count, i, j;

        // When the glyph is over a limit, a general warning row is followed by a row for each
        // limit exceeded, and nothing is drawn.
        if (sizeIssues)
            {
            ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207259909));

            if (mGlyphHeight > mGlyphMaxHeight)
                {
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207259950) + mGlyphHeight + StringTable.GetString(-207259955) + mGlyphMaxHeight + StringTable.GetString(-207260369));
                }

            if (mGlyphWidth > mGlyphMaxWidth)
                {
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207263432) + mGlyphWidth + StringTable.GetString(-207259955) + mGlyphMaxWidth + StringTable.GetString(-207260369));
                }

            if (mGlyphDataLength > 2048)
                {
                ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207263446) + mGlyphDataLength + StringTable.GetString(-207259955) + 2048 + StringTable.GetString(-207258242));
                return;
                }
            }
        else if (mClass == FontSubclass.Bitmap)
            {
            bytesPerRow = mGlyphWidth / 8;
            if (mGlyphWidth - bytesPerRow * 8 != 0)
                {
                bytesPerRow++;
                }

            firstRow = true;
            pos = offset;
            count = 0;

            // Each glyph row becomes one report row; a short final block is drawn from only the
            // bytes present.
            while (count < dataLen)
                {
                if (count + bytesPerRow > dataLen)
                    {
                    rowBytes = dataLen - count;
                    }
                else
                    {
                    rowBytes = bytesPerRow;
                    }

                row = string.Empty;

                // Each byte gives 8 symbols, most significant bit first, so padding bits past the
                // width are drawn too: a width of 10 gives 16 symbols per row, the last 6 from
                // padding.
                for (i = pos; i < pos + rowBytes; i++)
                    {
                    bits = mBuffer[i];

                    for (j = 0; j < 8; j++)
                        {
                        if ((bits & 128) != 0)
                            {
                            row += StringTable.GetString(-207263451);
                            }
                        else
                            {
                            row += StringTable.GetString(-207320673);
                            }
                        bits <<= 1;
                        }
                    }

                // Only the first row carries the label in the third column.
                if (firstRow)
                    {
                    ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207260017), row);
                    }
                else
                    {
                    ReportWriter.AddRow(mTable, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, row);
                    }

                firstRow = false;
                pos += rowBytes;
                // count steps by a full row even after a short final row, which ends the loop.
                count += bytesPerRow;
                }
            }
        }

    #region Data-definitions
    /// <summary>
    /// Compared with the raw class byte; Bitmap and TTFClass0 share 0, so which name applies
    /// depends on mFontType.
    /// </summary>
    private enum FontSubclass : int
        {
        Bitmap = 0,
        TTFClass0 = 0,
        TTFClass1 = 1,
        TTFClass2 = 2
        }

    /// <summary>
    /// Values of the first format byte that pReadHandler accepts; any other byte rejects the
    /// character.
    /// </summary>
    private enum FontType : int
        {
        Bitmap = 0,
        TrueType = 1
        }

    /// <summary>
    /// Stages of ProcessCharacter in order; dsUnhandled lasts only within one call before it
    /// becomes dsSkipData.
    /// </summary>
    private enum ReadState
        {
        dsReadType = 0,
        dsCheckHeader = 1,
        dsBreakdownFH = 2,
        dsDownloadFirst = 3,
        dsDownloadBlock = 4,
        dsFinished = 5,
        dsUnhandled = 6,
        dsSkipData = 7
        }
    #endregion
    }
