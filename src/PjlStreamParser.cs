/*
 * Reads a stream of printer job control lines from a buffer and writes a report row for each,
 * moving the caller's offset and remaining count forward. Parse copies its context into fields,
 * then either settles a token left pending by an earlier call or runs ParseUntilEscape.
 * ParseUntilEscape loops line by line until an escape byte, a language switch, the end offset, a
 * line that needs more data or the end of the buffer. ParseCommand splits one line into prefix,
 * command name and value and reports it; it can also switch the caller's language or pass quoted
 * hex to HexDumpDecoder. When a line runs past the buffer, the state records a pending token so
 * the next call can resume.
 */
using System.Data;
using System.Text;

internal sealed class PjlStreamParser
{
    private ParseState state;
    private ParseOptions options;
    private DataTable table;
    private byte[] buffer;
    private int column;
    private int fileOffset;
    private int endOffset;
    private Codes.CellStyle cellStyle;
    private bool interpretPml;
    private Codes.ByteKind byteKind;
    private Codes.EncodingMap encodingMap;
    private int substituteChar;
    private ASCIIEncoding ascii = new ASCIIEncoding();

    /// <summary>
    /// Returns true when a line lacked the expected prefix or its quoted hex failed to decode.
    /// </summary>
    public bool Parse(byte[] buffer, ref int bufferOffset, ref int remaining, ref int offset, ref Codes.LanguageKind language, ref bool limitReached, ParseState state, ParseOptions options, DataTable table)
    {
        this.buffer = buffer;
        this.state = state;
        this.options = options;
        this.table = table;
        fileOffset = bufferOffset;
        column = this.state.GetColumn();
        bool errorFound = false;
        cellStyle = this.options.GetOffsetFormat();
        this.options.LoadCharDisplay(ref encodingMap, ref byteKind, ref substituteChar);
        endOffset = this.options.GetEndOffset();
        interpretPml = this.options.IsPmlWithinPjl();
        // A token saved by an earlier call is handled first, instead of parsing new bytes.
        if (state.HasToken())
        {
            errorFound = ContinueToken(ref remaining, ref offset, ref language, ref limitReached);
        }
        else
        {
            errorFound = ParseUntilEscape(ref remaining, ref offset, ref language, ref limitReached);
        }
        return errorFound;
    }

    /// <summary>
    /// Consumes no bytes and always returns false. It clears the saved state for the listed token
    /// kinds and only checks whether the end offset has been passed.
    /// </summary>
    private bool ContinueToken(ref int remaining, ref int offset, ref Codes.LanguageKind language, ref bool limitReached)
    {
        Codes.StreamCommand token = Codes.StreamCommand.None;
        int tokenLength = 0;
        int tokenStart = 0;
        int tokenEnd = 0;
        bool tokenFlag = false;
        byte firstByte = 0;
        byte secondByte = 0;
        state.ReadToken(ref token, ref tokenLength, ref tokenStart, ref tokenEnd, ref tokenFlag, ref firstByte, ref secondByte);
        if (token == Codes.StreamCommand.Pjl || token == Codes.StreamCommand.Binary
            || token == Codes.StreamCommand.Parameterised || token == Codes.StreamCommand.Escape)
        {
            state.Reset();
        }
        // An endOffset of -1 means no limit.
        if (endOffset != -1 && fileOffset + offset > endOffset)
        {
            limitReached = true;
        }
        return false;
    }

