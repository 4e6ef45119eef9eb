using System.Data;
using System.IO;

/// <summary>The analysis driver: reads a print file in blocks, hands each
/// block to the parser of the current language, carries continuations and
/// backtracking from block to block through the ParseState token, and
/// analyses embedded data as a nested analysis into the same report.</summary>
internal sealed class OutputSink
{
    /// <summary>What the analysis is for. The parsers name the overlay mode
    /// Analysis, Interpret and Rewrite; Compatibility is the plain analysis,
    /// which interprets the data that follows sequences.</summary>
    public enum OutputMode
    {
        /// <summary>
        /// Interpret and Rewrite share this value, so they compare equal to Analysis and cannot
        /// appear as separate switch cases.
        /// </summary>
        Analysis,
        Compatibility,
        Interpret = Analysis,
        Rewrite = Analysis
    }

    private const int BlockSize = 16384;

    private readonly OutputMode mode;
    private readonly int level;
    private readonly TextStreamDecoder hpglParser;
    private readonly PclStreamParser pclParser;
    private readonly PjlStreamParser pjlParser;
    private readonly PclCommandParser pclxlParser;
    private readonly MemoryStream collected = new MemoryStream();
    private ParseOptions options;
    private DataTable table;
    private bool firstPclxlCall;
    private Stream overlayInput;
    private BinaryReader overlayReader;
    private BinaryWriter overlayWriter;

    public OutputSink(OutputMode mode) : this(mode, 0)
    {
    }

    private OutputSink(OutputMode mode, int level)
    {
        this.mode = mode;
        this.level = level;
        hpglParser = new TextStreamDecoder();
        pclParser = new PclStreamParser(mode, hpglParser);
        pjlParser = new PjlStreamParser();
        pclxlParser = new PclCommandParser(mode);
    }

    /// <summary>Analyses a print file into the report table, from the
    /// start offset and language that the options hold; returns whether
    /// anything in it was bad: an error row counts too, as not every
    /// decoder's flag (nor a nested analysis's) comes back up.</summary>
    public bool Analyse(Stream input, ParseOptions options, DataTable table)
    {
        Codes.LanguageKind language = Codes.LanguageKind.PCL;
        Codes.ByteOrder byteOrder = Codes.ByteOrder.None;
        int startOffset = 0, endOffset = -1;

        options.LoadFormatPoints(ref language, ref byteOrder, ref startOffset, ref endOffset);
        CodePageWriter.SetMode(mode);
        ReportWriter.SetMacroLevel(true, 0);
        AnalysisCounts.Reset();

        this.options = options;
        this.table = table;
        ParseState state = new ParseState(this, level, 0, Command.OutputWriter.None);
        // The query counts rows of the type Error writes, so a stalled or truncated analysis
        // reports bad even when every parser returned false. The | also makes the query run
        // whatever Run returns.
        return Run(input, startOffset, 0, language, state) | table.Select("Type = '" + StringTable.GetString(-207259271) + "'").Length > 0;
    }

    /// <summary>Makes an overlay of a print file: a PCL macro (with its id,
    /// the cursor pushed and popped) or a PCL XL stream (with its name, the
    /// graphics state pushed and popped). The analysis runs in overlay mode:
    /// at each breakpoint that the parsers leave, the bytes before it are
    /// copied and what it marks is left out; the overlay ends where the
    /// page does. Returns whether anything in the file was bad.</summary>
    public bool MakeOverlay(Stream input, ParseOptions options, DataTable table, BinaryWriter writer,
        bool pclxl, bool encapsulate, bool restore, int macroId, string streamName)
    {
        this.options = options;
        this.table = table;
        CodePageWriter.SetMode(mode);
        ReportWriter.SetMacroLevel(true, 0);
        AnalysisCounts.Reset();

        overlayInput = input;
        overlayReader = new BinaryReader(input);
        overlayWriter = writer;

        ParseState state = new ParseState(this, level, 0, Command.OutputWriter.None);
        state.SetReversed(pclxl);
        state.SetLocked(pclxl && encapsulate);
        state.SetWrapped(pclxl && restore);

        if (pclxl)
            pclxlParser.WriteStreamHeader(writer, encapsulate, streamName, table);
        else
            RecordSerializer.WriteMacroHeader(pclParser, table, writer, encapsulate, restore, macroId);

        bool bad = Run(input, 0, 0, Codes.LanguageKind.PCL, state);

        // Without a terminator, everything from the last breakpoint to the end of the input is
        // copied. The position at input.Length and the start of -1 mark that range.
        if (state.GetTerminator() != Codes.MessageKind.Terminate)
        {
            state.SetPosition(input.Length);
            state.SetStart(-1);
            state.SetEscape(Codes.ActionKind.Dye);
            RecordSerializer.CopyRangeToWriter(state, input, overlayReader, writer);
        }

        if (pclxl)
            pclxlParser.WriteStreamTrailer(writer, restore, encapsulate, table);
        else
            RecordSerializer.WriteMacroTrailer(pclParser, table, writer, encapsulate, restore);
        return bad;
    }

