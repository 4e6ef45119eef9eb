/*
 * Writes a run of formatted pages to a BinaryWriter through BinaryFormat: a start block, one page
 * per selected entry, and an end block, always in the order WriteTable calls them. When use_macro
 * is true, the shared frame from WriteFrame is written once as macro 1 at the start, and each page
 * replays it with a call. Otherwise every page draws the frame inline. Each page then writes its
 * own values at fixed coordinates beside the frame's text, and WriteEntries numbers the pages as
 * ordinal and total.
 */
using System;
using System.IO;

// Class to write a table of selected entries to a binary stream.
internal static class BinaryTableWriter
  {
#region Methods_(Public)

public static void WriteTable(BinaryWriter bin_w,
                         Int32 count,
                         Int32 paper,
                         Int32 paperType,
                         Int32 orientation,
                         Boolean use_macro,
                         Boolean[] selected)
  {
   // The frame definition written by WriteStart must come before the macro calls that WriteEntries
   // emits, and WriteEnd closes the job with the same use_macro setting.
   WriteStart(bin_w, paper, paperType, orientation, use_macro);
   WriteEntries(bin_w, count, paper, paperType, orientation, use_macro, selected);
   WriteEnd(bin_w, use_macro);

   return;
  }
#endregion Methods_(Public)

#region Methods_(Non_Public)

static void WriteStart(BinaryWriter bin_w, Int32 paper, Int32 paperType, Int32 orientation, Boolean use_macro)
  {
   ///////////////////////////
   //   Write out to file.  //
   ///////////////////////////

   // Header start...
   BinaryFormat.WriteJobHeader(bin_w, String.Empty);
   // The frame is defined here only in macro mode; without the macro, WriteEntry draws it again on
   // every page.
   if (use_macro)
     {
      WriteFrame(bin_w, true);
     }
   BinaryFormat.WritePageHeader(bin_w, paper, paperType, orientation, 0);

   return;
  }
static void WriteEnd(BinaryWriter bin_w, Boolean use_macro)
  {
   BinaryFormat.WriteJobTrailer(bin_w, use_macro, 1);

   return;
  }
/// <summary>
/// When use_macro is true, the drawing is wrapped in start and stop definition controls for macro
/// id 1, the id WriteEntry calls. When it is false, the frame goes straight into the current page.
/// </summary>
static void WriteFrame(BinaryWriter bin_w, Boolean use_macro)
  {
   if (use_macro)
     {
      BinaryFormat.WriteMacroControl(bin_w, 1, BinaryFormat.DrawMode.StartDefinition);
     }

   // Construct header block 1.
   Int16 pos_x = 758;
   Int16 pos_y = 600;
   BinaryFormat.WriteFont(bin_w, true, StringTable.GetString(-207281007), StringTable.GetString(-207281009));
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207257059));

   // Construct header block 2.
   pos_y = 1350;
   BinaryFormat.WriteFont(bin_w, true, String.Empty, StringTable.GetString(-207256968));

   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207256969));
   // Each later line sits 600 units lower, so block 2 places six lines at y 1350, 1950, 2550,
   // 3150, 3750 and 4350. The first five share their y values with the rows WriteEntry fills at x
   // 2258.
   pos_y += 600;

   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207256998));
   pos_y += 600;
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207257016));

   pos_y += 600;
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207260971));

   pos_y += 600;
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207256898));
   pos_y += 600;
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207256926));

   // Construct header block 3.
   pos_x = 2458;
   pos_y = 4550;
   BinaryFormat.WriteFont(bin_w, true, StringTable.GetString(-207281007), StringTable.GetString(-207256938));
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207256840));

   // Construct header block 4.
   pos_x = 2200;
   // 4550 - 400 puts the rectangle at y 4150.
   pos_y -= 400;
   BinaryFormat.WriteRectangle(bin_w, pos_x, pos_y, 300, 2000, 3);

   if (use_macro)
     {
      BinaryFormat.WriteMacroControl(bin_w, 1, BinaryFormat.DrawMode.StopDefinition);
     }

   return;
  }
static void WriteEntry(BinaryWriter bin_w,
                         Int32 tray,
                         Int32 ordinal,
                         Int32 total,
                         Int32 paper,
                         Int32 paperType,
                         Int32 orientation,
                         Boolean use_macro)
  {// Procedure to write the information for one entry.

   // In macro mode the frame comes from calling macro 1, defined in WriteStart.
   if (use_macro)
     {
      BinaryFormat.WriteMacroControl(bin_w, 1, BinaryFormat.DrawMode.Call);
     }
   else
     {
      WriteFrame(bin_w, false);
     }
   Int16 pos_x = 2258;
   Int16 pos_y = 1350;

   BinaryFormat.WriteFont(bin_w, true, StringTable.GetString(-207281007), StringTable.GetString(-207256881));
   // The first row joins ordinal, a separator string and total, for example 2 and 3 for the second
   // of three pages.
   BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, ordinal.ToString() + StringTable.GetString(-207236649) + total.ToString());
   // Int16 plus an int gives an int, so the sum is cast back to Int16.
   pos_y = (Int16)(pos_y + 600);

   // An index at or past the table's count prints a fallback string instead of a value; the kind
   // and orientation rows use the same check.
   if (paper >= PaperTable.GetCount())
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207276368));
     }
   else
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, PaperTable.GetCode(paper));
     }
   pos_y = (Int16)(pos_y + 600);

   if (paperType >= KindTable.GetCount())
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207276368));
     }
   else if (KindTable.GetKind(paperType) == KindTable.EntryKind.NotSet)
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207317899));
     }
   else
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, KindTable.GetName(paperType));
     }
   pos_y = (Int16)(pos_y + 600);

   if (orientation >= FontMetrics.GetCount())
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207276368));
     }
   else
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, FontMetrics.GetName(orientation));
     }
   pos_y = (Int16)(pos_y + 600);

   if (tray == TrayTable.GetNoTrayId())
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, StringTable.GetString(-207317899));
     }
   else
     {
      BinaryFormat.WriteText(bin_w, pos_x, pos_y, 0, tray.ToString());
     }

   BinaryFormat.WriteFormFeed(bin_w);

   return;
  }
static void WriteEntries(BinaryWriter bin_w,
                        Int32 count,
                        Int32 paper,
                        Int32 paperType,
                        Int32 orientation,
                        Boolean use_macro,
                        Boolean[] selected)
  {
   Int32 ordinal = 0;

   // With no entries, one page is still written, numbered 1 of 1, with tray -1 and no paper source
   // written before it.
   if (count == 0)
     {
      WriteEntry(bin_w, -1, 1, 1, paper, paperType, orientation, use_macro);
      return;
     }
   else
     {
      int max_tray = TrayTable.GetMaxId();

      // Tray ids run from 0 to the maximum inclusive, so selected needs at least max_tray + 1
      // elements. ordinal counts only selected trays, while count is printed as given. With
      // selected[1] and selected[4] true and count 2, the pages read 1 of 2 and 2 of 2.
      for (Int16 i = 0; i <= max_tray; i++)
        {
         if (selected[i])
           {
            ordinal++;

            BinaryFormat.WritePaperSource(bin_w, i);

            WriteEntry(bin_w, i, ordinal, count, paper, paperType, orientation, use_macro);
           }
        }
     }

   return;
  }
#endregion Methods_(Non_Public)
 }
