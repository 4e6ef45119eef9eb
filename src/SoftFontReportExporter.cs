using System;
using System.Windows;
using System.IO;
using System.Data;
using Microsoft.Win32;

/// <summary>
/// Writes a plain-text report with a header block followed by the linkage table. The stream and
/// writer are static, so only one report can be open at a time. OpenReport sets them and
/// CloseReport clears them.
/// </summary>
static class SoftFontReportExporter
{
  static Stream stream;
  static StreamWriter writer;

  static SoftFontReportExporter()
  {
  }

  /// <summary>
  /// Nothing is written unless the user confirms the save dialog. ".txt" is appended to reportName
  /// before it is offered as the default file name.
  /// </summary>
  public static void ExportTables(DataTable detailTable,
                                  DataTable logTable,
                                  string    outputName,
                                  string    fontFileName,
                                  string    reportName)
  {
    // WriteHeader and WriteLinkageTable both depend on the writer opened here, so they must stay
    // inside this branch and before CloseReport.
    if (OpenReport( reportName + ".txt" ) == true)
    {
      WriteHeader( detailTable,
                   outputName,
                   fontFileName,
                   reportName );
      WriteLinkageTable( logTable );
      CloseReport();
    }
  }

  /// <summary>
  /// Each row becomes 13 columns joined by two-space gaps. The first 12 are padded to 5 or 6
  /// characters, and the last is left unpadded. PadRight never truncates, so a longer value pushes
  /// every later column to the right. Rows need at least 13 columns, or the indexer throws.
  /// </summary>
  static void WriteLinkageTable(DataTable dataTable)
  {
    int i;
    string line = string.Empty;
    string gap = "".PadRight(2, ' ');

    // A null table prints a single notice. An empty table prints the heading and rule with no
    // rows.
    if (dataTable == null)
    {
      writer.WriteLine ("No linkages found");
      return;
    }
    writer.WriteLine("'Data map to target':");
    writer.WriteLine(string.Empty);
    int rowCount = dataTable.Rows.Count;
    // 25 slots hold 13 columns and the 12 gaps between them.
    string[] headings = new string[0x19];
    headings[0] = "Offset".PadRight(5, ' ');
    headings[1] = gap;
    headings[2] = "DLL No.".PadRight(6, ' ');
    headings[3] = gap;
    headings[4] = "Ord. (Dec)".PadRight(6, ' ');
    headings[5] = gap;
    headings[6] = "PG C".PadRight(5, ' ');
    headings[7] = gap;
    headings[8] = "PG D".PadRight(5, ' ');
    headings[9] = gap;
    headings[10] = "PG E".PadRight(5, ' ');
    headings[11] = gap;
    headings[12] = "PG F".PadRight(5, ' ');
    headings[13] = gap;
    headings[14] = "PG G".PadRight(5, ' ');
    headings[15] = gap;
    headings[16] = "DL1 Offs.".PadRight(5, ' ');
    headings[17] = gap;
    headings[18] = "DL2 Offs.".PadRight(5, ' ');
    headings[19] = gap;
    headings[20] = "DL3 Offs.".PadRight(5, ' ');
    headings[21] = gap;
    headings[22] = "DL4 Offs.".PadRight(5, ' ');
    headings[23] = gap;
    headings[24] = "DL name";
    line = string.Concat(headings);
    writer.WriteLine (line);
    string[] rules = new string[0x19];
    rules[0] = "".PadRight(5, '-');
    rules[1] = gap;
    rules[2] = "".PadRight(6, '-');
    rules[3] = gap;
    rules[4] = "".PadRight(6, '-');
    rules[5] = gap;
    rules[6] = "".PadRight(5, '-');
    rules[7] = gap;
    rules[8] = "".PadRight(5, '-');
    rules[9] = gap;
    rules[10] = "".PadRight(5, '-');
    rules[11] = gap;
    rules[12] = "".PadRight(5, '-');
    rules[13] = gap;
    rules[14] = "".PadRight(5, '-');
    rules[15] = gap;
    rules[16] = "".PadRight(5, '-');
    rules[17] = gap;
    rules[18] = "".PadRight(5, '-');
    rules[19] = gap;
    rules[20] = "".PadRight(5, '-');
    rules[21] = gap;
    rules[22] = "".PadRight(5, '-');
    rules[23] = gap;
    rules[24] = "".PadRight(5, '-');
    line = string.Concat(rules);
    writer.WriteLine(line);
    writer.WriteLine(string.Empty);
    for (i = 0; i < rowCount; i++)
    {
      DataRow dataRow = dataTable.Rows[i];
      string[] fields = new string[0x19];
        fields[0] = dataRow [0].ToString().PadRight(5, ' ');
        fields[1] = gap;
        fields[2] =  dataRow [1].ToString().PadRight(6, ' ');
        fields[3] = gap;
        fields[4] =  dataRow [2].ToString().PadRight(6, ' ');
        fields[5] = gap;
        fields[6] =  dataRow [3].ToString().PadRight(5, ' ');
        fields[7] = gap;
        fields[8] =  dataRow [4].ToString().PadRight(5, ' ');
        fields[9] = gap;
        fields[10] =  dataRow [5].ToString().PadRight(5, ' ');
        fields[11] = gap;
        fields[12] =  dataRow [6].ToString().PadRight(5, ' ');
        fields[13] = gap;
        fields[14] =  dataRow [7].ToString().PadRight(5, ' ');
        fields[15] = gap;
        fields[16] =  dataRow [8].ToString().PadRight(5, ' ');
        fields[17] = gap;
        fields[18] =  dataRow [9].ToString().PadRight(5, ' ');
        fields[19] = gap;
        fields[20] =  dataRow [10].ToString().PadRight(5, ' ');
        fields[21] = gap;
        fields[22] =  dataRow [11].ToString().PadRight(5, ' ');
        fields[23] = gap;
        fields[24] =  dataRow [12].ToString();
      line = string.Concat(fields);
      writer.WriteLine (line);
    }
  }