    private bool ParseUntilEscape(ref int remaining, ref int offset, ref Codes.LanguageKind language, ref bool limitReached)
    {
        long startPosition;
        bool incomplete = false;
        bool exitPjl = false;
        bool decodeError;
        bool errorFound = false;
        bool runFlag = false;

        startPosition = fileOffset + offset;
        while (!incomplete && !exitPjl && !limitReached && remaining > 0)
        {
            if (endOffset != -1 && fileOffset + offset > endOffset)
            {
                limitReached = true;
            }
            else if (buffer[offset] == 27)
            {
                // an escape character ends the job control block
                exitPjl = true;
                // The escape byte is not consumed; it is left in place for whatever handles the
                // PCL data.
                language = Codes.LanguageKind.PCL;
            }
            else if (remaining < 5)
            {
                // Fewer than five bytes cannot hold the four-byte prefix plus a byte, so parsing
                // stops and the state records a pending token with -remaining.
                incomplete = true;
                state.BeginToken(Codes.StreamCommand.Pjl, -remaining);
            }
            else if (ascii.GetString(buffer, offset, 4) != StringTable.GetString(-207279741))
            {
                errorFound = true;
                ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207284375));
                CodePageWriter.WriteSequenceRun(table, Codes.MessageKind.None, state, Codes.LanguageKind.PJL, buffer, fileOffset, remaining,
                    ref remaining, ref offset, ref runFlag, true, true, false, 27, StringTable.GetString(-207284407), 0,
                    byteKind, (byte)substituteChar, encodingMap, cellStyle, column);
            }
            else
            {
                decodeError = ParseCommand(ref remaining, ref offset, ref incomplete, ref exitPjl, ref language);
                if (decodeError)
                {
                    errorFound = true;
                }
            }
        }
        // The state records the span covered by this call, from its first offset to where parsing
        // stopped.
        state.SetEscape(Codes.ActionKind.PjlSequence);
        state.SetStart(startPosition);
        state.SetEnd(fileOffset + offset);
        return errorFound;
    }

    /// <summary>
    /// Handles one line starting at offset, which ParseUntilEscape has checked begins with the
    /// prefix. hexError is the only error it returns; an unknown command or '=' after the name only
    /// adds warning rows.
    /// </summary>
    private bool ParseCommand(ref int remaining, ref int offset, ref bool incomplete, ref bool exitPjl, ref Codes.LanguageKind language)
    {
        byte current;
        char ch, upper;
        int textRemaining, commandLength, bytesLeft, languageLength, index, textStart;
        int valueLength = 0;
        int quoteStart = 0;
        int quoteEnd = 0;
        bool hexError, stop, lineEnd, firstRow, quoteFound;
        bool knownCommand = false;
        bool equalsFound = false;
        string languageName, commandName, text, chunk, decoded;
        string description = string.Empty;
        StringBuilder valueText = new StringBuilder();
        StringBuilder commandBuilder = new StringBuilder();
        StringBuilder sequenceText = new StringBuilder();
        StringBuilder rawText = new StringBuilder();

        sequenceText.Append(StringTable.GetString(-207279741));
        hexError = false;
        quoteFound = false;
        lineEnd = false;
        firstRow = true;
        exitPjl = false;
        incomplete = false;

        // Find the end of the command line
        bytesLeft = remaining - 4;
        // Lengths count from the start of the prefix, so the scan begins four bytes in. A line
        // ends after a line feed, which it includes, or before an escape, which is left for
        // ParseUntilEscape to find. A line reaching 256 bytes is cut there.
        index = offset + 4;
        commandLength = 4;
        while (!lineEnd && bytesLeft > 0 && commandLength < 256)
        {
            current = buffer[index];
            if (current == 10)
            {
                lineEnd = true;
                index++;
                commandLength++;
                bytesLeft--;
            }
            else if (current == 27)
            {
                lineEnd = true;
            }
            else
            {
                index++;
                commandLength++;
                bytesLeft--;
            }
        }

        // Only running out of data with no line end and fewer than 256 bytes makes the line
        // incomplete; offset and remaining are then left unchanged, so the whole line is read
        // again next time.
        if (!lineEnd && commandLength != 256)
        {
            // the command continues in the next block of data
            incomplete = true;
            state.BeginToken(Codes.StreamCommand.Pjl, -remaining);
        }
        else
        {
            // The line is scanned again from just after the prefix, now within its known length.
            bytesLeft = commandLength - 4;
            index = offset + 4;

            // Skip white space after the prefix
            stop = false;
            while (!stop && bytesLeft > 0)
            {
                current = buffer[index];
                if (current == 32 || current == 9)
                {
                    decoded = CodePageWriter.DecodeByte(current, byteKind, (byte)substituteChar, encodingMap);
                    sequenceText.Append(decoded);
                    index++;
                    bytesLeft--;
                }
                else
                {
                    stop = true;
                }
            }

            // Collect the command name
            stop = false;
            // The name stops at a space or tab, a CR just before the final byte, the final LF, or
            // '='; the '=' itself is not consumed and becomes part of the rest of the line.
            while (!stop && bytesLeft > 0)
            {
                current = buffer[index];
                if (current == 32 || current == 9)
                {
                    stop = true;
                }
                else if (bytesLeft == 2 && current == 13)
                {
                    stop = true;
                }
                else if (bytesLeft == 1 && current == 10)
                {
                    stop = true;
                }
                else if (current == 61)
                {
                    stop = true;
                    equalsFound = true;
                }
                else
                {
                    ch = (char)current;
                    upper = char.ToUpper(ch);
                    commandBuilder.Append(upper);
                    decoded = CodePageWriter.DecodeByte(current, byteKind, (byte)substituteChar, encodingMap);
                    sequenceText.Append(decoded);
                    index++;
                    bytesLeft--;
                }
            }

            commandName = commandBuilder.ToString();
            if (commandName == string.Empty)
            {
                // An empty name is looked up through TextHelper.NullCommand.
                knownCommand = TextHelper.LookupPjlCommand(TextHelper.NullCommand, ref description, column);
            }
            else
            {
                knownCommand = TextHelper.LookupPjlCommand(commandBuilder.ToString(), ref description, column);
            }

            // Collect the rest of the line
            stop = false;
            // Every remaining byte goes to rawText for display. valueText gets the same bytes
            // upper-cased, with spaces and tabs dropped and control bytes and 127 shown as '.', so
            // " = abc\r\n" becomes "=ABC..".
            for (; !stop && bytesLeft > 0; bytesLeft--)
            {
                current = buffer[index];
                if (current == 34)
                {
                    // quoteStart and quoteEnd are buffer indices; the first quote fixes
                    // quoteStart, and each later quote moves quoteEnd, so quoteEnd ends on the
                    // last one.
                    if (!quoteFound)
                    {
                        quoteFound = true;
                        quoteStart = index;
                    }
                    else
                    {
                        quoteEnd = index;
                    }
                }
                ch = (char)current;
                upper = char.ToUpper(ch);
                decoded = CodePageWriter.DecodeByte(current, byteKind, (byte)substituteChar, encodingMap);
                rawText.Append(decoded);
                if (current != 32 && current != 9)
                {
                    if (current == 127 || current < 32)
                    {
                        valueText.Append('.');
                    }
                    else
                    {
                        valueText.Append(upper);
                    }
                }
                index++;
            }

            // Report the line in chunks of at most 50 characters
            text = rawText.ToString();
            textRemaining = text.Length;
            textStart = 0;
            // firstRow forces one row even when the rest of the line is empty; 120 characters give
            // chunks of 50, 50 and 20.
            while (firstRow || textRemaining > 0)
            {
                if (textRemaining > 50)
                {
                    chunk = text.Substring(textStart, 50);
                    textRemaining -= 50;
                    textStart += 50;
                }
                else
                {
                    chunk = text.Substring(textStart, textRemaining);
                    textRemaining = 0;
                }

                if (firstRow)
                {
                    firstRow = false;
                    // The warning rows come before the line's own row.
                    if (!knownCommand)
                    {
                        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279618));
                    }
                    if (equalsFound)
                    {
                        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207279668));
                    }
                    ReportWriter.AddRow(table, Codes.MessageKind.Remove, cellStyle, fileOffset + offset, column, StringTable.GetString(-207280005), sequenceText.ToString(), chunk);
                }
                else
                {
                    ReportWriter.AddRow(table, Codes.MessageKind.Remove, string.Empty, string.Empty, string.Empty, chunk);
                }
            }

            text = valueText.ToString();
            // The language test reads valueText, so spacing and letter case in the value don't
            // matter; the text after its first nine characters is the language name.
            if (commandName.Length == 5 && commandName.Substring(0, 5) == StringTable.GetString(-207280023)
                && text.Length > 9 && text.Substring(0, 9) == StringTable.GetString(-207280027))
            {
                // the job switches to another printer language
                exitPjl = true;
                valueLength = valueText.Length;
                languageName = text.Substring(9, valueLength - 9);
                languageLength = languageName.Length;
                // Names are matched by prefix in this order and the first match wins; anything
                // else gives Unknown.
                if (languageLength >= 5 && languageName.Substring(0, 5) == StringTable.GetString(-207259219))
                {
                    language = Codes.LanguageKind.PCLXL;
                }
                else if (languageLength >= 7 && languageName.Substring(0, 7) == StringTable.GetString(-207259213))
                {
                    language = Codes.LanguageKind.PCL3GUI;
                }
                else if (languageLength >= 3 && languageName.Substring(0, 3) == StringTable.GetString(-207259323))
                {
                    language = Codes.LanguageKind.PCL;
                }
                else if (languageLength >= 10 && languageName.Substring(0, 10) == StringTable.GetString(-207280043))
                {
                    language = Codes.LanguageKind.PostScript;
                }
                else if (languageLength >= 4 && languageName.Substring(0, 4) == StringTable.GetString(-207279942))
                {
                    language = Codes.LanguageKind.HPGL2;
                }
                else if (languageLength >= 5 && languageName.Substring(0, 5) == StringTable.GetString(-207279951))
                {
                    language = Codes.LanguageKind.XL2HB;
                }
                else
                {
                    language = Codes.LanguageKind.Unknown;
                }
            }
            else if (interpretPml && ((commandName.Length == 5 && commandName.Substring(0, 5) == StringTable.GetString(-207279955))
                || (commandName.Length == 6 && commandName.Substring(0, 6) == StringTable.GetString(-207279975))))
            {
                // Runs only when options enable PML within PJL and the five- or six-letter command
                // matches; the value must also begin with a fixed nine-character text.
                if (text.Length > 9 && text.Substring(0, 9) == StringTable.GetString(-207279990))
                {
                    // decode the hex data between the quotes
                    HexDumpDecoder decoder = new HexDumpDecoder();
                    // Quotes at 100 and 109 give 8 hex digits starting at 101. With fewer than two
                    // quotes, quoteEnd stays 0, so the length is negative and nothing is decoded.
                    valueLength = quoteEnd - quoteStart - 1;
                    if (valueLength > 0)
                    {
                        // DecodeHex returns true on failure, and that becomes this method's
                        // result.
                        hexError = decoder.DecodeHex(buffer, fileOffset, valueLength, quoteStart + 1, state, options, table);
                    }
                }
            }

            // index now equals offset + commandLength, so offset and remaining move past the whole
            // line together.
            offset = index;
            remaining = remaining - commandLength;
        }
        return hexError;
    }
}
