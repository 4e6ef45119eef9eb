using System;
using System.IO;

// Class to write a table of selected entries to a binary stream.
internal static class BinaryTableWriter
  {
#region Methods_(Public)

public static void WriteTable(BinaryWriter bin_w,
                         Int32 count,
                         Int32 paper,
                         Int32 kind,
                         Int32 metric,
                         Boolean use_macro,
                         Boolean[] selected)
  {
   WriteStart(bin_w, paper, kind, metric, use_macro);
   WriteEntries(bin_w, count, paper, kind, metric, use_macro, selected);
   WriteEnd(bin_w, use_macro);

   return;
  }
#endregion Methods_(Public)

#region Methods_(Non_Public)

static void WriteStart(BinaryWriter bin_w, Int32 paper, Int32 kind, Int32 metric, Boolean use_macro)
  {
   ///////////////////////////
   //   Write out to file.  //
   ///////////////////////////

   // Header start...
   BinaryFormat.vf(bin_w, String.Empty);
   if (use_macro)
     {
      WriteFrame(bin_w, true);
     }
   BinaryFormat.ve(bin_w, paper, kind, metric, 0);

   return;
  }
static void WriteEnd(BinaryWriter bin_w, Boolean use_macro)
  {
   BinaryFormat.ve(bin_w, use_macro, (Int16)1);

   return;
  }
static void WriteFrame(BinaryWriter bin_w, Boolean use_macro)
  {
   if (use_macro)
     {
      BinaryFormat.ve(bin_w, (Int16)1, BinaryFormat.DrawMode.Begin);
     }

   // Construct header block 1.
   Int16 b_h_d1 = 758;
   Int16 b_v_d1 = 600;
   BinaryFormat.ve(bin_w, true, StringTable.zy(-207281007), StringTable.zy(-207281009));
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207257059));

   // Construct header block 2.
   b_v_d1 = 1350;
   BinaryFormat.ve(bin_w, true, String.Empty, StringTable.zy(-207256968));

   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207256969));
   b_v_d1 += 600;

   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207256998));
   b_v_d1 += 600;
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207257016));

   b_v_d1 += 600;
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207260971));

   b_v_d1 += 600;
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207256898));
   b_v_d1 += 600;
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207256926));

   // Construct header block 3.
   b_h_d1 = 2458;
   b_v_d1 = 4550;
   BinaryFormat.ve(bin_w, true, StringTable.zy(-207281007), StringTable.zy(-207256938));
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)0, StringTable.zy(-207256840));

   // Construct header block 4.
   b_h_d1 = 2200;
   b_v_d1 -= 400;
   BinaryFormat.ve(bin_w, b_h_d1, b_v_d1, (Int16)300, (Int16)2000, (Int16)3);

   if (use_macro)
     {
      BinaryFormat.ve(bin_w, (Int16)1, BinaryFormat.DrawMode.End);
     }

   return;
  }
static void WriteEntry(BinaryWriter bin_w,
                         Int32 index,
                         Int32 ordinal,
                         Int32 total,
                         Int32 paper,
                         Int32 kind,
                         Int32 metric,
                         Boolean use_macro)
  {// Procedure to write the information for one entry.

   if (use_macro)
     {
      BinaryFormat.ve(bin_w, (Int16)1, BinaryFormat.DrawMode.Call);
     }
   else
     {
      WriteFrame(bin_w, false);
     }
   Int16 b_h = 2258;
   Int16 b_v = 1350;

   BinaryFormat.ve(bin_w, true, StringTable.zy(-207281007), StringTable.zy(-207256881));
   BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, ordinal.ToString() + StringTable.zy(-207236649) + total.ToString());
   b_v = (Int16)(b_v + 600);

   if (paper >= PaperTable.GetCount())
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, StringTable.zy(-207276368));
     }
   else
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, PaperTable.GetCode(paper));
     }
   b_v = (Int16)(b_v + 600);

   if (kind >= KindTable.GetCount())
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, StringTable.zy(-207276368));
     }
   else if (KindTable.GetKind(kind) == KindTable.EntryKind.Custom)
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, StringTable.zy(-207317899));
     }
   else
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, KindTable.GetName(kind));
     }
   b_v = (Int16)(b_v + 600);

   if (metric >= FontMetrics.tk())
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, StringTable.zy(-207276368));
     }
   else
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, FontMetrics.tl(metric));
     }
   b_v = (Int16)(b_v + 600);

   if (index == bb.ug())
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, StringTable.zy(-207317899));
     }
   else
     {
      BinaryFormat.ve(bin_w, b_h, b_v, (Int16)0, index.ToString());
     }

   BinaryFormat.ve(bin_w);

   return;
  }
static void WriteEntries(BinaryWriter bin_w,
                        Int32 count,
                        Int32 paper,
                        Int32 kind,
                        Int32 metric,
                        Boolean use_macro,
                        Boolean[] selected)
  {
   Int32 ordinal = 0;

   if (count == 0)
     {
      WriteEntry(bin_w, -1, 1, 1, paper, kind, metric, use_macro);
      return;
     }
   else
     {
      int max_c_p = (int)bb.ue();

      for (Int16 i = 0; i <= max_c_p; i++)
        {
         if (selected[i])
           {
            ordinal++;

            BinaryFormat.ve(bin_w, i);

            WriteEntry(bin_w, i, ordinal, count, paper, kind, metric, use_macro);
           }
        }
     }

   return;
  }
#endregion Methods_(Non_Public)
 }
