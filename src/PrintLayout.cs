/*
 * Builds a one-page test job as a binary page-description stream. WriteLabelPage derives the page
 * dimensions in 600 dpi units and a text scale, then writes, in this order, the job header, the
 * grid template as a named stream when asked, the page, and the job trailer. WriteTemplate draws
 * two ruled axes with a tick every 600 units and a column of fixed labels. WritePage sets up the
 * page and draws the grid, either by running that stream or by calling WriteTemplate inline. It
 * then stamps corner marks, prints the current settings beside the labels and adds character
 * rulers along two edges.
 */
using System.IO;

/// <summary>Writes a test page with a measuring grid, corner marks and the
/// page settings.</summary>
internal static class PrintLayout
{
    /// <summary>Writes the whole test page to the provided binary
    /// stream.</summary>
    /// <param name="writer">The stream the output is to be written
    /// to.</param>
    /// <param name="intPageSize">The paper size, as an index into the paper
    /// table.</param>
    /// <param name="intMediaType">The media type, as an index into the kind
    /// table.</param>
    /// <param name="intOrientation">The page orientation.</param>
    /// <param name="title">The text written to the document header and
    /// shown on the page.</param>
    /// <param name="asStream">Whether the grid is written
    /// once as a stream and then run by the page.</param>
    public static void WriteLabelPage(BinaryWriter writer,
            int intPageSize, int intMediaType, int intOrientation,
            string title, bool asStream)
    {
        // The orientation index selects the measure unit, so the two dimensions below describe the
        // page as it will be oriented, not always portrait.
        FontMetrics.MeasureUnit measureUnit = FontMetrics.GetOrientation(intOrientation);
        ushort usPageHeight;
        // In the drawing below usPageHeight supplies the x extent and usTemplateWidth the y
        // extent.
        ushort usTemplateWidth = PaperTable.ScaleWidthByMode(intPageSize, 600, measureUnit);
        usPageHeight = PaperTable.ScaleHeightByMode(intPageSize, 600, measureUnit);
        // The portrait width is taken whatever the orientation, so the text scale is the same for
        // a page in either orientation.
        ushort usMarginWidth = PaperTable.ScaleWidthByMode(intPageSize, 600, FontMetrics.MeasureUnit.Portrait);
        // A portrait width of 7014 units gives ratio 1.0, which means 10-point text and 75-unit
        // line spacing. A width of 3507 gives 0.5 and halves both.
        float ratio = usMarginWidth / 7014f;
        WriteJobHeader(writer, title);
        // The stream is written before the page, so its definition comes ahead of the page that
        // executes it by name.
        if (asStream == true)
        {
            WriteTemplate(writer, true, usPageHeight, usTemplateWidth, ratio);
        }
        // The same dimensions and ratio are passed in, so an inline template matches a streamed
        // one.
        WritePage(writer, intPageSize, intMediaType, intOrientation,
            title, asStream, usPageHeight, usTemplateWidth, ratio);
        // The trailer comes last and is told whether a stream was written.
        WriteJobTrailer(writer, asStream);
    }

    /// <summary>Writes the document header.</summary>
    static void WriteJobHeader(BinaryWriter writer, string title)
    {
        // Delegates entirely to OperatorEncoder, passing the title through.
        OperatorEncoder.WriteDocumentHeader(writer, title);
    }

    /// <summary>Writes the document trailer.</summary>
    static void WriteJobTrailer(BinaryWriter writer, bool asStream)
    {
        // The trailer receives asStream and the same StringTable entry that WriteTemplate and
        // WritePage use as the stream name, so all three uses must stay in step.
        OperatorEncoder.WriteStringTrailer(writer, asStream, StringTable.GetString(-207280482));
    }

