/*
 * Decodes one buffer block of HPGL2 text commands into rows of a report DataTable and is called
 * block after block with a shared ParseState and ParseOptions. Parse reloads display settings each
 * call, then either finishes a token left by the previous block (ContinueToken) or scans new
 * commands (ParseCommands). Each command starts with a two-letter mnemonic classified by
 * Tokenizer.CheckCommand. The returned flags choose how far the command runs and whether its bytes
 * go through OutputSequence or CodePageWriter. The label terminator and transparent mode persist
 * across calls until a reset command, and an ESC byte stops the scan and hands the language back
 * as PCL.
 */
using System.Data;
using System.Text;

internal sealed class TextStreamDecoder
{
    #region Private Fields

    /// <summary>
    /// state, options and table are replaced on every Parse call and describe only the call in
    /// progress.
    /// </summary>
    private ParseState state;

    private ParseOptions options;

    private DataTable table;

    /// <summary>
    /// bufPosition and bufRemaining index into this array, and fileOffset plus an index gives the
    /// file offset written to report rows.
    /// </summary>
    private byte[] buffer;

    /// <summary>
    /// Last byte printed by OutputSequence. ParseCommands sets it to ';' (59) at each call, so an
    /// ESC at the start of a block adds no row, while an ESC after a command that didn't end in ';'
    /// does.
    /// </summary>
    private byte lastByte;

    private int fileOffset;

    /// <summary>
    /// -1 disables the end check; otherwise scanning stops once fileOffset + bufPosition exceeds
    /// it.
    /// </summary>
    private int endOffset;

    private Codes.CellStyle cellStyle;

    private Codes.ByteKind byteKind;

    private Codes.EncodingMap encodingMap;

    private int substituteCode;

    private int rowLevel;

    private int levelShift;

    private bool showBinary;

    /// <summary>
    /// Byte handed to WriteSequenceRun as the label terminator. It is 3 by default, is changed by a
    /// command with the terminator flag, and is kept across Parse calls until ResetDefaults.
    /// </summary>
    private byte labelTerminator;

    /// <summary>
    /// Set by a command with the transparent flag, passed to WriteSequenceRun for labels, and kept
    /// across calls like labelTerminator.
    /// </summary>
    private bool transparentData;

