/*
 * Builds one test-page job as a binary operator stream: a job header, an optional grid form stored
 * once as a named stream, an optional downloaded font, a single page showing a 16 by 16 character
 * grid, and a trailer. WriteSectionWithFlags is the only public method and fixes that order.
 * WriteGridOverlay and WritePage each gather operands and commands in a local 1024-byte buffer
 * through OperatorEncoder and write it out section by section, while OperatorEncoder's font-line
 * and glyph-run calls take the writer directly. The grid is either replayed by name on the page or
 * drawn inline, and two helpers convert symbol set names and ids both ways.
 */
using System;
using System.IO;
using CommandChar = Command.CommandChar;
using OperandCode = FontEncoder.OperandCode;

/// <summary>
/// All members are static and keep no state between calls; each writing method receives the
/// BinaryWriter it appends to.
/// </summary>
static class RecordStreamWriter {
    /// <summary>
    /// Packs a name of 2 to 5 characters, a decimal number 0 to 2047 followed by a capital letter A
    /// to W, as number*32 + (letter - 64). For "8U" that is 8*32 + (85 - 64) = 277. Any other input
    /// yields 65535, which SymbolSetIdToName turns into an empty string because it exceeds 65530.
    /// </summary>
    internal static ushort SymbolSetNameToId(string name) {
        // convert symbol set name (number + letter) to its numeric identifier
        bool valid = true;
        ushort number = 0;
        ushort letter = 0;
        int len = name.Length;
        // The length check keeps Substring's length (len - 1) at least 1 and limits the numeric
        // part to at most four digits.
        if ((len < 2) || (len > 5)) {
            valid = false;
        }
        if (valid) {
            // NumberStyles.None admits digits only, so a sign, space or separator fails the parse;
            // a failed parse leaves number at 0 and valid false.
            valid = ushort.TryParse(name.Substring(0, len - 1), System.Globalization.NumberStyles.None, null, out number);
            // The upper bound keeps the packed value at most 2047*32 + 23 = 65527, inside ushort
            // and below the 65530 limit used by SymbolSetIdToName.
            if ((number < 0) || (number > 2047)) {
                valid = false;
            }
        }
        if (valid) {
            char lastChar = name[len - 1];
            // Only capitals A to W are accepted, which map to 1 to 23 in the low five bits;
            // lowercase and X to Z are rejected.
            if ((lastChar >= 'A') && (lastChar <= 'W')) {
                letter = lastChar;
            } else {
                valid = false;
            }
        }
        if (valid) {
            return (ushort)((number * 32) + (letter - 64));
        }
        // 65535 is the invalid-name result; callers pass it on as a symbol set id unchanged.
        return 65535;
    }

    /// <summary>
    /// Emits a whole job in fixed order: header, the grid defined as a stream when formAsStream,
    /// the font file's data when downloadFont, the page, then the trailer. The stream has to be
    /// defined before WritePage executes it by name, and the font data is written before the page's
    /// sample text selects fontName.
    /// </summary>
    public static void WriteSectionWithFlags(BinaryWriter writer, int indxPaperSize, int indxPaperType, int indxOrientation, bool formAsStream, bool showControlRows, string fontTitle, string fontDesc, ushort symSetId, string fontName, string symSetName, int charOffset, double pointSize, bool downloadFont, bool removeFont, string fontFilename) {
        WriteJobHeader(writer);
        if (formAsStream) {
            // Drawn here once with asStream true so the page can replay it instead of carrying its
            // own copy.
            WriteGridOverlay(writer, true);
        }
        if (downloadFont) {
            FontFileReader.ExportFontData(writer, fontFilename);
        }
        WritePage(writer, indxPaperSize, indxPaperType, indxOrientation, formAsStream, showControlRows, fontTitle, fontDesc, symSetId, fontName, symSetName, charOffset, pointSize, downloadFont, fontFilename);
        // The trailer gets the same flags so it can match what the header side emitted.
        WriteJobTrailer(writer, formAsStream, downloadFont, removeFont, fontName);
    }