    /// <summary>At a breakpoint, copies the bytes before it to the overlay;
    /// returns whether the overlay has ended.</summary>
    private bool Breakpoint(ParseState state)
    {
        // Only MakeOverlay sets overlayWriter, so in plain analysis a breakpoint never copies or
        // stops.
        if (overlayWriter == null || state.GetEscape() == Codes.ActionKind.None)
            return false;

        bool stop = RecordSerializer.CopyRangeToWriter(state, overlayInput, overlayReader, overlayWriter);
        return stop || state.GetTerminator() == Codes.MessageKind.Terminate;
    }

    /// <summary>Collects embedded data for a later CloseSection.</summary>
    public void WriteData(byte[] buffer, int offset, int length)
    {
        collected.Write(buffer, offset, length);
    }

    /// <summary>Analyses the data collected since the last section, as PCL
    /// (pass-through) or as PCL XL (a stream, a font header or a font
    /// character), one level down.</summary>
    public void CloseSection(Codes.LanguageKind language, Command.OutputWriter kind)
    {
        byte[] data = collected.ToArray();
        // The collection is cleared before the child runs, so the next section starts empty. An
        // empty section adds no rows.
        collected.SetLength(0);
        if (data.Length == 0)
            return;

        OutputSink child = NewChild();
        ParseState state = new ParseState(child, level + 1, 0, kind);
        // Font data is parsed with its token already open over its whole length, as the header or
        // character it belongs to.
        if (kind == Command.OutputWriter.FontHeader)
            state.SetToken(Codes.StreamCommand.FontHeader, 0, data.Length, 0, false, 0, 0);
        else if (kind == Command.OutputWriter.FontChar)
            state.SetToken(Codes.StreamCommand.FontChar, 0, data.Length, 0, false, 0, 0);

        Comment("Embedded " + kind + " data: " + data.Length + " bytes, analysed as " + language);
        child.Run(new MemoryStream(data), 0, 0, language, state);
        Comment("End of embedded " + kind + " data");
    }

    /// <summary>Analyses PCL held in a PCL XL value, one level down;
    /// returns whether it was bad.</summary>
    public bool AnalyseEmbedded(byte[] buffer, ref int fileOffset, ref int dataLen, ref int dataOffset,
        ParseState state, ParseOptions options, DataTable table)
    {
        OutputSink child = NewChild();
        ParseState childState = new ParseState(child, state.GetColumn() + 1, 0, Command.OutputWriter.PassThrough);
        // The base offset is fileOffset + dataOffset, so the child's rows carry file offsets.
        return child.Run(new MemoryStream(buffer, dataOffset, dataLen), 0, fileOffset + dataOffset,
            Codes.LanguageKind.PCL, childState);
    }

    private OutputSink NewChild()
    {
        OutputSink child = new OutputSink(mode, level + 1);
        child.options = options;
        child.table = table;
        return child;
    }

    private void Comment(string text)
    {
        ReportWriter.AddRow(table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, text);
    }

