/*
 * Turns raw printer-data bytes into report rows in a DataTable through ReportWriter.AddRow.
 * WriteBinaryData writes either one summary row or a hex dump in 16-byte slices. WriteSequenceRun
 * walks a run of bytes and sorts each into a two-byte character, a variable-length sequence or a
 * single byte. It gathers decoded text into lines, cuts a line at line feed, escape, a recognised
 * control code or a length limit, and returns its position through ref parameters so the caller
 * can resume. DecodeByte and DecodeDoubleByte both go through DecodeCharacter, and the mode stored
 * by SetMode decides whether found control codes are handed to ParseState and RecordSerializer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

internal static partial class CodePageWriter
{
    /// <summary>
    /// Shared by every call in the process and holds the enum's default until SetMode runs; only
    /// WriteSequenceRun reads it, so set it before writing runs.
    /// </summary>
    private static OutputSink.OutputMode outputMode;

    /// <summary>
    /// Overwrites the single static mode, so all later WriteSequenceRun calls see the new value.
    /// </summary>
    public static void SetMode(OutputSink.OutputMode printerEmulation)
    {
        outputMode = printerEmulation;
    }

    /// <summary>
    /// Covers length bytes of buffer from bufOffset, with fileOffset + bufOffset as their position
    /// in the file; isFont picks the AddRow overload that also writes offsetFormat, the absolute
    /// offset and level.
    /// </summary>
    static public void WriteBinaryData(System.Data.DataTable table, Codes.MessageKind kind, byte[] buffer, int fileOffset, int bufOffset, int length, string type, bool showBinary, bool isBitmap, bool isFont, Codes.CellStyle offsetFormat, int level)
    {

        // Without showBinary only one row is written, giving the type and a count of bytes, and
        // buffer is never read.
        if (!showBinary)
        {
            if (isFont)
            {
                ReportWriter.AddRow(table, kind, offsetFormat, (fileOffset + bufOffset), level, type, string.Concat(StringTable.GetString(-207257675), length, StringTable.GetString(-207257694)), System.String.Empty);
            }
            else
            {
                ReportWriter.AddRow(table, kind, System.String.Empty, type, string.Concat(StringTable.GetString(-207257675), length, StringTable.GetString(-207257694)), System.String.Empty);
            }
        }
        else
        {
            string filePrefix;
            // The prefix goes before each hex slice, so bitmap data and other data get different
            // leading text on every dump row.
            if (isBitmap)
            {
                filePrefix = StringTable.GetString(-207257699);
            }
            else
            {
                filePrefix = StringTable.GetString(-207257675);
            }

            bool firstRecord = true;
            int offset = bufOffset;

            // Walks the data in 16-byte slices; for length 40 the slices are 16, 16 and 8 bytes at
            // bufOffset, +16 and +32, and for length 0 no row is written at all.
            for (int done = 0; done < length; done += 16)
            {
                int chunkLength;
                // Only the final slice can be short, so ToHex never reads past bufOffset + length.
                if (done + 16 > length)
                {
                    chunkLength = length - done;
                }
                else
                {
                    chunkLength = 16;
                }

                // Only the first dump row carries the type and length columns; later rows leave
                // them empty so they read as continuations of the same item.
                if (firstRecord)
                {
                    if (isFont)
                    {
                        ReportWriter.AddRow(table, kind, offsetFormat, (fileOffset + offset), level, type, string.Concat(StringTable.GetString(-207257675), length, StringTable.GetString(-207257694)), filePrefix + ReportWriter.ToHex(buffer, offset, chunkLength) + StringTable.GetString(-207257714));
                    }
                    else
                    {
                        ReportWriter.AddRow(table, kind, System.String.Empty, type, string.Concat(StringTable.GetString(-207257675), length, StringTable.GetString(-207257694)), filePrefix + ReportWriter.ToHex(buffer, offset, chunkLength) + StringTable.GetString(-207257714));
                    }
                }
                else
                {
                    if (isFont)
                    {
                        ReportWriter.AddRow(table, kind, offsetFormat, (fileOffset + offset), level, System.String.Empty, System.String.Empty, filePrefix + ReportWriter.ToHex(buffer, offset, chunkLength) + StringTable.GetString(-207257714));
                    }
                    else
                    {
                        ReportWriter.AddRow(table, kind, System.String.Empty, System.String.Empty, System.String.Empty, filePrefix + ReportWriter.ToHex(buffer, offset, chunkLength) + StringTable.GetString(-207257714));
                    }
                }

                firstRecord = false;

                // Moves past the slice just written, so the offset column of the next row points
                // at its first byte.
                offset += chunkLength;
            }
        }
    }

    /// <summary>
    /// The byte widens to an int no higher than 255, so DecodeCharacter never puts it in the
    /// double-byte class.
    /// </summary>
    static public string DecodeByte(byte character, Codes.ByteKind byteKind, byte substitute, Codes.EncodingMap encodingMap)
    {
        return DecodeCharacter(character, byteKind, substitute, encodingMap);
    }

    /// <summary>
    /// Builds a 16-bit value from two bytes in the order firstIsHigh gives; first 0x88 and second
    /// 0x9F with firstIsHigh make 0x889F. A high byte of 0 gives a value of 255 or less, which
    /// DecodeCharacter then treats as a single byte.
    /// </summary>
    static public string DecodeDoubleByte(byte first, byte second, bool firstIsHigh, Codes.ByteKind byteKind, byte substitute, Codes.EncodingMap encodingMap)
    {
        byte high;
        byte low;
        if (firstIsHigh)
        {
            high = first;
            low = second;
        }
        else
        {
            high = second;
            low = first;
        }
        return DecodeCharacter(high * 256 + low, byteKind, substitute, encodingMap);
    }

    /// <summary>
    /// Decodes at most runLength of the bufRem bytes that start at bufOffset and returns true when
    /// a terminator byte, an HPGL2 code or ApplyRowChanges ends the run. On return bufOffset is the
    /// first byte not consumed, and continuation is true when a character was cut off by the end of
    /// the data.
    /// </summary>
    static public bool WriteSequenceRun(System.Data.DataTable table, Codes.MessageKind kind, ParseState state, Codes.LanguageKind language, byte[] buffer, int fileOffset, int runLength, ref int bufRem, ref int bufOffset, ref bool continuation, bool withOffsets, bool ignoreFirstEscape, bool textOnly, byte terminator, string type, int textParsingMethod, Codes.ByteKind byteKind, byte substitute, Codes.EncodingMap encodingMap, Codes.CellStyle offsetFormat, int level)
    {
        bool escapeFound = false;
        string charText = System.String.Empty;
        string curLine = System.String.Empty;
        int remaining, leftover, curPos, curStart;
        bool isEsc = false;
        bool isLineFeed = false;
        bool isFirst = true;
        bool continued = false;
        bool codeFound = false;
        bool codeFlag = false;
        Codes.ActionKind action = Codes.ActionKind.None;
        string codeDesc = System.String.Empty;
        string codeName = System.String.Empty;

        // Cleared first so the caller only sees true when this call stopped on a partial
        // character.
        continuation = false;
        curPos = bufOffset;
        curStart = curPos;
        // Splits what is available into bytes to scan now and bytes kept for later: bufRem 100
        // with runLength 30 gives remaining 30 and leftover 70, while bufRem 20 with runLength 30
        // gives remaining 20 and leftover 0.
        leftover = bufRem - runLength;
        if (leftover > 0)
        {
            remaining = runLength;
        }
        else
        {
            remaining = bufRem;
            leftover = 0;
        }

        // Each pass handles one character; the loop ends on ESC, on a terminator or stopping code,
        // on a partial character, or when the run is used up.
        while (!isEsc && !escapeFound && !continuation && remaining > 0)
        {
            // Lets the caller start a run on an ESC or terminator byte without stopping at once;
            // it applies to the first byte only.
            bool skipEscape = isFirst && ignoreFirstEscape;

            byte thisByte = buffer[curPos];
            bool isLeadByte = false;
            bool isMultiByte = false;

            // textParsingMethod sets which bytes start a two-byte character: 21 takes 33 and up,
            // 31 takes 129–159 and 224–252, 38 takes 128 and up, and 83 makes 128 and up start a
            // variable-length sequence; any other value decodes every byte alone.
            if (textParsingMethod == 21)
            {
                if (thisByte >= 33)
                {
                    isLeadByte = true;
                }
            }
            else if (textParsingMethod == 31)
            {
                if (thisByte >= 129 && thisByte <= 159)
                {
                    isLeadByte = true;
                }
                else if (thisByte >= 224 && thisByte <= 252)
                {
                    isLeadByte = true;
                }
            }
            else if (textParsingMethod == 38)
            {
                if (thisByte >= 128)
                {
                    isLeadByte = true;
                }
            }
            else if (textParsingMethod == 83 && thisByte >= 128)
            {
                isMultiByte = true;
            }

            if (isLeadByte)
            {
                // With the lead byte as the last byte of the run it is not consumed, because the
                // advance at the end of the pass is skipped, so bufOffset stays on it for a later
                // call.
                if (remaining == 1)  //End Of record
                {
                    continuation = true;
                }
                else
                {
                    // Consumes only the trail byte here; the shared advance at the end of the pass
                    // consumes the lead byte.
                    curPos += 1;
                    remaining -= 1;
                    byte nextByte = buffer[curPos];
                    charText = DecodeDoubleByte(thisByte, nextByte, true, byteKind, substitute, encodingMap);
                    curLine += charText;
                }
            }
            else if (isMultiByte)
            {
                // The table gives the number of trail bytes, so len counts the lead byte as well.
                int len = MultiByteTable.TrailByteCounts[thisByte] + 1; //length needed.

                // A sequence longer than what is left stops the run without consuming its lead
                // byte.
                if (len > remaining)
                {
                    continuation = true;	//End of var length record.
                }
                else
                {
                    int code = 0;
                    MultiByteTable.DecodeStatus status;
                    byte[] bytes = new byte[len];

                    for (int i = 0; i < len; i++)
                    {
                        bytes[i] = buffer[curPos + i];
                    }
                    status = MultiByteTable.Decode(bytes, len, ref code);

                    // A good decode is shown as its numeric code between table strings; any other
                    // status gives one fixed placeholder.
                    if (status == MultiByteTable.DecodeStatus.Ok)
                    {
                        charText = string.Concat(StringTable.GetString(-207257722), code.ToString(StringTable.GetString(-207257604)), StringTable.GetString(-207257714));
                    }
                    else
                    {
                        charText = StringTable.GetString(-207257611);
                    }

                    curLine += charText;
                    // Moves len - 1 bytes here so that the shared advance below makes len bytes in
                    // total.
                    curPos += len - 1;
                    remaining -= len - 1;
                }
            }
            else
            {
                // Checked even with textOnly; the terminator byte is still decoded into the line
                // and consumed, and the loop stops after this pass.
                if (thisByte == terminator && !skipEscape)
                {
                    escapeFound = true;
                }

                // With textOnly, ESC, control-code lookup and line-feed handling are all skipped,
                // and every single byte is decoded as text.
                if (!textOnly)
                {
                    // ESC (27) is neither added to the line nor consumed, so on return bufOffset
                    // points at it.
                    if (thisByte == 27 && !skipEscape)
                    {
                        isEsc = true;
                    }
                    else if (language == Codes.LanguageKind.PCL)
                    {
                        // The lookup fills codeFlag, codeName, action and codeDesc through its ref
                        // parameters for the current level.
                        codeFound = ControlCodeTable.LookupCode(level, thisByte, ref codeFlag, ref codeName, ref action, ref codeDesc);
                    }
                    else if (language == Codes.LanguageKind.HPGL2)
                    {
                        // For HPGL2 a recognised code also ends the run once this pass is done.
                        codeFound = ControlCodeTable.LookupCode(level, thisByte, ref codeFlag, ref codeName, ref action, ref codeDesc);
                        if (codeFound)
                        {
                            escapeFound = true;
                        }
                    }

                    // The line feed only closes the current line; it is not added to the text.
                    if (thisByte == 10)
                    {
                        isLineFeed = true;
                    }
                }

                // Only ordinary bytes reach the text; code, ESC and line-feed bytes are left out
                // of it.
                if (!codeFound && !isEsc && !isLineFeed)
                {
                    charText = DecodeByte(thisByte, byteKind, substitute, encodingMap);
                    curLine += charText;
                }
            }

            // On a partial character nothing more happens in this pass, which keeps the byte
            // position unchanged.
            if (!continuation)
            {
                if (isLineFeed || codeFound || isEsc)
                {
                    // Text so far goes out as its own row before the code or break; continued
                    // decides whether the type column is filled or left empty as a follow-on
                    // piece.
                    if (curLine != System.String.Empty)
                    {
                        if (!continued)
                        {
                            if (withOffsets)
                            {
                                ReportWriter.AddRow(table, Codes.MessageKind.None, offsetFormat, fileOffset + curStart, level, type, System.String.Empty, curLine);
                            }
                            else
                            {
                                ReportWriter.AddRow(table, Codes.MessageKind.None, System.String.Empty, type, System.String.Empty, curLine);
                            }
                        }
                        else
                        {
                            if (withOffsets)
                            {
                                ReportWriter.AddRow(table, Codes.MessageKind.None, offsetFormat, fileOffset + curStart, level, System.String.Empty, System.String.Empty, curLine);
                            }
                            else
                            {
                                ReportWriter.AddRow(table, Codes.MessageKind.None, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                            }
                        }
                        continued = false;
                    }

                    if (codeFound)
                    {
                        // In Interpret mode the action goes into state and ApplyRowChanges sets
                        // escapeFound, replacing any earlier value. The action and message kind
                        // are then read back, and a Handled action clears the kind. Because kind
                        // is the parameter itself, the new value also applies to every later row
                        // in this call.
                        if (outputMode == OutputSink.OutputMode.Interpret && action != Codes.ActionKind.None)
                        {
                            state.SetEscape(action);
                            escapeFound = RecordSerializer.ApplyRowChanges(false, true, -1, curPos, 1, fileOffset, state, table, offsetFormat);
                            action = state.GetEscape();
                            kind = state.GetTerminator();
                            if (action == Codes.ActionKind.Handled)
                            {
                                kind = Codes.MessageKind.None;
                            }
                            state.SetEscape(action);
                        }
                        codeFound = false;
                        isLineFeed = false;
                        if (withOffsets)
                        {
                            // The code gets a row of its own with a fixed label, its name and
                            // description, using the current kind.
                            ReportWriter.AddRow(table, kind, offsetFormat, fileOffset + curPos, level, StringTable.GetString(-207257633), codeName, codeDesc);
                        }
                        else
                        {
                            ReportWriter.AddRow(table, kind, System.String.Empty, StringTable.GetString(-207257633), codeName, codeDesc);
                        }
                        continued = false;
                    }

                    curLine = System.String.Empty;
                    // The next line's offset then points at the byte after the one that closed
                    // this line.
                    curStart = curPos + 1;
                    isLineFeed = false;
                }
                else if (curLine.Length >= 52)	//Line too long.. Split it to be able to read it.
                {
                    // Splits by string length and not by byte count, so a mnemonic or hex form
                    // that spans several characters fills the limit sooner. The first piece
                    // carries the type and sets continued, and later pieces leave it empty.
                    if (!continued)
                    {
                        if (withOffsets)
                        {
                            ReportWriter.AddRow(table, kind, offsetFormat, fileOffset + curStart, level, type, System.String.Empty, curLine);
                        }
                        else
                        {
                            ReportWriter.AddRow(table, Codes.MessageKind.None, System.String.Empty, type, System.String.Empty, curLine);
                        }
                        continued = true;
                    }
                    else
                    {
                        if (withOffsets)
                        {
                            ReportWriter.AddRow(table, kind, offsetFormat, fileOffset + curStart, level, System.String.Empty, System.String.Empty, curLine);
                        }
                        else
                        {
                            ReportWriter.AddRow(table, kind, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                        }
                    }

                    curLine = System.String.Empty;
                    // The next piece's offset starts at the byte after the one that filled this
                    // line.
                    curStart = curPos + 1;
                }

                // ESC is not consumed, so the caller can resume with the escape sequence at
                // bufOffset.
                if (!isEsc)
                {
                    curPos += 1;
                    remaining -= 1;
                }

                // Cleared only after a full pass, so a partial character at the start keeps
                // skipEscape for the next call.
                isFirst = false;
            }
        }

        // Writes any text still pending when the loop ends; it uses the current kind, which a
        // control code may have changed.
        if (curLine != System.String.Empty)
        {
            if (!continued)
            {
                if (withOffsets)
                {
                    ReportWriter.AddRow(table, kind, offsetFormat, fileOffset + curStart, level, type, System.String.Empty, curLine);
                }
                else
                {
                    ReportWriter.AddRow(table, kind, System.String.Empty, type, System.String.Empty, curLine);
                }
            }
            else
            {
                if (withOffsets)
                {
                    ReportWriter.AddRow(table, kind, offsetFormat, fileOffset + curStart, level, System.String.Empty, System.String.Empty, curLine);
                }
                else
                {
                    ReportWriter.AddRow(table, kind, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                }
            }
        }
        // With bufRem 100, runLength 30 and an ESC after 10 bytes, remaining is 20, so bufRem
        // becomes 90 and bufOffset moves 10 bytes ahead.
        bufOffset = curPos;
        bufRem = remaining + leftover;
        return escapeFound;
    }

    /// <summary>
    /// Sorts the value into a class and then renders it in the style byteKind gives; a byteKind not
    /// listed in the switch returns an empty string.
    /// </summary>
    static string DecodeCharacter(int character, Codes.ByteKind byteKind, byte substitute, Codes.EncodingMap encodingMap)
    {
        string result = System.String.Empty;
        // For single-byte values high is 0 and low is the byte itself.
        byte high = (byte)((character >> 8) & 0xFF); //first char
        byte low = (byte)((character & 0xFF));	//sec char

        CharClass charClass;

        // The order of tests matters: above 0xFF is double-byte, then 32, then 127, then 0–31.
        // After that SevenBit makes 128–255 undefined, EightBit splits 128–159 as high control
        // from 160–255 printable, and any other map treats 33–255 except 127 as printable. For
        // example 0x85 is HighControl under EightBit and Undefined under SevenBit.
        if (character > 0xff)
        {
            charClass = CharClass.DoubleByte;
        }
        else if (character == 32)
        {
            charClass = CharClass.Space;
        }
        else if (character == 127)
        {
            charClass = CharClass.Delete;
        }
        else if (character < 33)
        {
            charClass = CharClass.Control;
        }
        else if (encodingMap == Codes.EncodingMap.SevenBit && character >= 128)
        {
            charClass = CharClass.Undefined;
        }
        else if (encodingMap == Codes.EncodingMap.EightBit && character >= 160)
        {
            charClass = CharClass.Printable;
        }
        else if (encodingMap == Codes.EncodingMap.EightBit && character >= 128)
        {
            charClass = CharClass.HighControl;
        }
        else
        {
            charClass = CharClass.Printable;
        }

        string charDesc;
        switch (byteKind)
        {
            case Codes.ByteKind.Mnemonic:
                if (charClass == CharClass.DoubleByte)
                {
                    result = (StringTable.GetString(-207257658));
                }
                else if (charClass == CharClass.Delete)
                {
                    result = (StringTable.GetString(-207258062));
                }
                else if (charClass == CharClass.Control)
                {
                    // The table string holds fixed five-character entries indexed by value, so 10
                    // reads from offset 50. The entry is cut to four characters when its fifth
                    // character equals the other table string.
                    charDesc = StringTable.GetString(-207258066).Substring(character * 5, 5);
                    if (charDesc.Substring(4, 1) == StringTable.GetString(-207320673))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else if (charClass == CharClass.Undefined)
                {
                    result = (StringTable.GetString(-207257862));
                }
                else if (charClass == CharClass.HighControl)
                {
                    // Entries here are six characters wide, counted from 128, so 0x85 reads from
                    // offset 30. The entry is cut to four or five characters when its tail matches
                    // the table strings compared below.
                    charDesc = StringTable.GetString(-207257866).Substring((character - 128) * 6, 6);
                    if (charDesc.Substring(4, 2) == StringTable.GetString(-207321916))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else if (charDesc.Substring(5, 1) == StringTable.GetString(-207320673))
                    {
                        result = charDesc.Substring(0, 5);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else
                {
                    // Printable values and, in this style, the space itself are shown as the
                    // character.
                    result = ReportWriter.ToChar(low);
                }
                break;

            // Same as Mnemonic except that the space also uses the control table, which needs an
            // entry for 32 at offset 160.
            case Codes.ByteKind.MnemonicWithSpace:
                if (charClass == CharClass.DoubleByte)
                {
                    result = (StringTable.GetString(-207257658));
                }
                else if (charClass == CharClass.Delete)
                {
                    result = (StringTable.GetString(-207258062));
                }
                else if (charClass == CharClass.Control || charClass == CharClass.Space)
                {
                    charDesc = StringTable.GetString(-207258066).Substring(character * 5, 5);
                    if (charDesc.Substring(4, 1) == StringTable.GetString(-207320673))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else if (charClass == CharClass.Undefined)
                {
                    result = (StringTable.GetString(-207257862));
                }
                else if (charClass == CharClass.HighControl)
                {
                    charDesc = StringTable.GetString(-207257866).Substring((character - 128) * 6, 6);
                    if (charDesc.Substring(4, 2) == StringTable.GetString(-207321916))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else if (charDesc.Substring(5, 1) == StringTable.GetString(-207320673))
                    {
                        result = charDesc.Substring(0, 5);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else
                {
                    result = ReportWriter.ToChar(low);
                }
                break;

            // Printable values and the space appear as characters; double-byte values show four
            // hex digits and all other values two, each between table strings. For example 0x1B
            // becomes its two hex digits.
            case Codes.ByteKind.Hex:
                if (charClass == CharClass.DoubleByte)
                {
                    result = (StringTable.GetString(-207261271) + ReportWriter.ToHex(high) + ReportWriter.ToHex(low) + StringTable.GetString(-207257714));
                }
                else if (charClass == CharClass.Space || charClass == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(low);
                }
                else
                {
                    result = (StringTable.GetString(-207261271) + ReportWriter.ToHex(low) + StringTable.GetString(-207257714));
                }
                break;

            // Every value not printable, double-byte ones included, becomes one fixed table
            // string.
            case Codes.ByteKind.Substitute:
                if (charClass == CharClass.Space || charClass == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(low);
                }
                else
                {
                    result = (StringTable.GetString(-207261279));
                }
                break;

            // Non-printable values, double-byte ones included, become the table string that the
            // mnemonic trimming also compares against.
            case Codes.ByteKind.Blank:
                if (charClass == CharClass.Space || charClass == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(low);
                }
                else
                {
                    result = (StringTable.GetString(-207320673));
                }
                break;

            // Non-printable values are shown as the caller's substitute byte, passed through
            // ToChar like a printable byte.
            case Codes.ByteKind.Replace:
                if (charClass == CharClass.Space || charClass == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(low);
                }
                else
                {
                    result = ReportWriter.ToChar(substitute);
                }
                break;
        }
        return result;
    }
}
