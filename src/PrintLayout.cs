using System.IO;

/// <summary>Writes a test page with a measuring grid, corner marks and the
/// page settings.</summary>
internal static class PrintLayout
{
    /// <summary>Writes the whole test page to the provided binary
    /// stream.</summary>
    /// <param name="PCLStream">The stream the output is to be written
    /// to.</param>
    /// <param name="intPageSize">The paper size, as an index into the paper
    /// table.</param>
    /// <param name="intMediaType">The media type, as an index into the kind
    /// table.</param>
    /// <param name="intOrientation">The page orientation.</param>
    /// <param name="PSTitle">The text written to the document header and
    /// shown on the page.</param>
    /// <param name="boolROHybridMarginBoxMode">Whether the grid is written
    /// once as a stream and then run by the page.</param>
    public static void WriteLabelPage(BinaryWriter PCLStream,
            int intPageSize, int intMediaType, int intOrientation,
            string PSTitle, bool boolROHybridMarginBoxMode)
    {
        FontMetrics.MeasureUnit measureUnit = FontMetrics.tk(intOrientation);
        ushort usPageHeight;
        ushort usTemplateWidth = PaperTable.ScaleWidthByMode(intPageSize, 600, measureUnit);
        usPageHeight = PaperTable.ScaleHeightByMode(intPageSize, 600, measureUnit);
        ushort usMarginWidth = PaperTable.ScaleWidthByMode(intPageSize, 600, FontMetrics.MeasureUnit.Portrait);
        float ratio = usMarginWidth / 7014f;
        WritePSTitle(PCLStream, PSTitle);
        if (boolROHybridMarginBoxMode == true)
        {
            WriteTemplate(PCLStream, true, usPageHeight, usTemplateWidth, ratio);
        }
        WritePCLHeader(PCLStream, intPageSize, intMediaType, intOrientation,
            PSTitle, boolROHybridMarginBoxMode, usPageHeight, usTemplateWidth, ratio);
        WritePCLTrailer(PCLStream, boolROHybridMarginBoxMode);
    }

    /// <summary>Writes the document header.</summary>
    static void WritePSTitle(BinaryWriter PCLStream, string PSTitle)
    {
        OperatorEncoder.WriteDocumentHeader(PCLStream, PSTitle);
    }

    /// <summary>Writes the document trailer.</summary>
    static void WritePCLTrailer(BinaryWriter PCLStream, bool boolROHybridMarginBoxMode)
    {
        OperatorEncoder.WriteStringTrailer(PCLStream, boolROHybridMarginBoxMode, StringTable.zy(-207280482));
    }

