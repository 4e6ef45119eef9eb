/*
 * Writes a one-page alignment label as a binary print job. The page holds ruled grid lines with
 * tick marks, fixed text, square markers at the corners and on the right edge, the paper code,
 * orientation name, page dimensions, a caption, and character rows near the top and bottom.
 * WriteLabel derives sizes from PaperTable and FontMetrics, then writes the job start, the page
 * body and the job end in that order. With useMacro, the grid and fixed text are defined once as
 * macro 1 during the job start and called from the page; otherwise the page draws them inline.
 */
using System.IO;

internal static class LabelPrinter
{
    public static void WriteLabel(BinaryWriter writer, int paperIndex, 
                   int paperType, int orientation, string caption, bool useMacro)
    {
        FontMetrics.MeasureUnit unit = FontMetrics.GetOrientation(orientation);

        ushort width = PaperTable.ScaleWidthByMode(paperIndex, 600, unit);

        ushort height = PaperTable.ScaleHeightByMode(paperIndex, 600, unit);

        ushort offset = PaperTable.ScaleYByMode(paperIndex, 600, unit);

        ushort baseWidth = PaperTable.ScaleWidthByMode(paperIndex, 600,
            FontMetrics.MeasureUnit.Portrait);
        // The scale is the portrait width relative to 7014: a width of 7014 gives 1.0 and 3507
        // gives 0.5. It sizes the fonts and line spacing of both the template and the page text.
        float scale = baseWidth / 7014.0f;

        WriteJobStart(writer, paperIndex, paperType, orientation, caption, useMacro, height, width, offset, scale);
        DrawPage(writer, paperIndex, paperType, orientation, caption, useMacro, height, width, offset, scale);
        WriteJobEnd(writer, useMacro);
    }

    private static void WriteJobStart(BinaryWriter writer, int paperIndex, int paperType, int orientation,
        string caption, bool useMacro, ushort sizeX,
        ushort sizeY, ushort offset, float scale)
    { 
        BinaryFormat.WriteJobHeader(writer, caption);

        // The macro is defined before the page header so that DrawPage can emit a macro call
        // instead of drawing the grid again.
        if (useMacro)
        {
            DrawTemplate(writer, true, sizeX, sizeY, offset, scale);
        }

        BinaryFormat.WritePageHeader(writer, paperIndex, paperType, orientation, 0);
    }

    private static void WriteJobEnd(BinaryWriter writer, bool useMacro)
    {
        BinaryFormat.WriteJobTrailer(writer, useMacro, 1);
    }

