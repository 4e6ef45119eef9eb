using System;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;

// Class to save the contents of a text box to a file.
internal static class TextBoxExporter
  {// Fields:

#region Fields_(Non_Public)

   /// <summary>
   /// Shared by all saves: only one save may be open at a time, and CloseFile sets both back to
   /// null.
   /// </summary>
   static Stream out_stream;
   static StreamWriter out_writer;

#endregion Fields_(Non_Public)

#region Methods_(Public)

/// <summary>
/// file_name seeds the dialog and, once the user confirms, holds the chosen path, even if creating
/// the file then throws; on cancel it is left unchanged.
/// </summary>
public static void Save(TextBox tb, ref String file_name)
  {// Procedure to save the text box contents to a file.

   // Attempt to open the file for writing.
   Boolean bool_worked = OpenFile(ref file_name);

   // Save the text in the new, opened file.
   if (bool_worked)
     {
      // Lines are joined with Write, so line breaks in the file come only from the text of each
      // line.
      WriteLines(tb);

      // End the write procedure.
      CloseFile();
     }

   return;
  }
#endregion Methods_(Public)

#region Methods_(Non_Public)

static void WriteLines(TextBox tb)
  {// Procedure to save the lines of the text box.

   Int32 total_lines = tb.LineCount;
   String line;

   for (Int32 i = 0; i < total_lines; i++)
     {
      line = tb.GetLineText(i);
      out_writer.Write(line);
     }

   return;
  }
static void CloseFile()
  {// Procedure to terminate writing the file.

   // The writer is closed first so its buffered text is flushed into the stream.
   out_writer.Close();
   out_writer = null;
   out_stream.Close();
   out_stream = null;

   return;
  }
static Boolean OpenFile(ref String file_path)
  {// Function to present a save-file dialog and try to open a file to write the text.

   Boolean return_value = false;
   String folder = null;
   String filename = null;

   PathHelper.SplitPath(file_path, ref folder, ref filename);

   // Save as dialog.
   SaveFileDialog save_dialog = new SaveFileDialog();
   save_dialog.Filter = StringTable.GetString(-207238353);
   save_dialog.DefaultExt = StringTable.GetString(-207238380);
   save_dialog.InitialDirectory = folder;
   save_dialog.OverwritePrompt = true;
   save_dialog.FileName = filename;

   // Show the save file dialog.
   Boolean? can_write = save_dialog.ShowDialog();
   if (can_write.GetValueOrDefault() && can_write != null)
     {// Set the file path to use, and attempt to create the file.
      file_path = save_dialog.FileName;

      ///////////////////////////////////////
      //       Open the file as a stream.  //
      ///////////////////////////////////////

      out_stream = File.Create(file_path);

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