    /// <summary>Writes the grid lines and the fixed text of the template,
    /// either inline or as a stream.</summary>
    /// <param name="writer">The stream the output is to be written
    /// to.</param>
    /// <param name="asStream">Whether the template is written as a
    /// stream.</param>
    /// <param name="usPageHeight">The first page dimension, in 600 dpi
    /// units.</param>
    /// <param name="usTemplateWidth">The second page dimension, in 600 dpi
    /// units.</param>
    /// <param name="ratio">The scale applied to text size and
    /// spacing.</param>
    static void WriteTemplate(BinaryWriter writer, bool asStream,
            ushort usPageHeight, ushort usTemplateWidth, float ratio)
    {
        // Each group of commands is staged in this buffer and handed to FlushBuffer with asStream,
        // so the same bytes go either inline or into the stream body.
        byte[] buffer = new byte[1024];
        short lengthX, lengthY, countX, countY, delta, pointSize;
        byte penWidth = 1;
        // The counts leave a 600-unit margin. An x extent of 4800 gives countX 7 and lengthX 4200,
        // so the axis runs from 600 to 4800.
        countX = (short)(usPageHeight / 600 - 1);
        countY = (short)(usTemplateWidth / 600 - 1);
        lengthX = (short)(countX * 600);
        lengthY = (short)(countY * 600);
        int pos = 0;
        // In stream mode the named stream header is written before any drawing command, so every
        // later flush lands inside the stream.
        if (asStream)
        {
            OperatorEncoder.WriteHeaderBlock(writer, true, StringTable.GetString(-207280482));
        }
        // Sets the state for the axes: color space operand 1, no fill brush, a pen from gray level
        // 0 and a 1-unit pen width.
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetColorSpace);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.NullBrush, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPenSource);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.PenWidth, penWidth);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPenWidth);
        OperatorEncoder.FlushBuffer(writer, asStream, buffer, ref pos);
        // The first axis is a path from (600,600) running lengthX units along x, painted on its
        // own before the ticks.
        short pointX = 600;
        short pointY = 600;
        short endX = lengthX;
        short endY = 0;
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.EndPoint, endX, endY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PaintPath);
        // All ticks share one path that starts again at (600,600) and is painted once after the
        // loop.
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursor);
        // Each step moves by (600, pointY) and then draws 120 units along y. On the first step
        // pointY is 0; afterwards it is -120, to climb back from the end of the previous tick to
        // the axis. For countX 7 the ticks fall at x = 1200, 1800 … 4800.
        pointX = 600;
        pointY = 0;
        endX = 0;
        endY = 120;
        for (int i = 0; i < countX; i++)
        {
            OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.EndPoint, endX, endY);
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.LineRelPath);
            // The offset changes only after the first step, because only the first move starts on
            // the axis itself.
            if (i == 0)
            {
                pointY = -120;
            }
        }
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buffer, ref pos);
        // The second axis mirrors the first with x and y swapped: a line of lengthY units from
        // (600,600), then countY ticks 120 units long along x.
        pointX = 600;
        pointY = 600;
        endX = 0;
        endY = lengthY;
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.EndPoint, endX, endY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PaintPath);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursor);
        pointX = 0;
        pointY = 600;
        endX = 120;
        endY = 0;
        for (int j = 0; j < countY; j++)
        {
            OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, pointX, pointY);
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.EndPoint, endX, endY);
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.LineRelPath);
            if (j == 0)
            {
                // The same first-step rule applies here, with the return offset on x.
                pointX = -120;
            }
        }
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buffer, ref pos);
        // Text follows ratio. At 1.0 the point size is 10 and delta is 75, so eight lines span one
        // grid square. The short casts truncate, so ratio 0.93 gives 9 and 69.
        pointSize = (short)(10f * ratio);
        delta = (short)(600f * ratio / 8f);
        // Text is filled from gray level 0 with no outline pen.
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.NullPen, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPenSource);
        OperatorEncoder.FlushBuffer(writer, asStream, buffer, ref pos);
        // Selects the label font at the scaled point size before any glyph run.
        OperatorEncoder.WriteFontLine(writer, asStream, pointSize, 629, StringTable.GetString(-207296737));
        // Labels start at (840,1440). WritePage prints values one 600*ratio step further right, at
        // the same y positions, so both columns must advance by the same delta sequence.
        pointX = 840;
        pointY = 1440;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238607));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207260971));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238617));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238646));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238530));
        // The second group restarts one scaled grid square below 1440, however far the first five
        // lines reached.
        pointY = (short)(1440f + 600f * ratio);
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238548));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207238508));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207237831));
        // Double steps leave a blank line between groups. Only the first five labels get values
        // printed beside them by WritePage.
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207237871));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207240868));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207240890));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207240727));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207237317));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207241165));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207241113));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.GetString(-207241070));
        // The stream is closed by appending EndStream and writing the buffer directly, not through
        // FlushBuffer.
        if (asStream)
        {
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.EndStream);
            writer.Write(buffer, 0, pos);
        }
    }

    /// <summary>Writes the page itself: page setup, the grid (inline or by
    /// running the stream), corner marks and the settings text.</summary>
    /// <param name="writer">The stream the output is to be written
    /// to.</param>
    /// <param name="intPageSize">The paper size, as an index into the paper
    /// table.</param>
    /// <param name="intMediaType">The media type, as an index into the kind
    /// table.</param>
    /// <param name="intOrientation">The page orientation.</param>
    /// <param name="title">The text shown on the page; an empty text
    /// shows a default.</param>
    /// <param name="asStream">Whether the grid was written
    /// as a stream.</param>
    /// <param name="usPageHeight">The first page dimension, in 600 dpi
    /// units.</param>
    /// <param name="usTemplateWidth">The second page dimension, in 600 dpi
    /// units.</param>
    /// <param name="ratio">The scale applied to text size and
    /// spacing.</param>
    static void WritePage(BinaryWriter writer, int intPageSize,
            int intMediaType, int intOrientation, string title,
            bool asStream, ushort usPageHeight,
            ushort usTemplateWidth, float ratio)
    {
        // Every write here goes straight to writer, so none of this output becomes part of the
        // stream. pos is reset by hand after each write.
        byte[] buffer = new byte[1024];
        short currX, currY, posX, posY;
        int pos = 0;
        // Each page attribute is sent only when its index is inside its table, so an out-of-range
        // index omits the attribute. The media type is also skipped when its kind is NotSet.
        if (intOrientation < FontMetrics.GetCount())
        {
            OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.Orientation, FontMetrics.GetCode(intOrientation));
        }
        if (intPageSize < PaperTable.GetCount())
        {
            OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.MediaSize, PaperTable.GetSlot(intPageSize));
        }
        if (intMediaType < KindTable.GetCount() && KindTable.GetKind(intMediaType) != KindTable.EntryKind.NotSet)
        {
            OperatorEncoder.AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.MediaType, KindTable.GetName(intMediaType));
        }
        // Simplex mode 0 and BeginPage end the attribute list. The origin (0,0) and the color
        // space are then set before anything is drawn.
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.SimplexPageMode, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginPage);
        OperatorEncoder.AppendUShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageOrigin, 0, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPageOrigin);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetColorSpace);
        writer.Write(buffer, 0, pos);
        pos = 0;
        // In stream mode the grid is reproduced by executing the stream under the same StringTable
        // name used to define it. Otherwise WriteTemplate writes the same commands inline.
        if (asStream == true)
        {
            OperatorEncoder.AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, StringTable.GetString(-207280482));
            OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.ExecStream);
            writer.Write(buffer, 0, pos);
            pos = 0;
        }
        else
        {
            WriteTemplate(writer, false, usPageHeight, usTemplateWidth, ratio);
        }
        // Each mark is 600 units square, so the far marks start 600 units before the far edges.
        // With extents 4800 and 6600 the marks sit at (0,0), (4200,0), (0,6000) and (4200,6000).
        currX = (short)(usPageHeight - 600);
        currY = (short)(usTemplateWidth - 600);
        posX = 0;
        posY = 0;
        WriteCornerMarks(writer, posX, posY);
        posX = currX;
        posY = 0;
        WriteCornerMarks(writer, posX, posY);
        posX = 0;
        posY = currY;
        WriteCornerMarks(writer, posX, posY);
        posX = currX;
        posY = currY;
        WriteCornerMarks(writer, posX, posY);
        int numLoops;
        short delta;
        // Uses the same formulas as WriteTemplate, so each value stays on the line of its label.
        short pointSize = (short)(10f * ratio);
        delta = (short)(600f * ratio / 8f);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        writer.Write(buffer, 0, pos);
        pos = 0;
        // The values use a different StringTable font entry from the labels.
        OperatorEncoder.WriteFontLine(writer, false, pointSize, 629, StringTable.GetString(-207316628));
        // The values column sits one scaled grid square right of the labels at x 840, with the
        // same starting y.
        posX = (short)(840f + 600f * ratio);
        posY = 1440;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, PaperTable.GetCode(intPageSize));
        posY += delta;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, FontMetrics.GetName(intOrientation));
        posY += delta;
        // Each dimension is printed twice: times 25.4/600 for millimetres and times 1/600 for
        // inches, so 4800 units gives 203.2 and 8. The formats come from StringTable.
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, (usPageHeight * 0.042333333333333334).ToString(StringTable.GetString(-207238271)) + StringTable.GetString(-207237561) + (usPageHeight * 0.0016666666666666668).ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207237453));
        posY += delta;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, (usTemplateWidth * 0.042333333333333334).ToString(StringTable.GetString(-207238271)) + StringTable.GetString(-207237561) + (usTemplateWidth * 0.0016666666666666668).ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207237453));
        posY += delta;
        // Only an exactly empty title is replaced by the default text; any other value is printed
        // as given.
        if (title == string.Empty)
        {
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, StringTable.GetString(-207238398));
        }
        else
        {
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, posX, posY, title);
        }
        // The rulers use a fixed 12-point size, independent of ratio.
        pointSize = 12;
        OperatorEncoder.WriteFontLine(writer, false, pointSize, 629, StringTable.GetString(-207316718));
        posY = 840;
        // Gives ten characters per 600 units of x extent, so 80 for 4800. Both ruler strings must
        // be at least that long, since Substring throws otherwise.
        numLoops = usPageHeight * 10 / 600;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, posY, StringTable.GetString(-207237475).Substring(0, numLoops));
        posY += 120;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, posY, StringTable.GetString(-207240934).Substring(0, numLoops));
        // Moving the origin to the far corner and turning 180 degrees flips the frame, so the next
        // rulers and mark are measured from the opposite edges. The short casts require both
        // extents to stay at or below 32767.
        OperatorEncoder.AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageOrigin, (short)usPageHeight, (short)usTemplateWidth);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPageOrigin);
        OperatorEncoder.AppendShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageAngle, 180);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPageRotation);
        writer.Write(buffer, 0, pos);
        pos = 0;
        // In the rotated frame, a y extent of 6600 puts the two ruler rows at 5460 and 5580.
        posY = (short)(usTemplateWidth - 840 - 300d);
        numLoops = usPageHeight * 10 / 600;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, posY, StringTable.GetString(-207237475).Substring(0, numLoops));
        posY += 120;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, posY, StringTable.GetString(-207240934).Substring(0, numLoops));
        posX = currX;
        // In the rotated frame, x currX and y 3000 (for a 6600 extent) map back to the x = 0 edge,
        // spanning 3000 to 3600, which centres the mark vertically.
        posY = (short)((usTemplateWidth - 600) / 2);
        WriteCornerMarks(writer, posX, posY);
        // One copy, then EndPage; this final write completes the page.
        OperatorEncoder.AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageCopies, 1);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.EndPage);
        writer.Write(buffer, 0, pos);
    }

    /// <summary>Writes a corner mark: a black square with a white inner
    /// square and two white bars, at the given position.</summary>
    /// <param name="writer">The stream the output is to be written
    /// to.</param>
    /// <param name="x">The x position of the mark.</param>
    /// <param name="y">The y position of the mark.</param>
    static void WriteCornerMarks(BinaryWriter writer, short x, short y)
    {
        // A small buffer holds the few commands of one mark, written in a single call at the end.
        byte[] buffer = new byte[128];
        int pos = 0;
        // PushGS and PopGS bracket the mark, so its brush changes do not carry into later drawing.
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PushGS);
        short currX = x;
        short currY = y;
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        // A black 600-unit square at (x,y). The ushort casts require non-negative coordinates.
        OperatorEncoder.AppendFourUShortOperands(ref buffer, ref pos, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 600), (ushort)(currY + 600));
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.Rectangle);
        // A white 200-unit square from offset 200 to 400, centred in the black one.
        currX += 200;
        currY += 200;
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref buffer, ref pos, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 200), (ushort)(currY + 200));
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.Rectangle);
        // A white bar from x+280 to x+320 and y to y+200: 40 units wide, on the mark's centre
        // column, joining the top edge to the inner square.
        currX = (short)(x + 280);
        currY = y;
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref buffer, ref pos, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 40), (ushort)(currY + 200));
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.Rectangle);
        // The horizontal counterpart, from x to x+200 and y+280 to y+320, joins the left edge to
        // the inner square.
        currX = x;
        currY = (short)(y + 280);
        OperatorEncoder.AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref buffer, ref pos, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 200), (ushort)(currY + 40));
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.Rectangle);
        OperatorEncoder.AppendCommand(ref buffer, ref pos, Command.CommandChar.PopGS);
        writer.Write(buffer, 0, pos);
    }
}