    private static void DrawTemplate(BinaryWriter writer,
        bool asMacro, ushort sizeX, ushort sizeY,
        ushort offset, float scale)
    {
        short lengthX, lengthY, countX, countY, posX, posY, lineStep, fontSize;
        short thickness = 1;

        // This gives one fewer grid step than whole 600-unit steps fit. For sizeX 4800, countX is
        // 7 and lengthX is 4200; for 5000, integer division gives 8, so countX is still 7.
        countX = (short)(sizeX / 600 - 1);
        countY = (short)(sizeY / 600 - 1);

        lengthX = (short)(countX * 600);
        lengthY = (short)(countY * 600);

        if (asMacro)
        {
            BinaryFormat.WriteMacroControl(writer, 1, BinaryFormat.DrawMode.StartDefinition);
        }

        posX = (short)(600 - offset);
        posY = 600;

        // The top rule starts at 600 minus the offset. It is followed by countX ticks of length
        // 120, one every 600 units along it; the left rule below mirrors this going down.
        BinaryFormat.WriteHorizontalRule(writer, posX, posY, lengthX, thickness);
        posX += 600;

        for (int i = 0; i < countX; i++)
        {
            BinaryFormat.WriteVerticalRule(writer, posX, posY, 120, thickness);
            posX += 600;
        }

        posX = (short)(600 - offset);
        posY = 600;

        BinaryFormat.WriteVerticalRule(writer, posX, posY, lengthY, thickness);
        posY += 600;

        for (int j = 0; j < countY; j++)
        {
            BinaryFormat.WriteHorizontalRule(writer, posX, posY, 120, thickness);
            posY += 600;
        }

        BinaryFormat.WriteVerticalRule(writer, 0, 600, lengthY, thickness);

        // With scale 1.0 the font size is 10 and lineStep is 75. The short casts truncate both
        // values to whole numbers.
        fontSize = (short)(10.0f * scale);
        lineStep = (short)((600.0f * scale) / 8);
        BinaryFormat.WriteFont(writer, true, StringTable.GetString(-207281007),
            StringTable.GetString(-207297173) + fontSize + StringTable.GetString(-207238205));

        posX = (short)(840 - offset);
        posY = 1440;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238607));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207260971));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238617));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238646));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238530));

        // The second text block starts one scaled step below 1440, whatever the height of the
        // first block. Doubled lineStep additions leave blank lines between groups.
        posY = (short)(1440 + (600.0f * scale));
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238548));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238508));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237831));

        posY += lineStep;
        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237871));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237820));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237651));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238127));
        posY += lineStep;
        posY += lineStep;

        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238079));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237906));

        posY += lineStep;
        posY += lineStep;

        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237317));

        posY += lineStep;

        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237268));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237231));

        posY += lineStep;
        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237184));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207237515));

        if (asMacro)
        {
            BinaryFormat.WriteMacroControl(writer, 0, BinaryFormat.DrawMode.StopDefinition);
        }
    }



    private static void DrawPage(BinaryWriter writer,
        int paperIndex, int paperType, int orientation, string caption, bool useMacro,
        ushort sizeX, ushort sizeY, ushort offset, float scale)
    {
        // With useMacro, WriteJobStart has already defined the template, so only a call is written
        // here. Otherwise the template is drawn inline without any macro framing.
        if (useMacro)
        {
            BinaryFormat.WriteMacroControl(writer, 1, BinaryFormat.DrawMode.Call);
        }
        else
        {
            DrawTemplate(writer, false, sizeX, sizeY, offset, scale);
        }

        // Places the corner markers so that each 600-unit marker ends at the right or bottom
        // extent. For example, sizeX 4800 with offset 0 gives boxX 4200.
        short boxX = (short)((sizeX - 600) - offset);
        short boxY  = (short)(sizeY - 600);
        short posX = 0;
        short posY = 0;

        DrawMarker(writer, posX, posY);

        posX = boxX;
        posY = 0;
        
        DrawMarker(writer, posX, posY);

        posX = 0;
        posY = boxY;
        
        DrawMarker(writer, posX, posY);

        posX = boxX;
        posY = boxY;
        
        DrawMarker(writer, posX, posY);

        short lineStep;
        short size = (short)(10.0f * scale);
        lineStep = (short)((600.0f * scale) / 8);

        // The font text uses the integer division 120 / size, so size 10 gives 12. size must be
        // nonzero, which needs a scale of at least 0.1.
        BinaryFormat.WriteFont(writer, true, StringTable.GetString(-207281007),
           StringTable.GetString(-207297183) + (120 / size) + StringTable.GetString(-207237546));

        posX = (short)(840.0f + (600.0f * scale) - offset);
        posY = 1440;
        BinaryFormat.WriteText(writer, posX, posY, 0, PaperTable.GetCode(paperIndex));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0, FontMetrics.GetName(orientation));

        posY += lineStep;
        // Each dimension appears as two numbers derived from the same size. For 4800 the products
        // are 203.2 and 8.0, each formatted with a StringTable pattern.
        BinaryFormat.WriteText(writer, posX, posY, 0, 
            ((sizeX * 0.042333333333333334).ToString(StringTable.GetString(-207238271)) + StringTable.GetString(-207237561) +
            (sizeX * 0.0016666666666666668).ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207237453)));

        posY += lineStep;
        BinaryFormat.WriteText(writer, posX, posY, 0,
            ((sizeY * 0.042333333333333334).ToString(StringTable.GetString(-207238271)) + StringTable.GetString(-207237561) +
            (sizeY * 0.0016666666666666668).ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207237453)));

        posY += lineStep;

        // Only an exactly empty caption is replaced by the default StringTable text.
        if (caption == string.Empty)
        {
            BinaryFormat.WriteText(writer, posX, posY, 0, StringTable.GetString(-207238398));
        }
        else
        {
            BinaryFormat.WriteText(writer, posX, posY, 0, caption);
        }

        BinaryFormat.WriteFont(writer, true, StringTable.GetString(-207281007), StringTable.GetString(-207237461));

        posY = 840;
        // Prints ten characters per 600 units of sizeX, for example 80 for 4800. Substring
        // requires both StringTable texts to be at least that long.
        size = (short)((sizeX * 10) / 600);

        BinaryFormat.WriteText(writer, 0, posY, 0, StringTable.GetString(-207237475).Substring(0, size));

        posY += 120;
        BinaryFormat.WriteText(writer, 0, posY, 0, StringTable.GetString(-207240934).Substring(0, size));
        // The 180 direction is emitted after the two top rows, so the two bottom rows are written
        // after it.
        BinaryFormat.WritePrintDirection(writer, 180);

        posY = (short)((sizeY - 840) - 600);
        size = (short)((sizeX * 10) / 600);

        BinaryFormat.WriteText(writer, 0, posY, 0, StringTable.GetString(-207237475).Substring(0, size));

        posY += 120;
        BinaryFormat.WriteText(writer, 0, posY, 0, StringTable.GetString(-207240934).Substring(0, size));

        posX = boxX;
        // Puts a marker on the right at about half height. For sizeY 6600 its y is (6000 / 2) -
        // 300 = 2700.
        posY = (short)(((sizeY - 600) / 2) - 300);

        DrawMarker(writer, posX, posY);
        BinaryFormat.WriteFormFeed(writer);
    }

    /// <summary>
    /// Draws an unfilled 600 by 600 outline at (x, y) with three filled pieces: a 200 by 200 square
    /// at its centre, a 200 by 40 bar on the top edge starting 280 in, and a 40 by 200 bar on the
    /// left edge starting 280 down.
    /// </summary>
    private static void DrawMarker(BinaryWriter writer,
                    short x, short y)
    {
        short posX = x;
        short posY = y;

        BinaryFormat.WriteRectangle(writer, posX, posY, 600, 600, false);

        posX += 200;
        posY += 200;

        BinaryFormat.WriteRectangle(writer, posX, posY, 200, 200, true);

        posX = (short)(x + 280);
        posY = y;

        BinaryFormat.WriteRectangle(writer, posX, posY, 200, 40, true);

        posX = x;
        posY = (short)(y + 280);

        BinaryFormat.WriteRectangle(writer, posX, posY, 40, 200, true);
    }
}