    /// <summary>
    /// ASCIIEncoding decodes bytes above 127 as '?', which is how such bytes appear in mnemonic and
    /// text rows.
    /// </summary>
    private ASCIIEncoding ascii = new ASCIIEncoding();

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// The two mode fields keep their values for the life of the instance, not per Parse call.
    /// </summary>
    public TextStreamDecoder()
    {
        ResetDefaults();
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Parses from bufPosition, advancing it and reducing bufRemaining by what is consumed; offset
    /// is only read. Returns true if an invalid sequence was reported during this call.
    /// </summary>
    public bool Parse(
        byte[] data,
        ref int offset,
        ref int bufRemaining,
        ref int bufPosition,
        ref Codes.LanguageKind language,
        ref bool endReached,
        ParseState parseState,
        ParseOptions parseOptions,
        DataTable reportTable)
    {
        buffer = data;
        state = parseState;
        options = parseOptions;
        table = reportTable;
        fileOffset = offset;

        bool invalidSeqFound = false;

        // Display settings are reloaded on every call, so option changes apply from the next
        // block.
        cellStyle = options.GetOffsetFormat();
        options.LoadCharDisplay(ref encodingMap, ref byteKind, ref substituteCode);
        options.LoadHpglShowBinary(ref showBinary);
        endOffset = options.GetEndOffset();

        // When a stored token is resumed, this call returns after ContinueToken without parsing
        // the commands that follow; the next call parses them once no token is held.
        if (parseState.HasToken())
        {
            invalidSeqFound = ContinueToken(ref bufRemaining, ref bufPosition, ref endReached);
        }
        else
        {
            invalidSeqFound = ParseCommands(ref bufRemaining, ref bufPosition, ref language, ref endReached);
        }

        return invalidSeqFound;
    }

    /// <summary>
    /// Also called when a command with the reset flag completes.
    /// </summary>
    public void ResetDefaults()
    {
        labelTerminator = 3;
        transparentData = false;
    }

    #endregion Public Methods

    #region Private Methods

    private bool ContinueToken(ref int bufRemaining, ref int bufPosition, ref bool endReached)
    {
        Codes.StreamCommand command = Codes.StreamCommand.None;
        int tokenValue = 0;
        int repeat = 0;
        int extra = 0;
        int terminatorPos;
        bool invalid = false;
        bool continuation = false;
        bool pending = false;
        bool invalidSeqFound = false;
        byte first = 0;
        byte second = 0;

        state.ReadToken(ref command, ref tokenValue, ref repeat, ref extra, ref pending, ref first, ref second);

        if (command == Codes.StreamCommand.HpglParameters)
        {
            terminatorPos = -1;

            // Finds the first ';' (59) or ESC (27) among the unread bytes.
            for (int i = bufPosition; i < bufPosition + bufRemaining; i++)
            {
                if (buffer[i] == 59 || buffer[i] == 27)
                {
                    // A ';' is included in the sequence but an ESC is not. With bufPosition 10, a
                    // ';' at 14 gives length 5, while an ESC at 14 gives length 4 and leaves the
                    // ESC unread.
                    terminatorPos = buffer[i] == 59 ? i : i - 1;
                    break;
                }
            }

            if (terminatorPos == -1)
            {
                // No terminator yet, so all remaining bytes are printed as parameter data and the
                // token is kept for the next block.
                OutputSequence(ref bufPosition, bufRemaining, 0, true, true, true, string.Empty);
                bufPosition = bufPosition + bufRemaining;
                bufRemaining = 0;
            }
            else
            {
                int seqLength = terminatorPos - bufPosition + 1;

                // An ESC right at bufPosition gives length 0: nothing is printed, but the token is
                // still cleared.
                if (seqLength != 0)
                    OutputSequence(ref bufPosition, seqLength, 0, true, false, true, string.Empty);
                bufRemaining = bufRemaining - seqLength;
                bufPosition = bufPosition + seqLength;

                state.Reset();
            }
        }
        else if (command == Codes.StreamCommand.HpglLabel)
        {
            // The label token is cleared only when WriteSequenceRun returns true; otherwise it
            // stays for the next block.
            bool complete = CodePageWriter.WriteSequenceRun(table, Codes.MessageKind.None, state, Codes.LanguageKind.HPGL2, buffer, fileOffset, bufRemaining, ref bufRemaining, ref bufPosition, ref continuation, true, false, transparentData, labelTerminator, StringTable.GetString(-207285045), 0, byteKind, (byte)substituteCode, encodingMap, cellStyle, rowLevel);

            if (complete)
            {
                state.Reset();
            }
        }
        else if (command == Codes.StreamCommand.HpglCommand || command == Codes.StreamCommand.HpglQuoted)
        {
            // continuation true makes ParseCommand scan from bufPosition instead of skipping two
            // mnemonic bytes.
            continuation = true;

            invalid = ParseCommand(ref bufRemaining, ref bufPosition, ref continuation);

            if (invalid)
            {
                invalidSeqFound = true;
            }

            // ParseCommand clears continuation when the sequence ends; otherwise the token it
            // stored or kept stays.
            if (!continuation)
            {
                state.Reset();
            }
        }
        else
        {
            // Any other token, such as Incomplete, is cleared without reading bytes, so the next
            // call parses from bufPosition as new commands.
            state.Reset();
        }

        if (endOffset != -1 && fileOffset + bufPosition > endOffset)
        {
            endReached = true;
        }

        return invalidSeqFound;
    }

    /// <summary>
    /// Parses commands until one must finish in a later block, an ESC hands control to PCL, the end
    /// offset is passed, or the buffer is used up.
    /// </summary>
    private bool ParseCommands(ref int bufRemaining, ref int bufPosition, ref Codes.LanguageKind language, ref bool endReached)
    {
        Codes.StreamCommand command = Codes.StreamCommand.None;
        bool continuation = false;
        bool languageSwitch = false;
        bool invalid = false;
        bool invalidSeqFound = false;
        bool dummy = false;

        continuation = false;
        lastByte = 59;

        while (!continuation && !languageSwitch && !endReached && bufRemaining > 0)
        {
            // Checked before each command. Example: fileOffset 1000, bufPosition 50 and endOffset
            // 1049 give 1050 > 1049, so parsing stops.
            if (endOffset != -1 && fileOffset + bufPosition > endOffset)
            {
                endReached = true;
            }
            else if (buffer[bufPosition] == 27)
            {
                if (lastByte != 59)
                {
                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207284417));
                }

                languageSwitch = true;
                language = Codes.LanguageKind.PCL;
            }
            else if (bufRemaining < 3)
            {
                continuation = true;
                command = Codes.StreamCommand.Incomplete;

                state.BeginToken(command, -bufRemaining);
            }
            else if (ReportWriter.IsAlphabetic(buffer[bufPosition]) && ReportWriter.IsAlphabetic(buffer[bufPosition + 1]))
            {
                invalid = ParseCommand(ref bufRemaining, ref bufPosition, ref continuation);

                if (invalid)
                {
                    invalidSeqFound = true;
                }
            }
            else if (buffer[bufPosition] == 59)
            {
                OutputSequence(ref bufPosition, 1, 0, false, false, false, StringTable.GetString(-207284480));

                bufPosition = bufPosition + 1;
                bufRemaining = bufRemaining - 1;
            }
            else
            {
                invalidSeqFound = true;

                ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207284375));