    private static void WriteJobHeader(BinaryWriter writer) {
        OperatorEncoder.WriteDocumentHeader(writer, string.Empty);
    }

    /// <summary>
    /// WriteTextCommand with fontName is reached only when the font was downloaded and removeFont
    /// is also set.
    /// </summary>
    private static void WriteJobTrailer(BinaryWriter writer, bool formAsStream, bool downloadFont, bool removeFont, string fontName) {
        if (downloadFont) {
            if (removeFont) {
                OperatorEncoder.WriteTextCommand(writer, false, fontName);
            }
        }
        // This StringTable entry is the same one used as the grid stream's name in
        // WriteGridOverlay and WritePage, so the three places stay in step.
        OperatorEncoder.WriteStringTrailer(writer, formAsStream, StringTable.GetString(-207280482));
    }

    /// <summary>
    /// Draws the page form: two nested boxes, two filled corner pieces, a 16 by 16 grid, two shaded
    /// row bands, headings and captions. With asStream true the drawing sits between a header block
    /// and an EndStream command; otherwise it goes straight into the current page. Each section
    /// starts appending after a FlushBuffer call, and the font and glyph-run calls write to the
    /// writer themselves rather than through buf.
    /// </summary>
    private static void WriteGridOverlay(BinaryWriter writer, bool asStream) {
        byte[] buf = new byte[1024];
        int bufLen = 0;
        if (asStream) {
            // The stream name comes from the same StringTable entry that WritePage executes, so
            // renaming one requires renaming the other.
            OperatorEncoder.WriteHeaderBlock(writer, true, StringTable.GetString(-207280482));  // begin stream
        }
        // Initial drawing state: color space 1, no brush, pen gray level 0 and pen width 8 for the
        // heavy box outlines.
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetColorSpace);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.NullBrush, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPenSource);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.PenWidth, 8);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPenWidth);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // outer box
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        // The outer box starts at 700,1050, moves down 250 to 700,1300 and traces 3600 by 4000,
        // covering x 700..4300 and y 1300..5300, which holds 16 rows of 250.
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 700, 1050);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 0, 250);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursorRel);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 3600, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, 4000);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, -3600, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, -4000);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // inner box
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        // The inner box starts 200 right at 900,1050 and traces 3200 by 4500, covering x 900..4100
        // and y 1050..5550, which holds 16 columns of 200.
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 700, 1050);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursor);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 200, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursorRel);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 3200, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, 4500);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, -3200, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, -4500);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // top left corner
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.GrayLevel, 224);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        OperatorEncoder.AppendFourShortOperands(ref buf, ref bufLen, OperandCode.BoundingBox, 700, 1050, 1100, 1550);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.StartPoint, 900, 1050);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 700, 1300);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ArcDirection, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.ArcPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 200, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, -250);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // bottom right corner
        short posX = 3900;
        short posY = 5050;
        short deltaX;
        short deltaY;
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        OperatorEncoder.AppendFourShortOperands(ref buf, ref bufLen, OperandCode.BoundingBox, posX, posY, (short)(posX + 400), (short)(posY + 500));
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.StartPoint, (short)(posX + 200), (short)(posY + 500));
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, (short)(posX + 400), (short)(posY + 250));
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ArcDirection, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.ArcPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, -200, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, 0, 250);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // horizontal grid lines
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.NullBrush, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.PenWidth, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPenWidth);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 700, 1050);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursor);
        // The first move goes 0,500 from 700,1050 to 700,1550; each 3600 line ends at the right
        // edge, so later moves of -3600,250 return to x 700 one row lower. The 15 lines fall at y
        // 1550, 1800, ... 5050, splitting 1300..5300 into 16 rows.
        posX = 0;
        posY = 500;
        deltaX = 3600;
        deltaY = 0;
        int line;
        for (line = 1; line < 16; line++) {
            OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, posX, posY);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, deltaX, deltaY);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
            if (line == 1) {
                posX = -3600;
                posY = 250;
            }
        }
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // vertical grid lines
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.NewPath);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, 700, 1050);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursor);
        // The first move 400,0 reaches x 1100; later moves of 200,-4500 cancel the previous 4500
        // line and step one column right, giving 15 lines at x 1100, 1300, ... 3900 that split
        // 900..4100 into 16 columns.
        posX = 400;
        posY = 0;
        deltaX = 0;
        deltaY = 4500;
        for (line = 1; line < 16; line++) {
            OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, posX, posY);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursorRel);
            OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.EndPoint, deltaX, deltaY);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.LineRelPath);
            if (line == 1) {
                posX = 200;
                posY = -4500;
            }
        }
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.PaintPath);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // shading pattern for the highlighted rows
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ColorSpace, 1);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.PaletteDepth, 2);
        OperatorEncoder.AppendByteArrayOperand(ref buf, ref bufLen, OperandCode.PaletteData, 2, OperatorEncoder.FillMarker);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetColorSpace);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.NullPen, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPenSource);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.TxMode, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPatternTxMode);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ColorMapping, 1);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.ColorDepth, 0);
        OperatorEncoder.AppendUShortOperand(ref buf, ref bufLen, OperandCode.SourceWidth, 24);
        OperatorEncoder.AppendUShortOperand(ref buf, ref bufLen, OperandCode.SourceHeight, 24);
        OperatorEncoder.AppendUShortPairOperand(ref buf, ref bufLen, OperandCode.DestinationSize, 24, 24);
        OperatorEncoder.AppendShortOperand(ref buf, ref bufLen, OperandCode.PatternDefineID, 1);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.PatternPersistence, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.BeginRastPattern);
        OperatorEncoder.AppendUShortOperand(ref buf, ref bufLen, OperandCode.StartLine, 0);
        OperatorEncoder.AppendUShortOperand(ref buf, ref bufLen, OperandCode.BlockHeight, 24);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.CompressMode, 0);
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.PadBytesMultiple, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.ReadRastPattern);
        // The data length 72 must equal the bytes placed in buf below: 6 rows of 3 pattern bytes
        // plus 9 zero pad bytes, 6 × 12 = 72. These bytes go into buf directly, so they need room
        // in it.
        OperatorEncoder.AppendIntOperand(ref buf, ref bufLen, 72);
        byte[] patternRows = { 0, 12, 0, 0, 192, 192, 12, 0, 12, 192, 0, 0, 12, 0, 12, 0, 192, 192 };
        int row;
        int pad;
        for (row = 0; row < 6; row++) {
            // Each row takes the next three entries of patternRows, at indexes row*3 to row*3 + 2.
            buf[bufLen++] = patternRows[row * 3];
            buf[bufLen++] = patternRows[row * 3 + 1];
            buf[bufLen++] = patternRows[row * 3 + 2];
            for (pad = 0; pad < 9; pad++) {
                buf[bufLen++] = 0;
            }
        }
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.EndRastPattern);
        OperatorEncoder.AppendShortOperand(ref buf, ref bufLen, OperandCode.PatternSelectID, 1);
        OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.PatternOrigin, 0, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        // deltaX and deltaY hold the rectangle's far corner here, not offsets. The first band
        // shades grid rows 0 and 1 (y 1300..1800); after moving 2000 down the second shades rows 8
        // and 9 (y 3300..3800), both spanning x 900..4100.
        posX = 900;
        posY = 1300;
        deltaX = (short)(posX + 3200);
        deltaY = (short)(posY + 500);
        OperatorEncoder.AppendFourUShortOperands(ref buf, ref bufLen, OperandCode.BoundingBox, (ushort)posX, (ushort)posY, (ushort)deltaX, (ushort)deltaY);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.Rectangle);
        posY += 2000;
        deltaY = (short)(posY + 500);
        OperatorEncoder.AppendFourUShortOperands(ref buf, ref bufLen, OperandCode.BoundingBox, (ushort)posX, (ushort)posY, (ushort)deltaX, (ushort)deltaY);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.Rectangle);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // Gray 128 becomes the brush for the heading and caption text that follows.
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.GrayLevel, 128);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        OperatorEncoder.FlushBuffer(writer, asStream, buf, ref bufLen);

        // row and column headings
        float size = 6;
        // Headings are written with asStream passed through, so they land inside the stream or on
        // the page just like the shapes.
        OperatorEncoder.WriteFontLine(writer, asStream, 6f, 629, StringTable.GetString(-207316628));
        posX = 766;
        posY = 1200;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, StringTable.GetString(-207280936));
        posX = 4140;
        posY = 5450;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, StringTable.GetString(-207280938));
        size = 10;
        OperatorEncoder.WriteFontLine(writer, asStream, size, 629, StringTable.GetString(-207316628));
        posX = 870;
        posY = 1200;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, StringTable.GetString(-207280509));
        posX = 850;
        posY = 5450;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, StringTable.GetString(-207234758));
        // Row labels run down the left at y 1450, 1700, ... 5200, one per row; each is character
        // rowIndex of a StringTable entry plus a suffix entry, so the first entry needs at least
        // 16 characters.
        posX = 750;
        posY = 1450;
        int rowIndex;
        string rowLabel;
        for (rowIndex = 0; rowIndex < 16; rowIndex++) {
            rowLabel = StringTable.GetString(-207280338)[rowIndex].ToString() + StringTable.GetString(-207280330);
            OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, rowLabel);
            posY += 250;
        }
        posX = 4125;
        posY = 1450;
        int rowStart;
        string startText;
        int startLen;
        // Right-hand labels give each row's first code, 0, 16, ... 240. One- and two-digit values
        // get one of two prefixes by length; three-digit values, 112 to 240, are used as they are.
        for (rowStart = 0; rowStart < 16; rowStart++) {
            startText = (rowStart * 16).ToString();
            startLen = startText.Length;
            if (startLen == 2) {
                startText = StringTable.GetString(-207320673) + startText;
            } else if (startLen == 1) {
                startText = StringTable.GetString(-207321916) + startText;
            }
            OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, startText);
            posY += 250;
        }

        // captions
        size = 12;
        OperatorEncoder.WriteFontLine(writer, asStream, size, 629, StringTable.GetString(-207296663));
        posX = 700;
        posY = 450;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207234691));
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207280279));
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207280283));
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207280309));
        posX = 700;
        posY = 5850;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207234718));
        posX += 200;
        posY += 250;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207234751));
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207280283));
        posY += 150;
        // The number 600 is concatenated between two StringTable entries.
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207234634) + 600 + StringTable.GetString(-207234655));
        size = 6;
        OperatorEncoder.WriteFontLine(writer, asStream, size, 629, StringTable.GetString(-207296663));
        posX = 2300;
        posY = 5850;
        OperatorEncoder.WriteGlyphRun(writer, asStream, OperatorEncoder.BoldGlyphWidths, size, posX, posY, StringTable.GetString(-207280252));
        // Nothing was appended to buf since the last flush, so EndStream is its only content and
        // is written directly rather than through FlushBuffer. Inline drawing ends without it.
        if (asStream) {
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.EndStream);
            writer.Write(buf, 0, bufLen);
        }
    }

    /// <summary>
    /// Writes one page: page setup, the grid (replayed or drawn inline), header text, and 16 or 14
    /// rows of 16 sample characters in the requested font and size. Orientation, media size and
    /// media type are each left out when their index is not below the count of its table.
    /// </summary>
    private static void WritePage(BinaryWriter writer, int indxPaperSize, int indxPaperType, int indxOrientation, bool formAsStream, bool showControlRows, string fontTitle, string fontDesc, ushort symSetId, string fontName, string symSetName, int charOffset, double pointSize, bool downloadFont, string fontFilename) {
        byte[] buf = new byte[1024];
        int bufLen = 0;
        short posX;
        short posY;
        float size;
        float scaledSize;
        string scaledText;
        // An invalid id such as 65535 gives an empty symSetText.
        string symSetText = SymbolSetIdToName(symSetId);
        scaledSize = OperatorEncoder.ToDeviceUnits((float)pointSize);
        // The converted size is formatted with a StringTable format string and printed in the
        // bottom block.
        scaledText = scaledSize.ToString(StringTable.GetString(-207297030));
        if (indxOrientation < FontMetrics.GetCount()) {
            OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.Orientation, FontMetrics.GetCode(indxOrientation));
        }
        if (indxPaperSize < PaperTable.GetCount()) {
            OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.MediaSize, PaperTable.GetSlot(indxPaperSize));
        }
        // Media type is sent only for an entry whose kind is not NotSet.
        if ((indxPaperType < KindTable.GetCount()) && (KindTable.GetKind(indxPaperType) != KindTable.EntryKind.NotSet)) {
            OperatorEncoder.AppendStringOperand(ref buf, ref bufLen, OperandCode.MediaType, KindTable.GetName(indxPaperType));
        }
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.SimplexPageMode, 0);
        // Simplex mode 0 is an operand of BeginPage, and the page origin is set to 0,0 right after
        // it.
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.BeginPage);
        OperatorEncoder.AppendUShortPairOperand(ref buf, ref bufLen, OperandCode.PageOrigin, 0, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetPageOrigin);
        if (formAsStream) {
            // run the stored grid
            OperatorEncoder.AppendStringOperand(ref buf, ref bufLen, OperandCode.StreamName, StringTable.GetString(-207280482));
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.ExecStream);
            writer.Write(buf, 0, bufLen);
            bufLen = 0;
        } else {
            // The page setup in buf is written first because WriteGridOverlay writes to the writer
            // itself; without this the setup would follow the grid.
            writer.Write(buf, 0, bufLen);
            bufLen = 0;
            WriteGridOverlay(writer, false);
        }
        size = 12;
        // Gray 0 replaces the gray 128 brush that an inline grid leaves behind, before the header
        // text is drawn.
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        writer.Write(buf, 0, bufLen);
        bufLen = 0;
        OperatorEncoder.WriteFontLine(writer, false, size, 629, StringTable.GetString(-207316628));
        posX = 1400;
        posY = 450;
        // A downloaded font is shown by filename. Names of 51 or more characters keep the first
        // and last 23 around a separator; a 60-character name keeps indexes 0..22 and 37..59.
        if (downloadFont) {
            int nameLen = fontFilename.Length;
            string shownName;
            if (nameLen < 51) {
                shownName = fontFilename;
            } else {
                shownName = fontFilename.Substring(0, 23) + StringTable.GetString(-207280626) + fontFilename.Substring(nameLen - 23, 23);
            }
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, shownName);
        } else {
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, fontTitle);
        }
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, pointSize.ToString() + StringTable.GetString(-207280518));  // point size
        posY += 150;
        // The line shows the derived name, symSetName between two StringTable entries, and, for a
        // nonzero charOffset, the offset formatted with another entry.
        if (charOffset == 0) {
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, symSetText + StringTable.GetString(-207313466) + symSetName + StringTable.GetString(-207337482));
        } else {
            string offsetText = StringTable.GetString(-207280558) + charOffset.ToString(StringTable.GetString(-207337923));
            OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, symSetText + StringTable.GetString(-207313466) + symSetName + StringTable.GetString(-207337482) + offsetText);
        }
        size = 8;
        OperatorEncoder.WriteFontLine(writer, false, size, 629, StringTable.GetString(-207316628));
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, fontDesc);
        size = 12;
        OperatorEncoder.WriteFontLine(writer, false, size, 629, StringTable.GetString(-207316628));
        // Values at x 1900 line up with the captions at 900,6100..6400: font name, numeric symbol
        // set id, then the converted size.
        posX = 1900;
        posY = 6100;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, fontName);
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, symSetId.ToString());
        posY += 150;
        OperatorEncoder.WriteGlyphRun(writer, false, OperatorEncoder.MonospaceGlyphWidths, size, posX, posY, scaledText);

        // sample characters in the requested font
        size = (float)pointSize;
        OperatorEncoder.AppendByteOperand(ref buf, ref bufLen, OperandCode.GrayLevel, 0);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetBrushSource);
        writer.Write(buf, 0, bufLen);
        bufLen = 0;
        OperatorEncoder.WriteFontLine(writer, false, size, symSetId, fontName);
        // Every advance is 200, the grid's column width, so each character steps one cell.
        short[] spacing = new short[16];
        int col;
        for (col = 0; col < 16; col++) {
            spacing[col] = 200;
        }
        // 966 is 66 in from column 0's left edge at 900.
        posX = 966;
        int startRow;
        // With an offset all 16 rows are printed; otherwise rows 0 and 1 are skipped unless
        // showControlRows is set.
        if ((showControlRows) || (charOffset != 0)) {
            startRow = 0;
        } else {
            startRow = 2;  // skip the two control code rows
        }
        // The baseline sits 166 below the top of row startRow's cell: startRow 0 gives 1050 + 250
        // + 166 = 1466 in row 0 (1300..1550); startRow 2 gives 1966 in row 2 (1800..2050).
        posY = (short)(1050 + 250 * (startRow + 1) + 166);
        int row;
        byte[] byteCodes;
        int byteIndex;
        ushort[] wordCodes;
        int wordIndex;
        for (row = startRow; row < 16; row++) {
            OperatorEncoder.AppendShortPairOperand(ref buf, ref bufLen, OperandCode.Point, posX, posY);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.SetCursor);
            // Without an offset the codes are single bytes row*16 + col, 0 to 255. With one they
            // are 16-bit charOffset + row*16 + col; offset 256, row 3, col 5 gives 309.
            if (charOffset == 0) {
                byteCodes = new byte[16];
                for (byteIndex = 0; byteIndex < 16; byteIndex++) {
                    byteCodes[byteIndex] = (byte)((row * 16) + byteIndex);
                }
                OperatorEncoder.AppendByteArrayOperand(ref buf, ref bufLen, OperandCode.TextData, 16, byteCodes);
            } else {
                wordCodes = new ushort[16];
                for (wordIndex = 0; wordIndex < 16; wordIndex++) {
                    wordCodes[wordIndex] = (ushort)(charOffset + (row * 16) + wordIndex);
                }
                OperatorEncoder.AppendUShortArrayOperand(ref buf, ref bufLen, OperandCode.TextData, 16, wordCodes);
            }
            OperatorEncoder.AppendTaggedShortArray(ref buf, ref bufLen, OperandCode.XSpacingData, 16, spacing);
            OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.Text);
            posY += 250;
            // Writing each row out keeps buf to one row's operators at a time.
            writer.Write(buf, 0, bufLen);
            bufLen = 0;
        }
        // One copy is requested, and EndPage closes the BeginPage opened above.
        OperatorEncoder.AppendUShortOperand(ref buf, ref bufLen, OperandCode.PageCopies, 1);
        OperatorEncoder.AppendCommand(ref buf, ref bufLen, CommandChar.EndPage);
        writer.Write(buf, 0, bufLen);
    }

    /// <summary>
    /// Reverses SymbolSetNameToId: number is id / 32 and the letter is the character with code id
    /// mod 32 + 64, so 277 gives 8 and 85, that is "8U". Ids above 65530, including the 65535
    /// invalid-name value, give an empty string.
    /// </summary>
    internal static string SymbolSetIdToName(ushort id) {
        // convert numeric symbol set identifier to its name (number + letter)
        bool valid = true;
        ushort number = 0;
        ushort letter = 0;
        if (id > 65530) {
            valid = false;
        }
        if (valid) {
            number = (ushort)(id / 32);
            // id - number*32 is the remainder of id / 32, 0 to 31, shifted by 64 into a character
            // code.
            letter = (ushort)(id - (number * 32) + 64);
        }
        if (valid) {
            return number.ToString() + Convert.ToChar(letter);
        }
        return string.Empty;
    }
}