    /// <summary>Writes the grid lines and the fixed text of the template,
    /// either inline or as a stream.</summary>
    /// <param name="PCLStream">The stream the output is to be written
    /// to.</param>
    /// <param name="boolAsStream">Whether the template is written as a
    /// stream.</param>
    /// <param name="usPageHeight">The first page dimension, in 600 dpi
    /// units.</param>
    /// <param name="usTemplateWidth">The second page dimension, in 600 dpi
    /// units.</param>
    /// <param name="ratio">The scale applied to text size and
    /// spacing.</param>
    static void WriteTemplate(BinaryWriter PCLStream, bool boolAsStream,
            ushort usPageHeight, ushort usTemplateWidth, float ratio)
    {
        byte[] fhAux3 = new byte[1024];
        short lengthX, lengthY, countX, countY, delta, pointSize;
        byte penWidth = 1;
        countX = (short)(usPageHeight / 600 - 1);
        countY = (short)(usTemplateWidth / 600 - 1);
        lengthX = (short)(countX * 600);
        lengthY = (short)(countY * 600);
        int irAux = 0;
        if (boolAsStream)
        {
            OperatorEncoder.WriteHeaderBlock(PCLStream, true, StringTable.zy(-207280482));
        }
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetColorSpace);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.NullBrush, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPenSource);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.PenWidth, penWidth);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPenWidth);
        OperatorEncoder.FlushBuffer(PCLStream, boolAsStream, fhAux3, ref irAux);
        short pointX = 600;
        short pointY = 600;
        short endX = lengthX;
        short endY = 0;
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.EndPoint, endX, endY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.PaintPath);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursor);
        pointX = 600;
        pointY = 0;
        endX = 0;
        endY = 120;
        for (int i = 0; i < countX; i++)
        {
            OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.EndPoint, endX, endY);
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.LineRelPath);
            if (i == 0)
            {
                pointY = -120;
            }
        }
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(PCLStream, boolAsStream, fhAux3, ref irAux);
        pointX = 600;
        pointY = 600;
        endX = 0;
        endY = lengthY;
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.EndPoint, endX, endY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.PaintPath);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursor);
        pointX = 0;
        pointY = 600;
        endX = 120;
        endY = 0;
        for (int j = 0; j < countY; j++)
        {
            OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Point, pointX, pointY);
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.EndPoint, endX, endY);
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.LineRelPath);
            if (j == 0)
            {
                pointX = -120;
            }
        }
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(PCLStream, boolAsStream, fhAux3, ref irAux);
        pointSize = (short)(10f * ratio);
        delta = (short)(600f * ratio / 8f);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.NullPen, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPenSource);
        OperatorEncoder.FlushBuffer(PCLStream, boolAsStream, fhAux3, ref irAux);
        OperatorEncoder.WriteFontLine(PCLStream, boolAsStream, pointSize, 629, StringTable.zy(-207296737));
        pointX = 840;
        pointY = 1440;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238607));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207260971));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238617));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238646));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238530));
        pointY = (short)(1440f + 600f * ratio);
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238548));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207238508));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207237831));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207237871));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207240868));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207240890));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207240727));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207237317));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207241165));
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207241113));
        pointY += delta;
        pointY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, boolAsStream, OperatorEncoder.RegularGlyphWidths, pointSize, pointX, pointY, StringTable.zy(-207241070));
        if (boolAsStream)
        {
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.EndStream);
            PCLStream.Write(fhAux3, 0, irAux);
        }
    }

    /// <summary>Writes the page itself: page setup, the grid (inline or by
    /// running the stream), corner marks and the settings text.</summary>
    /// <param name="PCLStream">The stream the output is to be written
    /// to.</param>
    /// <param name="intPageSize">The paper size, as an index into the paper
    /// table.</param>
    /// <param name="intMediaType">The media type, as an index into the kind
    /// table.</param>
    /// <param name="intOrientation">The page orientation.</param>
    /// <param name="PSTitle">The text shown on the page; an empty text
    /// shows a default.</param>
    /// <param name="boolROHybridMarginBoxMode">Whether the grid was written
    /// as a stream.</param>
    /// <param name="usPageHeight">The first page dimension, in 600 dpi
    /// units.</param>
    /// <param name="usTemplateWidth">The second page dimension, in 600 dpi
    /// units.</param>
    /// <param name="ratio">The scale applied to text size and
    /// spacing.</param>
    static void WritePCLHeader(BinaryWriter PCLStream, int intPageSize,
            int intMediaType, int intOrientation, string PSTitle,
            bool boolROHybridMarginBoxMode, ushort usPageHeight,
            ushort usTemplateWidth, float ratio)
    {
        byte[] fhAux3 = new byte[1024];
        short currX, currY, getX, getY;
        int irAux = 0;
        if (intOrientation < FontMetrics.tk())
        {
            OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.Orientation, FontMetrics.bla(intOrientation));
        }
        if (intPageSize < PaperTable.GetCount())
        {
            OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.MediaSize, PaperTable.GetSlot(intPageSize));
        }
        if (intMediaType < KindTable.GetCount() && KindTable.GetKind(intMediaType) != KindTable.EntryKind.Custom)
        {
            OperatorEncoder.AppendStringOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.MediaType, KindTable.GetName(intMediaType));
        }
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.SimplexPageMode, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.BeginPage);
        OperatorEncoder.AppendUShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.PageOrigin, 0, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPageOrigin);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetColorSpace);
        PCLStream.Write(fhAux3, 0, irAux);
        irAux = 0;
        if (boolROHybridMarginBoxMode == true)
        {
            OperatorEncoder.AppendStringOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.StreamName, StringTable.zy(-207280482));
            OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.ExecStream);
            PCLStream.Write(fhAux3, 0, irAux);
            irAux = 0;
        }
        else
        {
            WriteTemplate(PCLStream, false, usPageHeight, usTemplateWidth, ratio);
        }
        currX = (short)(usPageHeight - 600);
        currY = (short)(usTemplateWidth - 600);
        getX = 0;
        getY = 0;
        WriteCornerMarks(PCLStream, getX, getY);
        getX = currX;
        getY = 0;
        WriteCornerMarks(PCLStream, getX, getY);
        getX = 0;
        getY = currY;
        WriteCornerMarks(PCLStream, getX, getY);
        getX = currX;
        getY = currY;
        WriteCornerMarks(PCLStream, getX, getY);
        int numLoops;
        short delta;
        short pointSize = (short)(10f * ratio);
        delta = (short)(600f * ratio / 8f);
        OperatorEncoder.AppendByteOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetBrushSource);
        PCLStream.Write(fhAux3, 0, irAux);
        irAux = 0;
        OperatorEncoder.WriteFontLine(PCLStream, false, pointSize, 629, StringTable.zy(-207316628));
        getX = (short)(840f + 600f * ratio);
        getY = 1440;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, PaperTable.GetCode(intPageSize));
        getY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, FontMetrics.tl(intOrientation));
        getY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, (usPageHeight * 0.042333333333333334).ToString(StringTable.zy(-207238271)) + StringTable.zy(-207237561) + (usPageHeight * 0.0016666666666666668).ToString(StringTable.zy(-207297030)) + StringTable.zy(-207237453));
        getY += delta;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, (usTemplateWidth * 0.042333333333333334).ToString(StringTable.zy(-207238271)) + StringTable.zy(-207237561) + (usTemplateWidth * 0.0016666666666666668).ToString(StringTable.zy(-207297030)) + StringTable.zy(-207237453));
        getY += delta;
        if (PSTitle == string.Empty)
        {
            OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, StringTable.zy(-207238398));
        }
        else
        {
            OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, getX, getY, PSTitle);
        }
        pointSize = 12;
        OperatorEncoder.WriteFontLine(PCLStream, false, pointSize, 629, StringTable.zy(-207316718));
        getY = 840;
        numLoops = usPageHeight * 10 / 600;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, getY, StringTable.zy(-207237475).Substring(0, numLoops));
        getY += 120;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, getY, StringTable.zy(-207240934).Substring(0, numLoops));
        OperatorEncoder.AppendShortPairOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.PageOrigin, (short)usPageHeight, (short)usTemplateWidth);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPageOrigin);
        OperatorEncoder.AppendShortOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.PageAngle, 180);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.SetPageRotation);
        PCLStream.Write(fhAux3, 0, irAux);
        irAux = 0;
        getY = (short)(usTemplateWidth - 840 - 300d);
        numLoops = usPageHeight * 10 / 600;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, getY, StringTable.zy(-207237475).Substring(0, numLoops));
        getY += 120;
        OperatorEncoder.WriteGlyphRun(PCLStream, false, OperatorEncoder.MonospaceGlyphWidths, pointSize, 0, getY, StringTable.zy(-207240934).Substring(0, numLoops));
        getX = currX;
        getY = (short)((usTemplateWidth - 600) / 2);
        WriteCornerMarks(PCLStream, getX, getY);
        OperatorEncoder.AppendUShortOperand(ref fhAux3, ref irAux, FontEncoder.OperandCode.PageCopies, 1);
        OperatorEncoder.AppendCommand(ref fhAux3, ref irAux, Command.CommandChar.EndPage);
        PCLStream.Write(fhAux3, 0, irAux);
    }

    /// <summary>Writes a corner mark: a black square with a white inner
    /// square and two white bars, at the given position.</summary>
    /// <param name="PCLStream">The stream the output is to be written
    /// to.</param>
    /// <param name="nuX">The x position of the mark.</param>
    /// <param name="nuY">The y position of the mark.</param>
    static void WriteCornerMarks(BinaryWriter PCLStream, short nuX, short nuY)
    {
        byte[] fhAux1 = new byte[128];
        int irAux = 0;
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.PushGS);
        short currX = nuX;
        short currY = nuY;
        OperatorEncoder.AppendByteOperand(ref fhAux1, ref irAux, FontEncoder.OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref fhAux1, ref irAux, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 600), (ushort)(currY + 600));
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.Rectangle);
        currX += 200;
        currY += 200;
        OperatorEncoder.AppendByteOperand(ref fhAux1, ref irAux, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref fhAux1, ref irAux, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 200), (ushort)(currY + 200));
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.Rectangle);
        currX = (short)(nuX + 280);
        currY = nuY;
        OperatorEncoder.AppendByteOperand(ref fhAux1, ref irAux, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref fhAux1, ref irAux, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 40), (ushort)(currY + 200));
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.Rectangle);
        currX = nuX;
        currY = (short)(nuY + 280);
        OperatorEncoder.AppendByteOperand(ref fhAux1, ref irAux, FontEncoder.OperandCode.GrayLevel, 255);
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.SetBrushSource);
        OperatorEncoder.AppendFourUShortOperands(ref fhAux1, ref irAux, FontEncoder.OperandCode.BoundingBox, (ushort)currX, (ushort)currY, (ushort)(currX + 200), (ushort)(currY + 40));
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.Rectangle);
        OperatorEncoder.AppendCommand(ref fhAux1, ref irAux, Command.CommandChar.PopGS);
        PCLStream.Write(fhAux1, 0, irAux);
    }
}
