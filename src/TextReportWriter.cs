/*
 * Builds a plain-text report of a font's settings and its code-point to glyph index table, saved
 * to a file the user picks in a save dialog. Export appends a suffix to the given path and then
 * runs OpenFile, WriteHeader, WriteTable and CloseFile in that order. These share the static
 * out_stream and out_writer fields, so the writer exists only between OpenFile and CloseFile.
 * Labels are padded to 21 characters and followed by a separator so values line up in one column.
 * The table covers code points 0 to 255 in 16 rows of 16 cells.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

// This class saves a text report of a font's code-point to glyph index mapping.
internal static class TextReportWriter
  {
#region Fields_(Non_Public)

   // Fields for writing the report to the file.
   private static Stream out_stream;
   /// <summary>
   /// Set by OpenFile, used by every writing method, and reset to null by CloseFile.
   /// </summary>
   private static StreamWriter out_writer;

#endregion Fields_(Non_Public)

#region Methods_(Public)

public static void Export(String file_path, UInt16 set_id, UInt16[] glyph_ids, UInt16 first_cp, UInt16 last_cp, UInt16 glyph_count, UInt64 flags, Boolean bound_flag, Boolean invis_flag, Boolean hex_flag)
  {// Procedure to save the report as text.

   // Attempt to open the file for writing.
   if (OpenFile(file_path + StringTable.GetString(-207239059)))
     {// Begin the file and save to it.
      // Nothing is written if the dialog was cancelled. The header must come first, and CloseFile
      // writes the closing text and releases the writer, so it must run last.
      WriteHeader(file_path, set_id, first_cp, last_cp, glyph_count, flags, bound_flag, invis_flag);
      WriteTable(glyph_ids, first_cp, last_cp, bound_flag, invis_flag, hex_flag);
      CloseFile();
     }

   return;
  }
#endregion Methods_(Public)

#region Methods_(Non_Public)

static void CloseFile()
  {// Procedure to terminate the file.

   // End writing the report, and close the file.
   out_writer.Write(StringTable.GetString(-207239085));
   // The closing text is written before the writer is closed.
   out_writer.Close();
   out_writer = null;
   out_stream.Close();
   out_stream = null;

   return;
  }

static void WriteHeader(String file_path,
                        UInt16 set_id,
                        UInt16 first_cp,
                        UInt16 last_cp,
                        UInt16 glyph_count,
                        UInt64 flags,
                        Boolean bound_flag,
                        Boolean invis_flag)
  {// Procedure to start saving info about the font as text.

   String head = String.Empty;
   StringBuilder sb = new StringBuilder();
   // PadRight(1) turns an empty table string into one space and leaves longer strings as they are,
   // so the separator is never empty.
   String space = StringTable.GetString(-207320673).PadRight(1, ' ');

   // File marker.
   head = StringTable.GetString(-207257294);
   out_writer.Write(head);

   // Date and time.
   sb.Append(StringTable.GetString(-207228387).ToString().PadRight(21, ' ') + space + DateTime.Now.ToString() + StringTable.GetString(-207320681));
   // The timestamp is DateTime.Now in the current culture's default format.
   out_writer.Write(sb.ToString());

   // File path.
   WriteWrapped(StringTable.GetString(-207257334), file_path);

   // Paths longer than 75 characters were split over several lines above.
   out_writer.WriteLine(StringTable.GetString(-207257219));
   out_writer.WriteLine(StringTable.GetString(-207232760));
   sb.Clear();

   // The set id appears as a number followed by the name RecordStreamWriter.SymbolSetIdToName
   // gives for it.
   sb.Append(StringTable.GetString(-207257249).ToString().PadRight(21, ' ') + space + set_id.ToString() + StringTable.GetString(-207275155) + RecordStreamWriter.SymbolSetIdToName(set_id).ToString() + StringTable.GetString(-207257158));
   out_writer.Write(sb);
   sb.Clear();

   sb.Append(StringTable.GetString(-207257168).ToString().PadRight(21, ' ') + space + (bound_flag ? StringTable.GetString(-207230378) : StringTable.GetString(-207230387)) + StringTable.GetString(-207320681));
   out_writer.Write(sb);
   sb.Clear();

   sb.Append(StringTable.GetString(-207257185).ToString().PadRight(21, ' ') + space + (invis_flag ? StringTable.GetString(-207230378) : StringTable.GetString(-207230387)) + StringTable.GetString(-207320681));
   out_writer.Write(sb);
   sb.Clear();

   // First character code.
   sb.Append(StringTable.GetString(-207257094).ToString().PadRight(21, ' ') + space + first_cp.ToString().PadRight(5, ' ') + StringTable.GetString(-207259048) + first_cp.ToString(StringTable.GetString(-207257604)) + StringTable.GetString(-207257158));
   // Each code value appears twice: left-justified in decimal to 5 characters, then formatted with
   // a format string from StringTable; the glyph count row follows the same pattern.
   out_writer.Write(sb);
   sb.Clear();

   // Last character code.
   sb.Append(StringTable.GetString(-207257119).ToString().PadRight(21, ' ') + space + last_cp.ToString().PadRight(5, ' ') + StringTable.GetString(-207259048) + last_cp.ToString(StringTable.GetString(-207257604)) + StringTable.GetString(-207257158));
   out_writer.Write(sb);
   sb.Clear();

   sb.Append(StringTable.GetString(-207257140).ToString().PadRight(21, ' ') + space + glyph_count.ToString().PadRight(5, ' ') + StringTable.GetString(-207259048) + glyph_count.ToString(StringTable.GetString(-207257604)) + StringTable.GetString(-207257158));
   out_writer.Write(sb);
   sb.Clear();

   // Flags.
   sb.Append(StringTable.GetString(-207257557).ToString().PadRight(21, ' ') + space + StringTable.GetString(-207295218) + flags.ToString(StringTable.GetString(-207230193)) + StringTable.GetString(-207320681));
   // Flags use their own format string after a prefix string from StringTable.
   out_writer.Write(sb);

   return;
  }

static void WriteWrapped(String label, String file_path)
  {// Procedure to save a long string over several lines.

   Int32 len, i;
   // Each line carries at most pre_width characters of the path.
   const Int32 pre_width = 75;
   Int32 j = 0;
   Boolean first_loop = false;
   String tab = String.Empty;
   String s;
   String space = StringTable.GetString(-207320673).PadRight(1, ' ');

   j = pre_width;
   first_loop = true;

   // A null path prints a fixed string from StringTable instead.
   if (file_path == null)
     {
      s = StringTable.GetString(-207271920);
     }
   else
     {
      s = file_path;
     }

   len = s.Length;
   i = 0;
   // Full 75-character slices are written while more than 75 characters remain past i, and the
   // block below writes the rest. A 160-character path gives slices 0-74, 75-149 and 150-159; a
   // 150-character path gives 0-74 and 75-149. Only the first line carries the label; later lines
   // use a continuation string.
   while (i + j < len)
     {
      if (first_loop)
         tab = label;
      else
         tab = StringTable.GetString(-207238344);

      out_writer.Write(tab.ToString().PadRight(21, ' ') + space + s.Substring(i, j) + StringTable.GetString(-207320681));

      i = i + j;
      first_loop = false;
     }

   // After the loop i is below len or equal to it, so this always writes the final slice, on the
   // label line if the loop wrote nothing; an empty path writes just the label.
   if (i <= len)
     {
      if (first_loop)
         tab = label;
      else
         tab = StringTable.GetString(-207238344);

      out_writer.Write(tab.ToString().PadRight(21, ' ') + space + s.Substring(i, len - i) + StringTable.GetString(-207320681));
     }

   return;
  }
static void WriteTable(UInt16[] glyph_ids, UInt16 first_cp, UInt16 last_cp, Boolean bound_flag, Boolean invis_flag, Boolean hex_flag)
  {// Procedure to save code-point to glyph index mappings for display.

   Int32 cp, row;
   Int32 len_min, len_hex;
   String space = StringTable.GetString(-207320673).PadRight(1, ' ');
   String w_fm, w_fh, w_hd, val;

   System.Text.StringBuilder sb = new System.Text.StringBuilder(String.Empty);
   // Hex mode uses 4-character cells and a 2-character row label. Decimal mode uses 5 and 3, wide
   // enough for 65535 and for row starts up to 240.
   if (hex_flag)
     {
      len_min = 4;
      len_hex = 2;
      w_fm = StringTable.GetString(-207295225);
      w_fh = StringTable.GetString(-207257604);
      w_hd = StringTable.GetString(-207254276);
     }
   else
     {
      len_min = 5;
      len_hex = 3;
      w_fm = String.Empty;
      w_fh = String.Empty;
      w_hd = StringTable.GetString(-207254302);
     }

   // Table header.
   out_writer.WriteLine(StringTable.GetString(-207257578) + w_hd + StringTable.GetString(-207257486));
   out_writer.WriteLine(StringTable.GetString(-207257504));
   
   // The 16 column headings are padded to the cell width of the chosen mode so they line up with
   // the values below. They follow a prefix as wide as the row label plus two separators.
   if (hex_flag)
     {
      sb.Clear();
      sb.Append(StringTable.GetString(-207320673).PadRight(len_hex, ' ') +
                StringTable.GetString(-207321916) +
                space +
                space +
                StringTable.GetString(-207257527).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257530).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257409).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257420).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257427).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257446).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257453).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257464).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257471).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257346).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257353).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257364).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257371).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257390).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257397).PadRight(4, ' ') +
                space +
                StringTable.GetString(-207257408).PadRight(4, ' '));
                
      out_writer.WriteLine(sb);
     }
  else
     {
      sb.Clear();
      sb.Append(StringTable.GetString(-207320673).PadRight(len_hex, ' ') +
                StringTable.GetString(-207321916) +
                space +
                space +
                StringTable.GetString(-207256775).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256777).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256787).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256805).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256815).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256817).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256827).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256717).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256727).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207256729).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254916).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254934).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254944).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254946).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254956).PadRight(5, ' ') +
                space +
                StringTable.GetString(-207254974).PadRight(5, ' '));
                
      out_writer.WriteLine(sb);
     }

   out_writer.WriteLine(String.Empty);
   
   // Table main.
   for (row = 0; row < 16; row++)
      {
       // Rows start at 0, 16, and so on up to 240, so only codes 0 to 255 appear even when last_cp
       // is higher.
       cp = row * 16;
       sb.Clear();

       if (hex_flag)
         {
          // In hex mode the label is the first character of the row start formatted with w_fm,
          // plus a suffix from StringTable, right-aligned to 2 characters.
          sb.Append((cp.ToString(w_fm).Substring(0, 1) +
                     StringTable.GetString(-207280330)).
                                         PadLeft(len_hex, ' ') + space + space);
         }
      else
         {
          // w_fm is empty here, so row 15 prints 240 right-aligned to 3 characters.
          sb.Append(cp.ToString(w_fm).PadLeft(len_hex, ' ') + space + space);
         }

       for (int j = 0; j < 16; j++)
         {
          int cp2 = cp + j;

          // Codes outside first_cp to last_cp get a placeholder padded to the cell width so the
          // columns stay aligned.
          if (cp2 < first_cp || cp2 > last_cp)
            {
             val = StringTable.GetString(-207320673).PadLeft(len_min, ' ');
            }
          else if (invis_flag && (cp2 >= 128 && cp2 <= 159))
            {
             // This matches the 0xFFFF that FontFileWriter writes for codes 128 to 159 in
             // invisible mode; in decimal mode it fills a 5-character cell exactly.
             val = 65535.ToString(w_fh).PadLeft(len_min, ' ');
            }
          else
            {
             // glyph_ids is indexed by the code point itself, so it needs an entry for every shown
             // code up to last_cp.
             val = glyph_ids[cp2].ToString(w_fh).PadLeft(len_min, ' ');
            }

          sb.Append(val + space);
         }

       out_writer.WriteLine(sb);
      }

   return;
  }
static Boolean OpenFile(String file_path)
  {// Function to present a save-file dialog and try to open a file to write the report.

   Boolean return_value = false;
   String folder = String.Empty;
   String filename = String.Empty;

   // As in FontFileWriter.OpenFile, a separator that is absent or at index 0 leaves the folder
   // empty and uses the whole path as the name.
   int works = file_path.LastIndexOf(StringTable.GetString(-207258497));

   if (works <= 0)
     {
      folder = String.Empty;
      filename = file_path;
     }
   else
     {
      Int32 x = file_path.Length;
      folder = file_path.Substring(0, works);
      filename = file_path.Substring(works + 1, x - works - 1);
     }

   // Save as dialog.
   SaveFileDialog save_dialog = new SaveFileDialog();
   save_dialog.Filter = StringTable.GetString(-207238353);
   save_dialog.DefaultExt = StringTable.GetString(-207238380);
   save_dialog.RestoreDirectory = true;
   save_dialog.InitialDirectory = folder;
   save_dialog.OverwritePrompt = true;
   save_dialog.FileName = filename;

   // Show the save file dialog.
   Boolean? can_write = save_dialog.ShowDialog();
   // The file is created only when the dialog returns true; the chosen path stays in this local
   // copy, so Export's caller never sees it.
   if (can_write.GetValueOrDefault() && can_write != null)
     {// Set the file path to use, and attempt to create the file.
      file_path = save_dialog.FileName;

      filename = file_path;  // This is the whole path at this point hence the naming.

      ///////////////////////////////////////
      //       Open the file as a stream.  //
      ///////////////////////////////////////

      out_stream = File.Create(filename);

      if (out_stream != null)
        {
         out_writer = new StreamWriter(out_stream);

         return_value = true;
        }
     }

   return return_value;
  }
#endregion Methods_(Non_Public)
 }
