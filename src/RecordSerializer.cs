/*
 * Turns positions found while parsing an input stream into report rows and edited output bytes.
 * The Apply methods read the shared ParseState (charset, pending escape action, terminator,
 * start/end range, locked and strikeout flags), choose a new action and terminator, store a
 * pending byte range and may add rows to the report DataTable. CopyRangeToWriter later uses that
 * pending range: it copies the bytes from the input stream to the writer, then moves the consumed
 * length forward and clears or keeps the range start. WriteMacroHeader and WriteMacroTrailer write
 * escape sequences around the output in mirrored order and log each one through the parser.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;

static class RecordSerializer
{
    // Static fields.
    static ASCIIEncoding ascii = new ASCIIEncoding();

    /// <summary>
    /// Copies the input bytes between the last consumed position (GetLength) and the pending range
    /// for the current escape action, then records the consumed position and resets the action to
    /// Null. It returns true only for HideProtection, and in that case nothing is copied and the
    /// action is stored back unchanged. The escape kinds Esc2f, Esc3f, GT6 to GT9, EscT and Null
    /// also skip the copy and keep their action.
    /// </summary>
    public static bool CopyRangeToWriter(ParseState state, Stream stream, BinaryReader reader, BinaryWriter writer)
    {
        // For returning result.
        bool result = false;

        // Switches.
        bool output = false;

        // Reversed input is passed through OperatorEncoder.FlushBuffer instead of being written as
        // it is, and it skips the format-mode split below.
        bool reversed = state.IsReversed();
        bool locked = state.IsLocked();

        Codes.ActionKind action = state.GetEscape();

        if (action == Codes.ActionKind.HideProtection)
            result = true;

        else if (action == Codes.ActionKind.Dye)
            output = true;

        else if (action != Codes.ActionKind.Esc2f && action != Codes.ActionKind.Esc3f && action != Codes.ActionKind.GT6 && action != Codes.ActionKind.GT7 && action != Codes.ActionKind.GT8 && action != Codes.ActionKind.GT9 && action != Codes.ActionKind.EscT && action != Codes.ActionKind.Null)
            output = true;

        //============================
        // Output.
        if (output)
        {
            long flagPosition = 0;
            long start = 0;
            long current;
            long textCount;
            long tailCount;

            int count;

            byte[] buffer = new byte[1024];

            bool formatMode = false;
            bool fixedMode = false;
            bool thirdFlag = false;
            bool fourthFlag = false;

            // ReadFlags fills the four mode flags and the flag position by reference, so the
            // defaults above hold only when the state leaves them untouched.
            state.ReadFlags(ref formatMode, ref fixedMode, ref thirdFlag, ref fourthFlag, ref flagPosition);

            // Current position.
            current = state.GetLength();

            start = state.GetStart();

            long end = state.GetEnd();


            // A start of -1 means no pending range; it is set that way at the end of this method
            // for most actions.
            if (start >= 0)
            {
                // Example: current 100 and start 160 copy 60 bytes as text with no tail.
                if (reversed)
                {
                    textCount = start - current;
                    tailCount = 0;
                }

                // Format Mode
                else if (formatMode && !fixedMode)
                {
                    if (flagPosition > current)
                    {
                        textCount = flagPosition - current;
                        if (flagPosition < start)
                            tailCount = start - flagPosition;
                        else
                            tailCount = 0;
                    }
                    else if (flagPosition < current)
                    {
                        textCount = 0;
                        if (current < start)
                            tailCount = start - current;
                        else
                            tailCount = 0;
                    }
                    else
                    {
                        textCount = start - current;
                        tailCount = 0;
                    }
                }
                else
                {
                    textCount = start - current;
                    tailCount = 0;
                }
            }
            else if (action == Codes.ActionKind.Dye)
            {
                textCount = state.GetPosition() - current;
                tailCount = -1;
            }
            else
            {
                textCount = -1;
                tailCount = -1;
            }

            // Negative or zero counts skip all reading and writing, but the consumed length and
            // range start are still updated below.
            if (textCount > 0 || tailCount > 0)
            {
                try
                {
                    // A failed seek is only shown in a message box; the copy below still runs from
                    // the stream's present position.
                    stream.Seek(current, SeekOrigin.Begin);
                }
                catch (IOException ex)
                {
                    MessageBox.Show("Document read error : " + ex.Message + ", Position = " + current, "File Accessing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                // Standard Text.
                if (textCount > 0)
                {
                    count = 0;

                    try
                    {
                        // Reads in chunks of at most 1024 bytes, the buffer size. Example: 2500
                        // bytes go as 1024, 1024 and 452.
                        while (textCount > 0)
                        {
                            if (textCount > 1024)
                                count = 1024;
                            else
                                count = (int)textCount;

                            textCount -= count;
                            reader.Read(buffer, 0, count);

                            if (reversed)
                                OperatorEncoder.FlushBuffer(writer, locked, buffer, ref count);
                            else
                                writer.Write(buffer, 0, count);
                        }
                    }
                    catch (IOException ex)
                    {
                        MessageBox.Show("Document read error : " + ex.Message + ", index = " + count + "ByteCount = ", "File Accessing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }

                if (tailCount > 0)
                {
                    count = 0;

                    try
                    {
                        byte last;
                        byte[] lastBytes;

                        int prefixLength;
                        byte first;
                        byte second;
                        byte[] prefix;

                        // The whole tail is read in one call into the same 1024-byte buffer.
                        count = (int)tailCount;
                        reader.Read(buffer, 0, count);

                        // Write an escape prefix when the sequence does not start with one.
                        if (buffer[0] != 0x1B)
                        {
                            prefixLength = 0;
                            first = 0x20;
                            second = 0x20;
                            prefix = new byte[3];

                            state.ReadMetrics(ref prefixLength, ref first, ref second);

                            prefix[0] = 0x1B;
                            prefix[1] = first;
                            prefix[2] = second;
                            writer.Write(prefix, 0, prefixLength + 1);
                        }

                        lastBytes = new byte[1];
                        // Only the final byte of the tail is changed; the bytes before it are
                        // written as read.
                        last = buffer[count - 1];

                        // Convert a lower-case terminator to upper case.
                        if (last >= 0x60 && last <= 0x7E)
                            last -= 0x20;

                        lastBytes[0] = last;

                        writer.Write(buffer, 0, count - 1);
                        writer.Write(lastBytes, 0, 1);
                    }
                    catch (IOException ex)
                    {
                        MessageBox.Show("Document read error : " + ex.Message + ", index = " + count + "ByteCount = ", "File Accessing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }

            // Marks everything up to the range end as consumed, so the next call starts copying
            // from there.
            state.SetLength(end);

            // GT4 moves the range start to the end, GT2 and GT3 keep the start for a later call,
            // and every other action clears it to -1.
            if (action == Codes.ActionKind.GT4)
            {
                state.SetStart(end);
            }
            else if (action != Codes.ActionKind.GT2 && action != Codes.ActionKind.GT3)
            {
                state.SetStart(-1);
            }

            // Vertical and S append one command after the copied bytes; ApplyInsertChange sets
            // Vertical and ApplyUpdateChange sets S.
            if (action == Codes.ActionKind.Vertical)
                OperatorEncoder.WriteFlaggedCommand(writer, Command.CommandChar.Ata, locked);
            else if (action == Codes.ActionKind.S)
                OperatorEncoder.WriteFlaggedCommand(writer, Command.CommandChar.Chars, locked);

            action = Codes.ActionKind.Null;
        }

        // Stores Null after output, or the unchanged action when nothing was copied.
        state.SetEscape(action);

        return result;
    }

    /// <summary>
    /// Decides how a record at basePosition plus offset, of the given length, changes the shared
    /// state, from the current charset and pending action. Returns true when a pending range and
    /// token are set. Example: basePosition 1000, offset 5 and length 3 give start 1005 and end
    /// 1008.
    /// </summary>
    public static bool ApplyRowChanges(bool keepAll, bool html, int code, int offset, int length, long basePosition, ParseState state, DataTable report, Codes.CellStyle style)
    {
        // For returning result.
        bool result = false;

        bool strikeout;

        int column;

        // Start position.
        long start;

        // End position.
        long end;

        // The first charset and action are the current values and drive the branches. The second
        // reads start as the same values and are what the branches overwrite to form the new
        // state.
        Codes.CharsetKind charset = state.GetCharset();
        Codes.ActionKind action = state.GetEscape();
        state.GetTerminator();
        Codes.CharsetKind newCharset = state.GetCharset();
        Codes.ActionKind newAction = state.GetEscape();
        // This terminator is kept only by paths that assign none, for example charset GT3 with an
        // action other than C or GT5, or an unknown charset with a Null action.
        Codes.MessageKind terminator = state.GetTerminator();


        column = state.GetColumn();
        strikeout = state.IsStrikeout();

        // Start position..
        start = basePosition + offset;

        // End position..
        end = start + length;

        // Under the Null and GT1 charsets, an EscT action whose code equals the state's code ends
        // the document: the terminator becomes Terminate and ReportRowError logs it.
        if (charset == Codes.CharsetKind.Null)
        {
            if ((action == Codes.ActionKind.EscT) && (code == state.GetCode()))
            {
                result = true;
                terminator = Codes.MessageKind.Terminate;
                ReportRowError(code, report);
            }
            else if (action == Codes.ActionKind.C)
            {
                result = true;

                newAction = Codes.ActionKind.Replace;
                terminator = Codes.MessageKind.Remove;
            }
            else if (action == Codes.ActionKind.GT1)
            {
                newCharset = Codes.CharsetKind.GT1;
            }
            else if (action == Codes.ActionKind.Replace)
            {
                result = true;
                terminator = Codes.MessageKind.Remove;
            }
            else if (action == Codes.ActionKind.GT5)
            {
                result = true;

                newAction = Codes.ActionKind.Replace;
                terminator = Codes.MessageKind.Remove;
            }
            else if (keepAll && strikeout != false)
            {
                result = true;
                newAction = Codes.ActionKind.Mark;
                terminator = Codes.MessageKind.None;
            }
            else
            {
                terminator = Codes.MessageKind.None;
            }
        }
        else if (charset == Codes.CharsetKind.GT1)
        {
            if ((action == Codes.ActionKind.EscT) && (code == state.GetCode()))
            {
                result = true;
                terminator = Codes.MessageKind.Terminate;
                ReportRowError(code, report);
            }
            else if (action == Codes.ActionKind.C)
            {
                result = true;

                // Under GT1, C begins a GT2 range and moves to charset GT3; later C or GT5 records
                // under GT3 close it.
                newAction = Codes.ActionKind.GT2;
                newCharset = Codes.CharsetKind.GT3;
                terminator = Codes.MessageKind.None;
            }
            else if (action == Codes.ActionKind.Replace)
            {
                result = true;
                terminator = Codes.MessageKind.Remove;
            }
            else if (action == Codes.ActionKind.GT5)
            {
                result = true;
                newCharset = Codes.CharsetKind.GT3;
                terminator = Codes.MessageKind.Remove;
            }
            else if (keepAll && strikeout != false)
            {
                result = true;
                newAction = Codes.ActionKind.Mark;
                terminator = Codes.MessageKind.None;
            }
            else
            {
                terminator = Codes.MessageKind.None;
            }
        }
        else if (charset == Codes.CharsetKind.GT3)
        {
            if (action == Codes.ActionKind.C)
            {
                result = true;
                newAction = Codes.ActionKind.GT4;
                terminator = Codes.MessageKind.None;

                // A stored range start above zero means a range is still open. Example: a previous
                // start of 1000 and a start of 1012 log "Before Offset = 12 Byte." at position
                // 1000. The position is cast to int for the report.
                if (state.GetStart() > 0)
                {
                    long previousStart = state.GetStart();
                    long distance = (start - previousStart);

                    ReportWriter.AddRow(report, Codes.MessageKind.Remove, style, (int)previousStart, column,
                    string.Empty,
                    "Before Offset = " + distance + " Byte.",
                    "Control accrossing SOSI");
                }
            }
            else if (action == Codes.ActionKind.GT5)
            {
                result = true;
                newCharset = Codes.CharsetKind.GT4;

                newAction = Codes.ActionKind.GT3;
                terminator = Codes.MessageKind.Remove;

                if (state.GetStart() > 0)
                {
                    long previousStart = state.GetStart();
                    long distance = (start - previousStart);

                    ReportWriter.AddRow(report, Codes.MessageKind.Remove, style, (int)previousStart, column,
                    string.Empty,
                    "Before Offset = " + distance + " Byte.",
                    "Control accrossing SOSI");
                }
            }
        }
        else if (action == Codes.ActionKind.GT5)
        {
            result = true;
            newAction = Codes.ActionKind.Replace;
            terminator = Codes.MessageKind.Remove;
        }
        else if (action != Codes.ActionKind.Null)
        {
            result = true;
            terminator = Codes.MessageKind.Terminate;
        }

        // The new charset is stored whether or not a range is set.
        state.SetCharset(newCharset);


        if (result)
        {
            Codes.StreamCommand command;

            // Output.
            byte first = 0x20;
            byte second = 0x20;
            int prefixLength = 0;

            // first, second and prefixLength default to a one-byte prefix length of 0 with 0x20
            // bytes, then take whatever ReadMetrics supplies. They are passed on to SetToken.
            state.ReadMetrics(ref prefixLength, ref first, ref second);


            // keepAll forces strikeout on for every later record in this state.
            if (keepAll != false)
                strikeout = true;


            if (html != false)
                command = Codes.StreamCommand.HTML;
            else
                command = Codes.StreamCommand.Metaware;


            state.SetStrikeout(strikeout);

            // The token end is the record end cast to int.
            state.SetToken(command, prefixLength, (int)end, 0, true, first, second);
            state.SetEscape(newAction);
            state.SetTerminator(terminator);


            // GT2 sets a zero-length range at the record start. GT4 and GT3 move only the end back
            // to the start. Mark sets a zero-length range at the record end. Every other action
            // extends the range to the record end and keeps an existing start.
            if (newAction == Codes.ActionKind.GT2)
            {
                state.SetStart(start);
                state.SetEnd(start);
            }
            else if (newAction == Codes.ActionKind.GT4)
            {
                state.SetEnd(start);
            }
            else if (newAction == Codes.ActionKind.GT3)
            {
                state.SetEnd(start);
            }
            else if (newAction == Codes.ActionKind.Mark)
            {
                state.SetStart(end);
                state.SetEnd(end);
            }
            else
            {
                if (state.GetStart() < 0)
                    state.SetStart(start);

                state.SetEnd(end);
            }
        }
        else
        {
            // Without a range, the new action and terminator are still stored so the next record
            // sees them.
            state.SetEscape(newAction);
            state.SetTerminator(terminator);
        }

        return result;
    }

    /// <summary>
    /// Adds two Terminate rows to the report and shows a blocking message box. It is called for an
    /// EscT action whose code matches the state's code.
    /// </summary>
    public static void ReportRowError(int code, DataTable report)
    {
        // Add error log.
        ReportWriter.AddRow(report, Codes.MessageKind.Terminate, string.Empty,
        "Document End",
        string.Empty,
        "Could not detect the end of the document. Because I did force inflate " + code + " bytes.");

        ReportWriter.AddRow(report, Codes.MessageKind.Terminate, string.Empty,
        "Document End",
        string.Empty,
        "It was left in the buffer.");

        // Output error message.
        MessageBox.Show("Document is not finished. : " + code + " byte in the buffer.", "End of document info", MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    /// <summary>
    /// Handles a delete record: under charset GT3 it only clears the terminator, and only a Replace
    /// action under any other charset sets a range and returns true. Other actions store the given
    /// terminator and return false.
    /// </summary>
    public static bool ApplyDeleteChange(bool locked, Codes.ActionKind action, Codes.MessageKind terminator, int offset, int length, long basePosition, ParseState state, DataTable report, Codes.CellStyle style)
    {
        // For returning result.
        bool result = false;

        int column;

        // Start position.
        long start;

        // End position.
        long end;

        Codes.CharsetKind charset = state.GetCharset();
        state.GetEscape();

        column = state.GetColumn();

        // Start position..
        start = basePosition + offset;

        // End position..
        end = basePosition + length + 2;

        if (charset == Codes.CharsetKind.GT3)
        {
            state.SetTerminator(Codes.MessageKind.None);
        }
        else if (action == Codes.ActionKind.Replace)
        {
            result = true;
            state.SetTerminator(Codes.MessageKind.Remove);

            // This stores a range ending at basePosition plus length, 506 in the example. It is
            // kept only when both the argument and the state are locked; otherwise the block below
            // widens it to the end computed above.
            state.SetEscape(action);
            state.SetStart(basePosition + offset);
            state.SetEnd(basePosition + length);
        }
        else
        {
            state.SetTerminator(terminator);
        }

        if (result)
        {
            // When both are locked, the range is not widened. If the record starts past the
            // consumed length, a Modify row is logged at the consumed position with the gap in
            // bytes.
            if (locked && state.IsLocked())
            {
                long previousLength = state.GetLength();
                long distance = (start - previousLength);

                if (distance > 0)
                {
                    ReportWriter.AddRow(report, Codes.MessageKind.Modify, style, (int)previousLength, column,
                    "Control symbol accrossing SOSI",
                    "Before Offset = " + distance + " Byte.",
                    "Format control accrossing SOSI");
                }
            }
            else
            {
                state.SetEscape(action);
                state.SetStart(start);
                state.SetEnd(end);
            }
        }

        return result;
    }

    /// <summary>
    /// Handles an insert record by charset and action. Most matches set an escape action, a
    /// terminator and a range, and return true. The end is basePosition plus length plus 1.
    /// Example: basePosition 200 and length 9 give end 210, so the one-byte ranges used for ESC and
    /// Vertical cover 209 to 210.
    /// </summary>
    public static bool ApplyInsertChange(bool keepAll, bool html, Codes.ActionKind action, int offset, int length, long basePosition, ParseState state, DataTable report, Codes.CellStyle style)
    {
        // For returning result.
        bool result = false;

        int column;

        // Start position.
        long start;

        // End position.
        long end;

        Codes.CharsetKind charset = state.GetCharset();
        state.GetEscape();
        column = state.GetColumn();

        // Start position..
        start = basePosition + offset;

        // End position..
        end = basePosition + length + 1;


        if (charset == Codes.CharsetKind.Null)
        {
            // Under every charset in this method, ESC hides the single byte before the end and
            // marks it Illegal. Under charsets GT2 and GT3 this happens only when keepAll is off.
            if (action == Codes.ActionKind.ESC)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);

                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.GT2)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Remove);
                state.SetEscape(Codes.ActionKind.Replace);

                state.SetStart(start);
                state.SetEnd(end);


                // Under keepAll, GT2 also switches to charset GT1, so a following insert is
                // handled by the GT1 branch.
                if (keepAll)
                    state.SetCharset(Codes.CharsetKind.GT1);
            }
            else if (action == Codes.ActionKind.GT3)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetCharset(Codes.CharsetKind.GT2);
                state.SetEscape(Codes.ActionKind.Replace);

                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.Replace)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Remove);
                state.SetEscape(action);

                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.Vertical)
            {
                // Vertical always records its one-byte range. With keepAll it returns false with
                // no terminator, so CopyRangeToWriter can still emit its command later.
                if (keepAll)
                {
                    result = false;
                    state.SetTerminator(Codes.MessageKind.None);
                }
                else
                {
                    result = true;
                    state.SetTerminator(Codes.MessageKind.Remove);
                }

                state.SetEscape(action);
                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else
            {
                state.SetTerminator(Codes.MessageKind.None);
            }
        }
        else if (charset == Codes.CharsetKind.GT1)
        {
            if (action == Codes.ActionKind.ESC)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);

                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.GT2)
            {
                result = true;

                // Under GT1, GT2 with keepAll moves to charset GT3 and keeps the bytes; without
                // keepAll it removes them.
                if (keepAll)
                {
                    state.SetTerminator(Codes.MessageKind.None);
                    state.SetCharset(Codes.CharsetKind.GT3);
                }
                else
                {
                    state.SetTerminator(Codes.MessageKind.Remove);
                }

                state.SetEscape(Codes.ActionKind.Replace);
                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.GT3)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Remove);

                if (!keepAll)
                    state.SetCharset(Codes.CharsetKind.GT2);

                state.SetEscape(Codes.ActionKind.Replace);
                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.Replace)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Remove);
                state.SetEscape(action);
                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.Vertical)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);
                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else
            {
                state.SetTerminator(Codes.MessageKind.None);
            }
        }
        else if (charset == Codes.CharsetKind.GT2)
        {
            // Under charsets GT2 and GT3, keepAll only clears the terminator and returns false; no
            // range is set.
            if (keepAll)
            {
                state.SetTerminator(Codes.MessageKind.None);
            }
            else if (action == Codes.ActionKind.ESC)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);

                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.GT2)
            {
                // This GT2 case returns false. It switches to charset GT3 and sets only the start,
                // so a later GT3 insert can measure from it.
                state.SetTerminator(Codes.MessageKind.None);
                state.SetCharset(Codes.CharsetKind.GT3);
                state.SetStart(start);
            }
            else if (action == Codes.ActionKind.Replace)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Remove);
                state.SetEscape(action);
                state.SetStart(start);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.Vertical)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);
                state.SetStart(end - 1);
                state.SetEnd(end);
            }
        }
        else if (charset == Codes.CharsetKind.GT3)
        {
            if (keepAll)
            {
                state.SetTerminator(Codes.MessageKind.None);
            }
            else if (action == Codes.ActionKind.ESC)
            {
                result = true;

                state.SetTerminator(Codes.MessageKind.Illegal);
                state.SetEscape(Codes.ActionKind.HideProtection);

                state.SetStart(end - 1);
                state.SetEnd(end);
            }
            else if (action == Codes.ActionKind.GT3)
            {
                // The distance is measured from the start stored by the GT2 insert. Example: a
                // start of 300 and an end of 312 log "Before Offset = 12 Byte." at position 300.
                // The charset then returns to GT2.
                long previousStart = state.GetStart();
                long distance = end - previousStart;

                result = true;

                state.SetTerminator(Codes.MessageKind.None);
                state.SetCharset(Codes.CharsetKind.GT2);
                state.SetEscape(Codes.ActionKind.Replace);
                state.SetEnd(end);

                ReportWriter.AddRow(report, Codes.MessageKind.Remove, style, (int)state.GetStart(), column,
                string.Empty,
                "Before Offset = " + distance + " Byte.",
                "Control accrossing SOSI");
            }
        }
        else if (keepAll)
        {
            state.SetTerminator(Codes.MessageKind.None);
        }
        else if (action == Codes.ActionKind.ESC)
        {
            result = true;

            state.SetTerminator(Codes.MessageKind.Illegal);
            state.SetEscape(Codes.ActionKind.HideProtection);

            state.SetStart(end - 1);
            state.SetEnd(end);
        }
        else if (action == Codes.ActionKind.GT2)
        {
            result = true;

            state.SetTerminator(Codes.MessageKind.Remove);
            state.SetEscape(Codes.ActionKind.Replace);

            state.SetStart(start);
            state.SetEnd(end);
        }
        else if (action == Codes.ActionKind.GT3)
        {
            result = true;

            state.SetTerminator(Codes.MessageKind.Remove);
            state.SetCharset(Codes.CharsetKind.GT2);
            state.SetEscape(Codes.ActionKind.Replace);

            state.SetStart(start);
            state.SetEnd(end);
        }
        else if (action == Codes.ActionKind.Replace)
        {
            result = true;

            state.SetTerminator(Codes.MessageKind.Remove);
            state.SetEscape(action);

            state.SetStart(start);
            state.SetEnd(end);
        }
        else if (action == Codes.ActionKind.Vertical)
        {
            result = true;

            state.SetTerminator(Codes.MessageKind.Remove);
            state.SetEscape(action);

            state.SetStart(end - 1);
            state.SetEnd(end);
        }
        else
        {
            state.SetTerminator(Codes.MessageKind.None);
        }

        // For a locked state with a range set, a gap between the consumed length and the record
        // start is logged as Modify. This is skipped when html is on and keepAll is off.
        if (result && state.IsLocked())
        {
            if (keepAll == true || html == false)
            {
                long previousLength = state.GetLength();
                long distance = (start - previousLength);

                if (distance > 0)
                {
                    ReportWriter.AddRow(report, Codes.MessageKind.Modify, style, (int)previousLength, column,
                    "Control symbol accrossing SOSI",
                    "Before Offset = " + distance + " Byte.",
                    "Format control accrossing SOSI");
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Marks a wrap point at basePosition plus code by setting action S with a zero-length range
    /// there. CopyRangeToWriter turns that into an added command. Nothing changes unless the state
    /// is wrapped, and the return value is whether it was.
    /// </summary>
    public static bool ApplyUpdateChange(int code, long basePosition, ParseState state, DataTable report, Codes.CellStyle style)
    {
        // For returning result.
        bool result = false;

        bool locked = state.IsLocked();

        state.GetCharset();
        state.GetEscape();
        int column = state.GetColumn();

        // Start position..
        long start = basePosition + code;


        // End position..
        long end = basePosition + code;

        if (state.IsWrapped())
        {
            result = true;

            string tag;

            // Example: with a consumed length of 400 and a wrap at 410, a Modify row at 400
            // reports a 10-byte gap. No row is added when the gap is zero or negative.
            if (locked)
            {
                long previousLength = state.GetLength();
                long distance = start - previousLength;


                if (distance > 0)
                {
                    ReportWriter.AddRow(report, Codes.MessageKind.Modify, style, (int)previousLength, column,
                    "Control symbol accrossing SOSI",
                    "Before Offset = " + distance + " Byte.",
                    "Format control accrossing SOSI");
                }
            }

            state.SetEscape(Codes.ActionKind.S);
            state.SetStart(end);
            state.SetEnd(end);

            // Log output.
            if (locked == true)
                tag = "<font color = \"\">";
            else
                tag = "()";


            ReportWriter.AddRow(report, Codes.MessageKind.Insert, style, (int)end, column,
            "Dye.",
            "Control changed",
            tag);
        }

        return result;
    }

    /// <summary>
    /// Sets the report on the parser and writes up to three sequences: two block sequences carrying
    /// the id and "0", then a cursor sequence carrying "0". Only the first one written gets
    /// HideOpening; the rest get HideMiddle. WriteMacroTrailer writes the matching sequences in
    /// reverse order.
    /// </summary>
    public static void WriteMacroHeader(PclStreamParser parser, DataTable report, BinaryWriter writer, bool writeBlock, bool writeCursor, int id)
    {
        // Preparation.
        parser.SetReport(report);

        Codes.TagKind kind = Codes.TagKind.HideOpening;


        if (writeBlock)
        {
            WriteSequence(parser, writer, 0x26, 0x66, 0x59, id.ToString(), kind);
            kind = Codes.TagKind.HideMiddle;

            WriteSequence(parser, writer, 0x26, 0x66, 0x58, "0", kind);
        }

        if (writeCursor)
        {
            WriteSequence(parser, writer, 0x26, 0x66, 0x53, "0", kind);
        }
    }

    /// <summary>
    /// Logs one escape sequence through the parser and then writes it. The bytes are: escape byte,
    /// group character, the type character unless it is 0x20, the ASCII parameter, then the
    /// terminating character.
    /// </summary>
    static void WriteSequence(
    PclStreamParser parser,
    BinaryWriter writer,
    byte groupChar, byte typeChar, byte termChar,
    string parameter, Codes.TagKind kind)
    {
        Codes.LineMode lineMode = Codes.LineMode.NotMatcher;
        Codes.ActionKind action = Codes.ActionKind.Null;
        bool firstFlag = false;
        bool secondFlag = false;
        bool thirdFlag = false;
        bool fourthFlag = false;
        bool fifthFlag = false;
        short value;

        int prefixLength = 0;
        bool numeric = false;
        string description = string.Empty;
        string label = string.Empty;
        string sequence = string.Empty;

        label = "Text Down 2 Code Style Ignored";

        value = 0;
        // numeric tells CheckSequence whether value holds a parsed number. When parsing fails,
        // value is 0.
        if (short.TryParse(parameter, out value))
            numeric = true;
        else
            numeric = false;

        // Preparation for the output.
        SequenceTable.CheckSequence(0, groupChar, typeChar, termChar, numeric, value, ref firstFlag, ref secondFlag, ref thirdFlag, ref fourthFlag, ref fifthFlag, ref lineMode, ref action, ref description);

        // Output body.
        byte[] bytes = new byte[4];
        bytes[0] = 0x1B;
        bytes[1] = groupChar;
        bytes[2] = typeChar;
        bytes[3] = termChar;

        // A type character of 0x20 is left out of both the text and the output. Example: group
        // 0x26, type 0x66, term 0x58 and "0" give a prefix length of 2 and five output bytes:
        // escape, 0x26, 0x66, '0', 0x58.
        if (typeChar == 0x20)
        {
            prefixLength = 1;
            sequence = ascii.GetString(bytes, 1, 1) + parameter + ascii.GetString(bytes, 3, 1);
        }
        else
        {
            prefixLength = 2;
            sequence = ascii.GetString(bytes, 1, 2) + parameter + ascii.GetString(bytes, 3, 1);
        }

        // The line is logged before the bytes are written, so it stays in the report even if
        // writing fails.
        parser.WriteLines((int)kind, prefixLength, true, Codes.MessageKind.Insert, label, sequence.ToString(), description, parameter);

        try
        {
            writer.Write(bytes, 0, prefixLength + 1);

            int byteCount = ascii.GetByteCount(parameter);
            writer.Write(ascii.GetBytes(parameter), 0, byteCount);

            // The terminating character is taken from the last slot of the same array, after the
            // parameter.
            writer.Write(bytes, 3, 1);
        }
        catch (IOException ex)
        {
            MessageBox.Show("Document read error : " + ex.Message, "File Accessing Error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// Writes the closing counterparts of WriteMacroHeader with "1" as the parameter: cursor first,
    /// then block. The first one written gets HideClosing and a later one gets HideMiddle.
    /// </summary>
    public static void WriteMacroTrailer(PclStreamParser parser, DataTable report, BinaryWriter writer, bool writeBlock, bool writeCursor)
    {
        // Preparation.
        parser.SetReport(report);

        Codes.TagKind kind = Codes.TagKind.HideClosing;


        if (writeCursor == true)
        {
            WriteSequence(parser, writer, 0x26, 0x66, 0x53, "1", kind);
            kind = Codes.TagKind.HideMiddle;
        }


        if (writeBlock)
        {
            WriteSequence(parser, writer, 0x26, 0x66, 0x58, "1", kind);
        }
    }
}
