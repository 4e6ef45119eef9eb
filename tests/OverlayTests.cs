using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>The overlay mode of the parsers: the breakpoints that they leave
/// for the copy to the overlay, and the report rows of what is left out.</summary>
public class OverlayTests
{
    private static readonly string Esc = Report.Esc;

    /// <summary>Runs a parser in overlay mode as the driver does: after a
    /// breakpoint it takes note of it and moves past it as the copy does, and
    /// a pending token resumes at its offset. Gives the breakpoints as
    /// "action start-end terminator".</summary>
    private static List<string> Breakpoints(byte[] data, DataTable table, bool pclxl = false)
    {
        var parser = new PclStreamParser(OutputSink.OutputMode.Analysis, new TextStreamDecoder());
        var xlParser = new PclCommandParser(OutputSink.OutputMode.Rewrite);
        var pjlParser = new PjlStreamParser();
        var state = new ParseState(new OutputSink(OutputSink.OutputMode.Analysis), 0, 0, Command.OutputWriter.None);
        // PCL XL overlays turn these three state settings on; PCL overlays leave them off.
        state.SetReversed(pclxl);
        state.SetLocked(pclxl);
        state.SetWrapped(pclxl);
        var language = Codes.LanguageKind.PCL;
        CodePageWriter.SetMode(OutputSink.OutputMode.Analysis);
        var found = new List<string>();
        int position = 0, calls = 0;
        bool endReached = false, first = true;
        while (!endReached && position < data.Length)
        {
            // Each pass hands the parsers a copy starting at position, and fileOffset starts there
            // too.
            byte[] block = data.Skip(position).ToArray();
            int fileOffset = position, bufOffset = 0, bufRem = block.Length;
            // Each block holds all the remaining data, so it is always marked as the last.
            state.SetLastBlock(true);
            do
            {
                if (language == Codes.LanguageKind.PCLXL)
                {
                    // first is true only for the first PCL XL call of the whole run, not of each
                    // block.
                    xlParser.ProcessBuffer(block, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, new ParseOptions(), table, first);
                    first = false;
                }
                else if (language == Codes.LanguageKind.PJL)
                    pjlParser.Parse(block, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, new ParseOptions(), table);
                else
                    parser.Parse(block, ref fileOffset, ref bufRem, ref bufOffset, ref language, ref endReached, state, new ParseOptions(), table);
                // Fails the test after 20 calls rather than hanging when no parser moves on.
                Assert.True(++calls < 20, "the parsers do not move on");
                if (state.GetEscape() != Codes.ActionKind.None)
                {
                    found.Add(state.GetEscape() + " " + state.GetStart() + "-" + state.GetEnd() + " " + state.GetTerminator());
                    // Moving the length to the breakpoint's end stands for the copy moving past
                    // it. Clearing start and action lets the next call report a new breakpoint.
                    state.SetLength(state.GetEnd());
                    state.SetStart(-1);
                    state.SetEscape(Codes.ActionKind.None);
                    // A Terminate breakpoint ends the run.
                    endReached |= state.GetTerminator() == Codes.MessageKind.Terminate;
                }
            }
            while (!state.IsPending() && bufRem > 0 && !endReached);
            // A pending token resumes at GetRepeat when it is positive; otherwise GetRepeat is
            // added to the data length. For example, -5 on 100 bytes resumes at 95.
            position = !state.IsPending() ? data.Length : state.GetRepeat() > 0 ? state.GetRepeat() : data.Length + state.GetRepeat();
            if (position >= data.Length)
                state.Reset();
        }
        return found;
    }