  static void CloseReport()
  {
    // Thirteen form-feed characters end the report. The writer is closed before the stream so its
    // buffered text is flushed into an open stream. In the reverse order the flush would fail on a
    // closed stream.
    writer.Write("".PadRight(13, '\f'));
    writer.Close();
    writer = null;
    stream.Close();
    stream = null;
  }

  /// <summary>
  /// Writes a 55-star banner, the current local date and time, and then the title, output name and
  /// DLL name through WriteField. After that comes a two-column list taken from dataTable, with
  /// column 0 padded to 21 characters.
  /// </summary>
  static void WriteHeader(DataTable dataTable,
                          string    outputName,
                          string    fontFileName,
                          string    title)
  {
    int rowCount;
    string banner = string.Empty;
    string line = string.Empty;
    string gap = "".PadRight(2, ' ');

    banner = "".PadLeft(55, '*');
    writer.WriteLine(banner);
    // DateTime.Now.ToString() uses the current culture's format, so the width of this line varies
    // by locale.
    line = "".PadLeft(21, ' ').ToString() + gap + 
           DateTime.Now.ToString() + "".PadRight(8, ' ');
    writer.WriteLine(line);
    WriteField("", title);
    WriteField("Output filename", outputName);
    WriteField("DLL name", fontFileName);

    if (dataTable == null)
    {
      writer.WriteLine ("No DLLs found");
      return;
    }
    writer.WriteLine("'Used dynamic libraries'");
    writer.WriteLine("".PadLeft(55, '-'));
    rowCount = dataTable.Rows.Count;
    for (int i = 0; i < rowCount; i++)
    {
      DataRow dataRow = dataTable.Rows[i];
      line = dataRow[0].ToString().PadRight(21, ' ') + gap + dataRow[1].ToString();
      writer.WriteLine (line);
    }
  }

  /// <summary>
  /// Wraps value into 78-character chunks. The label appears only on the first line, padded to 21
  /// characters plus a two-space gap. For a 200-character value the chunks are 0-77, 78-155 and
  /// 156-199, which is 44 characters.
  /// </summary>
  static void WriteField(string label,
                         string value)
  {
    string text;

    int length;
    int width = 0;
    bool firstLine = false;
    string caption = string.Empty;
    string gap = "".PadRight(2, ' ');

    width = 78;
    firstLine = true;
    // A null value is printed as "<invalid string>" instead of throwing.
    if ( value == null )
      text = "<invalid string>";
    else
      text = value;

    length = text.Length;
    int pos = 0;
    // The strict comparison keeps a value of exactly 78 characters on one line. A value of 156
    // characters gives one loop line and then a 78-character remainder.
    while ((pos + width) < length)
    {
      if (firstLine == true)
        caption = label;
      else
        caption = "";
      writer.WriteLine(caption.ToString().PadRight(21, ' ') +
                   gap + text.Substring(pos, width) +
                   "".PadRight(8, ' '));
      pos += width;
      firstLine = false;
    }
    // This test always holds after the loop, so a final line is always written. An empty value
    // still prints its label.
    if (pos <= length)
    {
      if (firstLine == true)
        caption = label;
      else
        caption = "";
      writer.WriteLine(caption.ToString().PadRight(21, ' ') +
                   gap + text.Substring(pos, length - pos) +
                   "".PadRight(8, ' '));
    }
  }

  /// <summary>
  /// Splits fileName at the last backslash into the dialog's initial directory and default name.
  /// index &lt;= 0 covers both "no backslash" and "leading backslash", and in those cases the whole
  /// string is used as the name. Returns true only after the user confirms and the file has been
  /// created.
  /// </summary>
  static bool OpenReport(string fileName)
  {
    string directory;
    string name;
    int index;
    bool nameGood = false;

    index = fileName.LastIndexOf("\\");

    if (index <= 0)
    {
      directory = string.Empty;
      name = fileName;
    }
    else
    {
      int length = fileName.Length;
      directory = fileName.Substring( 0, index );
      name = fileName.Substring( index + 1, length - index - 1 );
    }
    SaveFileDialog dialog = new SaveFileDialog();
    dialog.Filter = "Text files (*.txt)|*.txt|All Files (*.*)|*.*";
    dialog.DefaultExt = ".txt";
    dialog.RestoreDirectory = true;
    dialog.InitialDirectory = directory;
    dialog.OverwritePrompt = true;
    dialog.FileName = name;

    Nullable<bool> nullable = dialog.ShowDialog();
    // ShowDialog returns a nullable bool. Only an explicit true counts as confirmation, while
    // Cancel and null are both treated as no selection.
    if ((nullable.GetValueOrDefault() == true) && (nullable.HasValue == true))
    {
                                          // Overwrite 'fileName' if
                                          // something selected
      fileName = dialog.FileName;
      name = fileName;
      // File.Create replaces any existing file. The dialog has already asked the user about
      // overwriting.
      stream = File.Create(name);
      if (stream != null)
      {
        writer = new StreamWriter(stream);
        nameGood = true;
      }
    }
    return nameGood;
  }
}