    private bool Run(Stream input, long start, int baseOffset, Codes.LanguageKind language, ParseState state)
    {
        byte[] buffer = new byte[BlockSize];
        long length = input.Length;
        long position = start;
        bool bad = false;
        bool endReached = false;

        // Each Run starts PCL XL anew, as does each switch into it.
        firstPclxlCall = true;

        while (!endReached && position < length)
        {
            input.Seek(position, SeekOrigin.Begin);
            int blockLen = 0, count;
            // Read may return fewer bytes than asked, so it is called until the block is full or
            // the input ends.
            while (blockLen < buffer.Length && (count = input.Read(buffer, blockLen, buffer.Length - blockLen)) > 0)
                blockLen += count;

            bool last = position + blockLen >= length;
            state.SetLastBlock(last);

            int fileOffset = baseOffset + (int)position;
            int bufOffset = 0;
            int bufRem = blockLen;
            int stalls = 0;

            do
            {
                Codes.LanguageKind before = language;
                int offsetBefore = bufOffset;
                Codes.StreamCommand tokenBefore = state.GetToken();

                bad |= Parse(buffer, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state);

                if (language != before)
                    SwitchLanguage(before, language);
                if (Breakpoint(state))
                    endReached = true;

                // A call that moves neither offset, language nor token, with nothing pending, is a
                // stall. Two stalls in a row end the analysis rather than loop.
                if (bufOffset == offsetBefore && language == before && state.GetToken() == tokenBefore && !state.IsPending())
                    stalls++;
                else
                    stalls = 0;
            }
            while (!state.IsPending() && bufRem > 0 && !endReached && stalls < 2);

            if (stalls >= 2)
            {
                bad = true;
                Error("Analysis stopped: the data at offset " + (fileOffset + bufOffset) + " cannot be read as " + language);
                break;
            }

            if (!state.IsPending())
            {
                position += blockLen;
                continue;
            }

            // A repeat of zero or less re-reads from that many bytes before the block's end.
            // Position 0, a 16384-byte block and repeat −10 give 16374. A positive repeat is a
            // file offset to re-read from, less baseOffset.
            int repeat = state.GetRepeat();
            long next = repeat <= 0 ? position + blockLen + repeat : repeat - baseOffset;

            if (next >= length)
            {
                state.Reset();
                break;
            }
            // In the last block a relative re-read could bring no more data.
            if (last && repeat <= 0)
                break;

            // A re-read that cannot move forward doubles the block, so the next read holds more of
            // the item.
            if (next <= position)
                buffer = new byte[buffer.Length * 2];
            position = next;
        }

        // An item still open at the end of the data is an error, unless the overlay ended first.
        if (state.HasToken() && !endReached)
        {
            bad = true;
            Error("End of data within " + state.GetToken() + " (" + language + ")");
        }

        if (language == Codes.LanguageKind.PCLXL)
            pclxlParser.FlushStreamKind(true);

        return bad;
    }

    private bool Parse(byte[] buffer, ref int fileOffset, ref int bufRem, ref int bufOffset,
        ref Codes.LanguageKind language, ref bool endReached, ParseState state)
    {
        switch (language)
        {
            case Codes.LanguageKind.PCL:
            case Codes.LanguageKind.PCL3GUI:
                // PCL3GUI is parsed as PCL, and PCL is the language reported from then on.
                language = Codes.LanguageKind.PCL;
                return pclParser.Parse(buffer, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, options, table);

            case Codes.LanguageKind.HPGL2:
                return hpglParser.Parse(buffer, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, options, table);

            case Codes.LanguageKind.PJL:
                return pjlParser.Parse(buffer, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, options, table);

            case Codes.LanguageKind.PCLXL:
                bool firstCall = firstPclxlCall;
                firstPclxlCall = false;
                return pclxlParser.ProcessBuffer(buffer, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, options, table, firstCall);

            default:
                return SkipUnknown(buffer, fileOffset, ref bufRem, ref bufOffset, ref language, state);
        }
    }

    /// <summary>Data of a language that is not analysed is shown as text up
    /// to the next escape, where PCL takes over.</summary>
    private bool SkipUnknown(byte[] buffer, int fileOffset, ref int bufRem, ref int bufOffset,
        ref Codes.LanguageKind language, ParseState state)
    {
        Codes.EncodingMap encodingMap = Codes.EncodingMap.EightBit;
        Codes.ByteKind byteKind = Codes.ByteKind.Hex;
        int substitute = 0;
        bool continuation = false;

        options.LoadCharDisplay(ref encodingMap, ref byteKind, ref substitute);
        state.Reset();

        // Bytes up to the next escape are shown. If an escape is left in the block, PCL takes over
        // from it; otherwise the next block continues in this language.
        if (buffer[bufOffset] != 0x1b)
            CodePageWriter.WriteSequenceRun(table, Codes.MessageKind.None, state, Codes.LanguageKind.Unknown,
                buffer, fileOffset, bufRem, ref bufRem, ref bufOffset, ref continuation, true, false, false,
                0x1b, language.ToString(), 0, byteKind, (byte)substitute, encodingMap, options.GetOffsetFormat(), state.GetColumn());

        if (bufRem > 0)
            language = Codes.LanguageKind.PCL;
        return false;
    }

    private void SwitchLanguage(Codes.LanguageKind from, Codes.LanguageKind to)
    {
        // Pending PCL XL output is flushed before another language's rows follow.
        if (from == Codes.LanguageKind.PCLXL)
            pclxlParser.FlushStreamKind(true);
        if (to == Codes.LanguageKind.PCLXL)
            firstPclxlCall = true;
        Comment("Language: " + to);
    }

    private void Error(string text)
    {
        ReportWriter.AddRow(table, Codes.MessageKind.Illegal, string.Empty, StringTable.GetString(-207259271), string.Empty, text);
    }
}
