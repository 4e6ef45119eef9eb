/*
 * Exports a DataTable to a text file chosen through a save dialog. The file holds header text with
 * a timestamp, the title and the file name, then a fixed-width table of the first five columns,
 * then closing text. OpenFile sets the shared static stream and writer, WriteHeader and WriteRows
 * write through that writer, and CloseFile finishes the file and clears both fields. Those writing
 * methods therefore work only between a successful OpenFile and CloseFile. If the dialog is
 * cancelled, nothing is written.
 */
using System;
using System.IO;
using System.Data;
using Microsoft.Win32;

internal static class ReportExporter
{
    static ReportExporter()
    {
    }

    public static void ExportTable(DataTable table, 
            string title, string fileName)
    {
        // The suffix is added only to the name suggested in the dialog. WriteHeader still receives
        // fileName as passed in, not the path picked in the dialog.
        if (OpenFile(fileName + StringTable.GetString(-207239059)))
        {
            WriteHeader(table, title, fileName);
            WriteRows(table);
            CloseFile();
        }
    }

    private static void WriteRows(DataTable table)
    {
        int rowCount;
        string line = string.Empty;
        // PadRight widens the separator to at least two characters and leaves a longer one
        // unchanged.
        string separator = StringTable.GetString(-207320673).PadRight(2, ' ');

        rowCount = table.Rows.Count;
        int i;

        DataRow row;

        // The heading, underline and data lines share the widths 10, 11, 21 and 16 so that the
        // columns line up. The last column is left unpadded.
        line = ((StringTable.GetString(-207272579).PadRight(10, ' ') + separator) +
            StringTable.GetString(-207235529).PadRight(11, ' ')) +
            separator + StringTable.GetString(-207235552).PadRight(21, ' ')
            + separator + StringTable.GetString(-207235553).PadRight(16, ' ')
            + separator + StringTable.GetString(-207235570);

        writer.WriteLine(line);

        line = ((StringTable.GetString(-207284987).PadRight(10, '-') + separator) +
            StringTable.GetString(-207284987).PadRight(11, '-')) +
            separator + StringTable.GetString(-207284987).PadRight(21, '-')
            + separator + StringTable.GetString(-207284987).PadRight(16, '-')
            + separator + StringTable.GetString(-207284987).PadRight(52, '-');

        writer.WriteLine(line);

        writer.WriteLine(string.Empty);

        for (i = 0; i < rowCount; i++)
        {
            row = table.Rows[i];

            // Each row must have at least five columns. A value longer than its width is not cut,
            // so it pushes the later columns to the right.
            line = ((row[0].ToString().PadRight(10, ' ') + separator) +
                row[1].ToString().PadRight(11, ' ')) +
                separator + row[2].ToString().PadRight(21, ' ')
                + separator + row[3].ToString().PadRight(16, ' ')
                + separator + row[4].ToString();

            writer.WriteLine(line);
        }
    }

    private static void CloseFile()
    {
        // The closing text must be written before the writer closes. Because the fields are then
        // nulled, any later write needs a new OpenFile.
        writer.Write(StringTable.GetString(-207239085));

        writer.Close();
        writer = null;

        stream.Close();
        stream = null;
    }

    private static void WriteHeader(DataTable table, string title, string fileName)
    {
        int length, pos;
        int chunkSize = 0;
        bool first = false;
        string intro = string.Empty;
        string dateLine = string.Empty;
        string prefix = string.Empty;

        intro = StringTable.GetString(-207238979);
        chunkSize = 103;
        writer.Write(intro);

        dateLine = StringTable.GetString(-207239020) +
                DateTime.Now.ToString() + StringTable.GetString(-207320681);
        writer.Write(dateLine);

        first = true;
        string all = title;
        length = all.Length;
        pos = 0;
        
        // Splits the text into 103-character pieces, with one prefix for the first piece and
        // another for the rest. A 250-character title gives pieces at 0 and 103 in the loop, then
        // 44 characters from 206 below. A 103-character title gives one line, and an empty title
        // gives just the prefix.
        while (pos + chunkSize < length)
        {
            if (first)
            {
                prefix = StringTable.GetString(-207238919);
            }
            else
            {
                prefix = StringTable.GetString(-207238942);
            }
            writer.Write(prefix + 
                all.Substring(pos, chunkSize) + StringTable.GetString(-207320681));
                
            pos += chunkSize;
            first = false;
        }
        
        if (pos <= length)
        {
            if (first)
            {
                prefix = StringTable.GetString(-207238919);
            }
            else
            {
                prefix = StringTable.GetString(-207238942);
            }
            writer.Write(prefix +
                all.Substring(pos, length - pos) + StringTable.GetString(-207320681));
        }

        first = true;
        all = fileName;
        length = all.Length;
        pos = 0;

        // The file name is split the same way, with its own pair of prefixes.
        while (pos + chunkSize < length)
        {
            if (first)
            {
                prefix = StringTable.GetString(-207238953);
            }
            else
            {
                prefix = StringTable.GetString(-207238344);
            }

            writer.Write(prefix +
                all.Substring(pos, chunkSize) + StringTable.GetString(-207320681));
            pos += chunkSize;
            first = false;
        }

        if (pos <= length)
        {
            
            if (first)
            {
                prefix = StringTable.GetString(-207238953);
            }
            else
            {
                prefix = StringTable.GetString(-207238344);
            }
            writer.Write(prefix +
                all.Substring(pos, length - pos) + StringTable.GetString(-207320681));
        }

        writer.Write(StringTable.GetString(-207320681));
    }

    private static bool OpenFile(string path)
    {
        bool opened = false;
        string fileName, folder;

        // index is -1 when the separator is absent, and 0 is handled the same way: the whole path
        // becomes the name and the folder is empty. Otherwise the text before the separator is the
        // folder and the text after it is the name, which assumes a one-character separator.
        int index = path.LastIndexOf(StringTable.GetString(-207258497));

        if (index <= 0)
        {
            folder = string.Empty;
            fileName = path;
        }
        else
        {
            int length = path.Length;
            folder = path.Substring(0, index);
            fileName = path.Substring(index + 1, length - index - 1);
        }

        Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
        
        dialog.Filter = StringTable.GetString(-207238353);
        dialog.DefaultExt = StringTable.GetString(-207238380);
        dialog.RestoreDirectory = true;
        dialog.InitialDirectory = folder;
        dialog.OverwritePrompt = true;
        dialog.FileName = fileName;

        bool? result = dialog.ShowDialog();

        // Only a true dialog result leads on to creating the file.
        if (result.GetValueOrDefault() && result.HasValue)
        {
            path = dialog.FileName;
            fileName = path;

            // File.Create replaces an existing file, which OverwritePrompt has already asked
            // about.
            stream = File.Create(fileName);
            if (stream != null)
            {
                writer = new StreamWriter(stream);
                opened = true;
            }
        }

        return opened;
    }

    private static System.IO.Stream stream;
    private static System.IO.StreamWriter writer;
}