                CodePageWriter.WriteSequenceRun(table, Codes.MessageKind.None, state, Codes.LanguageKind.HPGL2, buffer, fileOffset, bufRemaining, ref bufRemaining, ref bufPosition, ref dummy, true, false, false, 27, StringTable.GetString(-207284407), 0, byteKind, (byte)substituteCode, encodingMap, cellStyle, rowLevel);
            }
        }

        return invalidSeqFound;
    }

    /// <summary>
    /// Adds report rows for length bytes at bufPosition without advancing it; every caller adds
    /// length to bufPosition afterwards.
    /// </summary>
    private void OutputSequence(ref int bufPosition, int length, int mnemonicLength, bool parameterData, bool continuation, bool continued, string description)
    {
        int remaining = length;

        // Kept for the ESC check in ParseCommands and for choosing the terminator text below.
        lastByte = buffer[bufPosition + length - 1];

        // Parameter mode writes one row for the mnemonic, then passes the rest to WriteBinaryData
        // with a label that depends on whether the last byte is ';'.
        if (parameterData)
        {
            if (mnemonicLength != 0)
            {
                ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition, rowLevel, StringTable.GetString(-207284412), ascii.GetString(buffer, bufPosition, mnemonicLength), description);

                remaining -= mnemonicLength;
            }

            string terminatorText;

            if (lastByte == 59)
            {
                terminatorText = StringTable.GetString(-207284306);
            }
            else
            {
                terminatorText = StringTable.GetString(-207284329);
            }

            CodePageWriter.WriteBinaryData(table, Codes.MessageKind.None, buffer, fileOffset, bufPosition + mnemonicLength, remaining, terminatorText, showBinary, false, true, cellStyle, rowLevel);

            return;
        }

        bool firstLine = true;
        int offset = 0;
        int chunk;
        string text;

        // A continued sequence is padded to the mnemonic width from its first row on.
        if (continued)
        {
            chunk = 16 - mnemonicLength;
            text = new string(' ', mnemonicLength);
        }
        else
        {
            chunk = 16;
            text = string.Empty;
        }

        // Text mode splits into rows of 16 bytes, and later rows hold 16 - mnemonicLength bytes
        // behind that many spaces. Example: length 40, mnemonicLength 2 and not continued give
        // rows of bytes 0-15, 16-29 and 30-39, the last two each starting with two spaces.
        while (remaining > chunk)
        {
            text += ascii.GetString(buffer, bufPosition + offset, chunk);

            if (firstLine)
            {
                ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition + offset, rowLevel, StringTable.GetString(-207284412), text, string.Empty);
            }
            else
            {
                ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition + offset, rowLevel, string.Empty, text, string.Empty);
            }

            remaining -= chunk;
            offset += chunk;

            chunk = 16 - mnemonicLength;
            text = new string(' ', mnemonicLength);
            firstLine = false;
        }

        // The final row takes whatever is left, at most chunk bytes.
        chunk = remaining;
        text += ascii.GetString(buffer, bufPosition + offset, chunk);

        // Only a sequence that fits on one row and isn't continued gets the labelled row with its
        // description.
        if (firstLine && !continued)
        {
            ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition + offset, rowLevel, StringTable.GetString(-207284412), text, description);
            return;
        }

        // A final row that will be continued in a later block gets no description; otherwise the
        // description goes on the last row.
        if (continuation)
        {
            ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition + offset, rowLevel, string.Empty, text, string.Empty);
            return;
        }

        ReportWriter.AddRow(table, Codes.MessageKind.None, cellStyle, fileOffset + bufPosition + offset, rowLevel, string.Empty, text, description);
    }

    /// <summary>
    /// Parses one two-letter command and its parameters, or resumes one stored by the previous
    /// block, and returns true when it reported an invalid sequence. continuation is both an input,
    /// true when resuming, and an output, true when the sequence must finish in a later block.
    /// </summary>
    private bool ParseCommand(ref int bufRemaining, ref int bufPosition, ref bool continuation)
    {
        Codes.StreamCommand command = Codes.StreamCommand.None;
        byte first = 32;
        byte second = 32;
        byte paramByte = 32;
        byte current;
        int seqLength = 0;
        int tokenValue = 0;
        int repeat = 0;
        int extra = 0;
        bool knownCommand;
        bool pending = false;
        bool terminated = false;
        bool seqEnd;
        bool inQuotes = false;
        bool flagReset = false;
        bool flagParameters = false;
        bool flagTransparent = false;
        bool flagTerminator = false;
        bool flagLabel = false;
        bool flagNoLetterEnd = false;
        bool flagQuoted = false;
        bool invalid;
        string description = string.Empty;

        invalid = false;

        // On resume the mnemonic bytes come from state, and paramByte is the byte at bufPosition
        // rather than the byte after the mnemonic.
        if (state.HasToken())
        {
            command = Codes.StreamCommand.None;

            state.ReadToken(ref command, ref tokenValue, ref repeat, ref extra, ref pending, ref first, ref second);

            if (command == Codes.StreamCommand.HpglCommand)
            {
                paramByte = buffer[bufPosition];
                inQuotes = false;
            }
            else if (command == Codes.StreamCommand.HpglQuoted)
            {
                paramByte = buffer[bufPosition];
                inQuotes = true;
            }
            else
            {
                // Any other stored command is marked invalid, and processing still goes on with
                // the stored bytes.
                invalid = true;
            }
        }
        else
        {
            command = Codes.StreamCommand.None;

            // ParseCommands has already checked that at least three bytes remain.
            first = buffer[bufPosition];
            second = buffer[bufPosition + 1];
            paramByte = buffer[bufPosition + 2];

            inQuotes = false;
        }

        string mnemonic = ((char)first).ToString() + ((char)second).ToString();

        knownCommand = Tokenizer.CheckCommand(rowLevel + levelShift, mnemonic, ref flagReset, ref flagParameters, ref flagTransparent, ref flagTerminator, ref flagLabel, ref flagNoLetterEnd, ref flagQuoted, ref description);

        // A label command prints its mnemonic, then hands the text to WriteSequenceRun with the
        // current terminator and transparent mode. WriteSequenceRun's return sets seqEnd, and it
        // also updates continuation.
        if (knownCommand && flagLabel)
        {
            seqLength = 2;

            OutputSequence(ref bufPosition, seqLength, 2, false, false, false, description);

            bufPosition = bufPosition + seqLength;
            bufRemaining = bufRemaining - seqLength;

            seqEnd = CodePageWriter.WriteSequenceRun(table, Codes.MessageKind.None, state, Codes.LanguageKind.HPGL2, buffer, fileOffset, bufRemaining, ref bufRemaining, ref bufPosition, ref continuation, true, false, transparentData, labelTerminator, StringTable.GetString(-207285045), 0, byteKind, (byte)substituteCode, encodingMap, cellStyle, rowLevel);
        }
        else
        {
            seqEnd = false;
            terminated = false;

            int startPos;

            if (continuation)
            {
                startPos = bufPosition;
            }
            else
            {
                startPos = bufPosition + 2;
            }

            // ESC ends the sequence unterminated. For a quoted command, only spaces may come
            // before the opening '"', and the closing '"' terminates; inside quotes, ';' and
            // letters end nothing. For other commands, ';' terminates, and a letter ends the
            // sequence unless the command is known with flagNoLetterEnd.
            for (int i = startPos; i < bufPosition + bufRemaining && !seqEnd; i++)
            {
                current = buffer[i];

                if (current == 27)
                {
                    seqEnd = true;
                }
                else if (knownCommand && flagQuoted)
                {
                    if (inQuotes)
                    {
                        if (current == 34)
                        {
                            terminated = true;
                            seqEnd = true;
                        }
                    }
                    else if (current == 34)
                    {
                        inQuotes = true;
                    }
                    else if (current != 32)
                    {
                        // Each bad byte before the opening quote adds its own report row.
                        invalid = true;

                        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207284232));
                    }
                }
                else if (current == 59)
                {
                    terminated = true;
                    seqEnd = true;
                }
                else if (!knownCommand || !flagNoLetterEnd)
                {
                    if (ReportWriter.IsAlphabetic(current))
                    {
                        seqEnd = true;
                    }
                }

                if (seqEnd)
                {
                    // The length excludes the ending byte; a terminating ';' or '"' is added back
                    // below.
                    seqLength = i - bufPosition;
                }
            }
        }

        // The sequence has no end in this block. Parameter commands print what is here and leave
        // an HpglParameters token for ContinueToken, and label commands leave an HpglLabel token.
        if (!seqEnd)
        {
            seqLength = bufRemaining;

            if (knownCommand && flagParameters)
            {
                OutputSequence(ref bufPosition, seqLength, 2, true, true, false, description);

                bufPosition = bufPosition + seqLength;
                bufRemaining = bufRemaining - seqLength;

                continuation = true;
                command = Codes.StreamCommand.HpglParameters;

                state.SetTokenOnly(command);
            }
            else if (knownCommand && flagLabel)
            {
                continuation = true;
                command = Codes.StreamCommand.HpglLabel;

                state.SetTokenOnly(command);
            }
            else if (seqLength == 2048)
            {
                OutputSequence(ref bufPosition, seqLength, 2, flagParameters, true, continuation, description);

                bufPosition = bufPosition + seqLength;
                bufRemaining = bufRemaining - seqLength;

                continuation = true;

                if (inQuotes)
                {
                    command = Codes.StreamCommand.HpglQuoted;
                }
                else
                {
                    command = Codes.StreamCommand.HpglCommand;
                }

                state.SetToken(command, 2, 0, 0, false, first, second);
            }
            else if (state.IsLastBlock())
            {
                seqEnd = true;
            }
            else
            {
                continuation = true;
                command = Codes.StreamCommand.Incomplete;

                state.BeginToken(command, -bufRemaining);
            }
        }

        if (seqEnd)
        {
            // Label commands have already printed their text through WriteSequenceRun.
            if (!flagLabel)
            {
                if (terminated)
                {
                    // Adds the terminating byte. Example: "XY10,20;" at bufPosition 0 stops at ';'
                    // on index 7, so seqLength 7 becomes 8. "XY10AB" for a command without
                    // flagNoLetterEnd stops at the letter on index 4 with length 4, leaving "AB"
                    // for the next command.
                    seqLength++;
                }

                OutputSequence(ref bufPosition, seqLength, 2, flagParameters, false, continuation, description);

                bufPosition = bufPosition + seqLength;
                bufRemaining = bufRemaining - seqLength;

                continuation = false;
            }

            // These checks are exclusive, and the reset flag is tested first.
            if (knownCommand && flagReset)
            {
                ResetDefaults();
            }
            else if (knownCommand && flagTerminator)
            {
                // Length 2 is a bare mnemonic and gives the default 3. A ';' right after the
                // mnemonic does the same, since "XY;" has length 3 and paramByte ';'.
                if (seqLength == 2)
                {
                    labelTerminator = 3;
                }
                else if (paramByte == 59)
                {
                    labelTerminator = 3;
                }
                else if (paramByte == 0 || paramByte == 10 || paramByte == 27)
                {
                    invalid = true;

                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207284287));

                    labelTerminator = 3;
                }
                else
                {
                    labelTerminator = paramByte;
                }

                // Decoded with the current character display settings for the report row.
                string terminatorText = CodePageWriter.DecodeByte(labelTerminator, byteKind, (byte)substituteCode, encodingMap);

                ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207284704) + terminatorText);
            }
            else if (knownCommand)
            {
                if (flagTransparent)
                {
                    // No parameter, a ';' or '0' turns transparent mode off, and '1' turns it on.
                    // Any other byte is reported and also turns it off.
                    if (seqLength == 2)
                    {
                        transparentData = false;
                    }
                    else if (paramByte == 59)
                    {
                        transparentData = false;
                    }
                    else if (paramByte == 48)
                    {
                        transparentData = false;
                    }
                    else if (paramByte == 49)
                    {
                        transparentData = true;
                    }
                    else
                    {
                        invalid = true;

                        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207284733));

                        transparentData = false;
                    }

                    string modeText;

                    if (transparentData)
                    {
                        modeText = StringTable.GetString(-207284640);
                    }
                    else
                    {
                        modeText = StringTable.GetString(-207284642);
                    }

                    ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207284662) + modeText);
                }
            }
        }

        return invalid;
    }

    #endregion Private Methods
}
