/*
 * Writes a font's symbol-set data to a file the user chooses in a save dialog. WriteFont calls
 * OpenFile, which stores the writer in the bin_writer field. It then writes the set id, an 18-byte
 * header from WriteHeader, two bytes per code point from WriteGlyphIds, and a closing control. Any
 * exception is shown in a message box and turns the Boolean result false. The High and Low
 * overloads split values into halves so that header and glyph bytes are written most significant
 * byte first.
 */
using System;
using System.Windows;
using System.IO;
using Microsoft.Win32;

// Class to write a font's header and code-point to glyph index data to a binary file.
internal sealed class FontFileWriter
  {
#region Fields_(Non_Public)

   private Stream out_stream;
   private BinaryWriter bin_writer;

#endregion Fields_(Non_Public)

#region Methods_(Public)

public Boolean WriteFont(ref String file_path, Boolean bound_flag, Boolean invis_flag, UInt16 set_id, UInt16 first_cp, UInt16 last_cp, UInt64 flags, UInt16[] glyph_ids)
  {
   Boolean return_value = true;

   try
     {
      OpenFile(ref file_path, ref bin_writer, ref out_stream);
     }
   catch (Exception e)
     {
      return_value = false;

      MessageBox.Show(e.ToString(), StringTable.GetString(-207253612), MessageBoxButton.OK, MessageBoxImage.Error);
     }

   return_value = return_value && bin_writer != null;   // false when the save dialog was cancelled

   if (return_value)
   {
     try
     {
      // The id goes before the definition and header; the closing control is written only after
      // all glyph data.
      BinaryFormat.WriteSymbolSetId(bin_writer, set_id);

      WriteHeader(set_id, first_cp, last_cp, flags);

      WriteGlyphIds(invis_flag, first_cp, last_cp, glyph_ids);

      BinaryFormat.WriteSymbolSetControl(bin_writer, true);

      bin_writer.Close();
      out_stream.Close();
     }
   catch (Exception e)
     {
      return_value = false;

      MessageBox.Show(e.ToString(), StringTable.GetString(-207253522), MessageBoxButton.OK, MessageBoxImage.Error);
     }
   }

   return return_value;
  }
/// <summary>
/// Low and High return the lower and upper half of their argument: for 0x1234, High gives 0x12 and
/// Low gives 0x34, and for a UInt64 the halves are 32-bit values.
/// </summary>
byte Low(UInt16 input)
  {
   return (byte)(input & 0x00FF);
  }
UInt16 Low(UInt32 input)
  {
   return (UInt16)(input & 0x0000FFFF);
  }
UInt32 Low(UInt64 input)
  {
   return (UInt32)(input & 0x00000000FFFFFFFF);
  }
byte High(UInt16 input)
  {
   return (byte)((input & 0xFF00) >> 8);
  }
UInt16 High(UInt32 input)
  {
   return (UInt16)((input & 0xFFFF0000) >> 16);
  }
UInt32 High(UInt64 input)
  {
   return (UInt32)((input & 0xFFFFFFFF00000000) >> 32);
  }
#endregion Methods_(Public)

#region Methods_(Non_Public)

public void OpenFile(ref String file_path, ref BinaryWriter bin_w,
                   ref Stream new_file_stream)
  {
   String folder;
   String filename;

   int works;
   // If the separator is absent or at index 0, there is no folder and the whole path becomes the
   // file name. Otherwise the path is split around the last separator: a 10-character path with it
   // at index 4 gives a 4-character folder and a 5-character name.
   if ((works = file_path.LastIndexOf(StringTable.GetString(-207258497))) <= 0)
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

   // Save as font file dialog.
   SaveFileDialog save_dialog = new SaveFileDialog();
   save_dialog.Filter = StringTable.GetString(-207253567);
   save_dialog.DefaultExt = StringTable.GetString(-207253975);
   save_dialog.RestoreDirectory = true;
   save_dialog.InitialDirectory = folder;
   save_dialog.OverwritePrompt = true;
   save_dialog.FileName = filename;

   // Show the save file dialog.
   Boolean? can_write = save_dialog.ShowDialog();
   // GetValueOrDefault is true only when the dialog returned true, so the file is created only
   // after the user confirms; File.Create replaces an existing file of that name.
   if (can_write.GetValueOrDefault() && can_write != null)
     {// Set the file path to use.
      file_path = save_dialog.FileName;
      filename = file_path;

      // - Open file as stream -
      new_file_stream = File.Create(filename);
     }

   // - Create BinaryWriter -
   if (new_file_stream != null)
     {
      // The writer goes into both the field and the ref argument, which WriteFont passes as that
      // same field.
      bin_writer = new BinaryWriter(new_file_stream);
      bin_w = bin_writer;
     }
  }

public void WriteBytes(Int32 data_count, Byte[] data)
  {
   bin_writer.Write(data, 0, data_count);

   return;
  }

void WriteHeader(UInt16 set_id, UInt16 first_cp, UInt16 last_cp, UInt64 flags)
{// Procedure to write the font data header.

   UInt16 len_prime_hdr;
   UInt32 x;
   byte set_type;
   byte[] prime_hdr = new byte[18];  // 9 words.

   // Length: header plus two bytes per code.
   len_prime_hdr = (UInt16)((last_cp - first_cp + 1) * 2);
   // For example, first_cp 32 and last_cp 255 give 224 codes, so 448 bytes of glyph data plus the
   // 18-byte header make 466.
   len_prime_hdr = (UInt16)(len_prime_hdr + 18);
   BinaryFormat.WriteSymbolSetDefinition(bin_writer, len_prime_hdr);

   if (first_cp < 0x20)
     set_type = 1;
   else
     set_type = 2;

   prime_hdr[0] = High(18);
   prime_hdr[1] = Low(18);

   prime_hdr[2]  = High(set_id);
   prime_hdr[3]  = Low(set_id);

   prime_hdr[4] = 3;

   prime_hdr[5] = set_type;

   prime_hdr[6]  = High(first_cp);
   prime_hdr[7]  = Low(first_cp);

   prime_hdr[8] = High(last_cp);
   prime_hdr[9] = Low(last_cp);

   // Flags: 1st double word.
   UInt16 data;
   // The 64-bit flags fill bytes 10 to 17, most significant first: 0x0001000200030004 is written
   // as 00 01 00 02 00 03 00 04.
   x = High(flags);
   data = High(x);
   prime_hdr[10] = High(data);
   prime_hdr[11] = Low(data);

   data = Low(x);
   prime_hdr[12] = High(data);
   prime_hdr[13] = Low(data);

   // Flags: 2nd double word.
   x = Low(flags);
   data = High(x);
   prime_hdr[14] = High(data);
   prime_hdr[15] = Low(data);

   data = Low(x);
   prime_hdr[16] = High(data);
   prime_hdr[17] = Low(data);

   WriteBytes(18, prime_hdr);

   return;
  }
	
void WriteGlyphIds(Boolean invis_flag, UInt16 first_cp, UInt16 last_cp, UInt16[] data)
  {// Procedure to write the invisible mask and glyph index data.

   // Two bytes for each code point from first_cp to last_cp, the same amount WriteHeader added to
   // the length.
   Int32 word_c = (UInt16)((last_cp - first_cp + 1) * 2);
   Byte[] masking_char_data = new byte[word_c];

   for (Int32 i = first_cp; i <= last_cp; i++)
     {
      Int32 x;
      x = ((i - first_cp) * 2);

      // In invisible mode, codes 128 to 159 are written as 0xFFFF whatever data holds.
      if (invis_flag && (i >= 128 && i <= 159))
        {
         masking_char_data[x + 0] = 0xFF;
         masking_char_data[x + 1] = 0xFF;

         continue;
        }

      // data is indexed by the code point itself, not by its offset from first_cp, so it must hold
      // at least last_cp + 1 entries.
      masking_char_data[x + 0] = High(data[i]);
      masking_char_data[x + 1] = Low(data[i]);
     }

   WriteBytes(word_c, masking_char_data);

   return;
  }
#endregion Methods_(Non_Public)
 }