    private static List<string> Rows(DataTable table) =>
        table.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray)).ToList();

    [Fact]
    public void PclOverlayLeavesOutTheResetThePageEjectAndPartsOfASequence()
    {
        DataTable table = ReportWriter.NewTable(true);
        // The "<Esc>&l0H" after the form feed is never reached, because the form feed terminates
        // the run.
        var found = Breakpoints(Report.Bytes(Esc + "E" + Esc + "&l0H" + Esc + "(s1p12v3b4148T" + Esc + "&l1o6d0E" + "Text\f" + Esc + "&l0H"), table);

        // "Replace 22-27" is the 5-byte "<Esc>&l1o". The "6d" at 27-29 is kept, "0E" at 29-31 is
        // removed, and the font sequence at 7-22 is kept whole.
        Assert.Equal(new[] { "Replace 0-2 Remove", "Replace 2-7 Remove", "Replace 22-27 Remove", "Mark 29-29 None", "Replace 29-31 Remove",
            "Replace 35-36 Terminate" }, found);
        Report.HasInOrder(Rows(table), "Remove|0x00000000|PCL Simple|<Esc>E", "Remove|0x00000002|PCL Parameterised|<Esc>&l0H",
            "|0x00000007|PCL Parameterised|<Esc>(s1p", "Remove|0x00000016|PCL Parameterised|<Esc>&l1o", "|0x0000001b||       6d",
            "Remove|0x0000001d||       0E", "|0x0000001f|Text", "Terminate|0x00000023|PCL Control Code|<FF>");
    }

    [Fact]
    public void PclxlOverlayKeepsThePageContentInAStream()
    {
        DataTable table = ReportWriter.NewTable(true);
        var found = Breakpoints(Report.Bytes(Esc + "%-12345X@PJL ENTER LANGUAGE = PCLXL\r\n", ") HP-PCL XL;2;0\n",
            new byte[] { 0xc0, 0, 0xf8, 0x86, 0x41, 0xc0, 1, 0xf8, 0x28, 0xc0, 2, 0xf8, 0x25, 0x43,
                0xd3, 100, 0, 200, 0, 0xf8, 0x4c, 0x6b, 0x44, 0x42 }, Esc + "%-12345X"), table, true);

        // 9-38 is the 29-byte PJL line; 38 plus the 16-byte stream header gives 54, where the
        // binary data starts.
        Assert.Equal(new[] { "Replace 0-9 Remove", "PjlSequence 9-38 Remove", "S 54-54 Remove", "Replace 54-59 Remove",
            "Replace 59-68 Remove", "Replace 76-77 Remove", "Replace 77-78 Remove", "Replace 78-87 Terminate" }, found);
        Report.HasInOrder(Rows(table), "Remove|0x00000009|PJL Command|@PJL ENTER", "Insert|0x00000036|Dye.",
            "Remove|0x0000003a|PCL XL Operator|0x41|BeginSession", "|0x0000004b|PCL XL Operator|0x6B|SetCursor",
            "Remove|0x0000004c|PCL XL Operator|0x44|EndPage", "Terminate|0x0000004e|PCL Parameterised|<Esc>%-12345X");
    }

    /// <summary>The driver's own loop in overlay mode (with no overlay
    /// file, as MakeOverlay's copy names WPF): a breakpoint in the file's
    /// only block is resumed after, not taken for the end of the data.</summary>
    [Fact]
    public void DriverResumesAfterEachBreakpointOfTheOverlay()
    {
        DataTable table = ReportWriter.NewTable(true);
        // The final "<Esc>E" after the form feed is missing from the expected rows, because the
        // form feed ends the overlay.
        bool bad = new OutputSink(OutputSink.OutputMode.Analysis).Analyse(new System.IO.MemoryStream(
            Report.Bytes(Esc + "E" + Esc + "&l0H" + Esc + "(s1p12v3b4148TText\f" + Esc + "E")), new ParseOptions(), table);

        Report.HasInOrder(Rows(table), "Remove|0x00000000|PCL Simple|<Esc>E", "Remove|0x00000002|PCL Parameterised|<Esc>&l0H",
            "|0x00000007|PCL Parameterised|<Esc>(s1p", "|0x00000016|Text||Text", "Terminate|0x0000001a|PCL Control Code|<FF>");
        Assert.False(bad);
    }
}
