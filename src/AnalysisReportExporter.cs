/*
 * Writes a DataTable as a fixed-width text report, in one of three layouts chosen by
 * ReportTableFormat, to a file the user picks in a save dialog. Save builds a proposed file name
 * from a suffix for each format, and CreateOutputFileBox shows the dialog and opens the chosen
 * file into the two static fields. WriteHeader, one of the three table writers and WriteFooter
 * then run in that order on that shared writer, and WriteFooter closes and clears it. Because the
 * open file lives in static fields, only one report can be in progress at a time.
 */
using System;
using System.Data;
using System.IO;

using PCLParaphernalia.ToolPrnAnalyse;

/// <summary>
/// Handles writing a datatable to an output file as tabulated text.
/// </summary>
internal static class AnalysisReportExporter {
	/// <summary>
	/// Set by CreateOutputFileBox and released by WriteFooter, so it is null between reports.
	/// </summary>
	static Stream outputStream;
	static StreamWriter outputWriter;
    
	/// <summary>Asks for an output file and writes the data table to it</summary>
    /// <param name="tableformat">Format of the data table.</param>
    /// <param name="dt">Data to be output</param>
    /// <param name="outputfilename">Name of output file</param>
    /// <param name="filesize">File size in bytes</param>
    public static void Save(ReportTableFormat tableformat,DataTable dt,string outputfilename,long filesize) {
        // Each branch writes nothing if the user cancels the dialog, and a format outside these
        // three writes nothing at all.
        if (tableformat == ReportTableFormat.PC) {
            // The suffix is added to the caller's name, so 'C:\r\job' is offered as
            // 'job_1(PC)_original_pages.csv' in the folder 'C:\r'.
            if (CreateOutputFileBox(outputfilename + "_1(PC)_original_pages.csv")) {
                WriteHeader(tableformat,dt,outputfilename,filesize);
                WriteOutput_byPages(dt);
                WriteFooter();
                return;
            }
        } else if (tableformat == ReportTableFormat.PU) {
            if (CreateOutputFileBox(outputfilename + "_1(UN)_unsupported.pml")) {
                WriteHeader(tableformat,dt,outputfilename,filesize);
                WriteOutput_unsupported(dt);
                WriteFooter();
                return;
            }
        } else if (tableformat==ReportTableFormat.PS) {
            if (CreateOutputFileBox(outputfilename + "_1(SP)_state.pml")) {
                WriteHeader(tableformat,dt,outputfilename,filesize);
                WriteOutput_State(dt);
                WriteFooter();
                return;
            }
        }
        
    }

    /// <summary>
    /// Each row needs at least four columns: page, start offset, end offset and attributes. The
    /// columns are padded to 13, 21 and 16 characters and joined by two spaces. PadRight never
    /// truncates, so a longer value shifts the rest of its row.
    /// </summary>
    private static void WriteOutput_byPages(DataTable dt) {
        int numrows;
        string line=string.Empty;
        string tabspc=string.Empty.PadRight(2,' ');
        numrows=dt.Rows.Count;
        int rowno;
        DataRow dr;
        line="Page".PadRight(13,' ')
             +tabspc+"Start Offset (hex)".PadRight(21,' ')
             +tabspc+"End Offset   (hex)".PadRight(16,' ')
             +tabspc+"Attributes";
        outputWriter.WriteLine(line);
        // The underline row pads ten '=' with '-' to each column width, so a width of 13 gives
        // '==========---'.
        line="==========".PadRight(13,'-')
             +tabspc+"==========".PadRight(21,'-')
             +tabspc+"==========".PadRight(16,'-')
             +tabspc+"==========".PadRight(52,'-');
        outputWriter.WriteLine(line);
        outputWriter.WriteLine(string.Empty);
        for(rowno=0;rowno<numrows;rowno++) {
            dr=dt.Rows[rowno];
            line=dr[0].ToString().PadRight(13,' ')
                 +tabspc+dr[1].ToString().PadRight(21,' ')
                 +tabspc+dr[2].ToString().PadRight(16,' ')
                 +tabspc+dr[3].ToString();
            outputWriter.WriteLine(line);
        }
    }
    /// <summary>
    /// Uses the same scheme with three columns (page, attributes, count) at widths 11 and 48, so
    /// each row needs at least three columns.
    /// </summary>
    private static void WriteOutput_unsupported(DataTable dt) {
        int numrows;
        string line=string.Empty;
        string tabspc=string.Empty.PadRight(2,' ');
        numrows=dt.Rows.Count;
        int rowno;
        DataRow dr;
        line="Page".PadRight(11,' ')
             +tabspc+"Attributes".PadRight(48,' ')
             +tabspc+"Count".PadRight(16,' ');
        outputWriter.WriteLine(line);
        line="==========".PadRight(11,'-')
             +tabspc+"==========".PadRight(48,'-')
             +tabspc+"==========".PadRight(16,'-');
        outputWriter.WriteLine(line);
        outputWriter.WriteLine(string.Empty);
        for(rowno=0;rowno<numrows;rowno++) {
            dr=dt.Rows[rowno];
            line=dr[0].ToString().PadRight(11,' ')
                 +tabspc+dr[1].ToString().PadRight(48,' ')
                 +tabspc+dr[2].ToString();
            outputWriter.WriteLine(line);
        }
    }
    /// <summary>
    /// Uses the same scheme with five columns at widths 19, 52, 8 and 8, so each row needs at least
    /// five columns.
    /// </summary>
    private static void WriteOutput_State(DataTable dt) {
        int numrows;
        string line=string.Empty;
        string tabspc=string.Empty.PadRight(2,' ');
        numrows=dt.Rows.Count;
        int rowno;
        DataRow dr;
        line="End Offset   (hex)".PadRight(19,' ')
             +tabspc+"Attributes".PadRight(52,' ')
             +tabspc+"Offset".PadRight(8,' ')
             +tabspc+"Length".PadRight(8,' ')
             +tabspc+"Data(hex)".PadRight(8,' ');
        outputWriter.WriteLine(line);
        line="==========".PadRight(19,'-')
             +tabspc+"==========".PadRight(52,'-')
             +tabspc+"==========".PadRight(8,'-')
             +tabspc+"==========".PadRight(8,'-')
             +tabspc+"==========".PadRight(8,'-');
        outputWriter.WriteLine(line);
        outputWriter.WriteLine(string.Empty);
        for(rowno=0;rowno<numrows;rowno++) {
            dr=dt.Rows[rowno];
            line=dr[0].ToString().PadRight(19,' ')
                 +tabspc+dr[1].ToString().PadRight(52,' ')
                 +tabspc+dr[2].ToString().PadRight(8,' ')
                 +tabspc+dr[3].ToString().PadRight(8,' ')
                 +tabspc+dr[4].ToString();
            outputWriter.WriteLine(line);
        }
    }
    /// <summary>
    /// Must run last, because closing the writer flushes buffered text to the file. Clearing both
    /// fields leaves the class ready for the next Save.
    /// </summary>
    private static void WriteFooter() {
	    outputWriter.Write("\n***** End of Output *****\n");
	    outputWriter.Close();
	    outputWriter=null;
	    outputStream.Close();
	    outputStream=null;
    }

    /// <summary>
    /// Writes the header to the output file 
    /// </summary>
    private static void WriteHeader(ReportTableFormat tableformat,DataTable dt,string outputfilename,long filesize) {
        // requiredcolumns is how many characters of the file name go on each header row.
        int requiredcolumns=0;
        bool firstrow=false;
        string headerline=string.Empty;
        if (tableformat == ReportTableFormat.PU) {
    		headerline="Unsupported Attributes "+"Report\nFilename: ";
       		requiredcolumns=67;
        } else if (tableformat==ReportTableFormat.PC) {
    		headerline="HPGL\\2-PCL\\PML"+" Page Details\nFilename: ";
       		requiredcolumns=96;
        } else if (tableformat==ReportTableFormat.PS) {
    		headerline="HPGL\\2-PCL\\PML "+"State Commands\nFilename: ";
       		requiredcolumns=91;
        }
        outputWriter.Write(headerline);
        outputWriter.Write("Extracted From file:" + DateTime.Now.ToString()+ "\n");
		firstrow=true;
   		// Wraps the name into slices of requiredcolumns characters. The first slice gets the
   		// 'Output to file:' prefix and later slices get a blank indent. For example, with 96 and a
   		// 200-character name, the loop writes characters 0–95 and 96–191, stops at k=192, and the
   		// tail below writes the last 8.
   		int fileNameLength=outputfilename.Length;
	    int k=0;
	    string prefix;
	    while ((k + requiredcolumns) < fileNameLength) {
	        if (firstrow) {
        		prefix="Output to file:";
	        } else {
        		prefix="                             ";
	        }
	        outputWriter.Write(prefix+outputfilename.Substring(k,requiredcolumns)+"\n");
	        k+=requiredcolumns;
	        firstrow=false;
	    }
	    // The loop's strict test always leaves the tail to this block, so a name of exactly 96
	    // characters is written here whole. An empty name writes just the prefix.
	    if (k<=fileNameLength) {
	        if (firstrow) {
        		prefix="Output to file:";
	        } else {
        		prefix="                             ";
	        }
	        outputWriter.Write(prefix+outputfilename.Substring(k,fileNameLength-k)+"\n");
	    }
	    outputWriter.Write("Input File Size " + filesize.ToString()+" bytes"+"\n");
	    // The count is the table's row count, whatever the format.
	    outputWriter.Write("   Read: "+dt.Rows.Count+" pages.\n");
	    outputWriter.Write("\n");
    }

    /// <summary>
    /// For creating an output file
    /// </summary>
    /// <param name="outputfilename">Full path name and extension of file to create</param>
    /// <returns>true if file was created, false if it was not created</returns>
    private static bool CreateOutputFileBox(string outputfilename) {
        // Splits the proposed name at the last backslash into the dialog's start folder and file
        // name, so 'C:\out\rep.csv' gives 'C:\out' and 'rep.csv'. With no backslash, or one only
        // at index 0, the whole string is the name and no folder is set.
        bool created = false;
        string path; string outputfilenamepart;
        int p = outputfilename.LastIndexOf("\\");
        if (p <= 0) {
            path = string.Empty;
            outputfilenamepart = outputfilename;
        } else {
            int l=outputfilename.Length;
            path = outputfilename.Substring(0,p);
            outputfilenamepart = outputfilename.Substring(p + 1,l-p-1);
        }
        Microsoft.Win32.SaveFileDialog SaveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
        SaveFileDialog1.Filter = "Data\\Report Files (*.csv;*.txt)|*.csv;*.txt";
        SaveFileDialog1.DefaultExt = "csv";
        SaveFileDialog1.RestoreDirectory = true;
        SaveFileDialog1.InitialDirectory = path;
        // The dialog asks before an existing file is replaced, and File.Create below then
        // overwrites it.
        SaveFileDialog1.OverwritePrompt = true;
        SaveFileDialog1.FileName = outputfilenamepart;
        Nullable<bool> result=SaveFileDialog1.ShowDialog();
        // ShowDialog returns a nullable bool, and only an explicit true opens a file. Cancel or
        // close returns false to Save.
        if (result == true) {
            outputfilename = SaveFileDialog1.FileName;
            outputfilenamepart = outputfilename;

            AnalysisReportExporter.outputStream = File.Create(outputfilenamepart);

            if (AnalysisReportExporter.outputStream != null) {
			    AnalysisReportExporter.outputWriter = new StreamWriter(AnalysisReportExporter.outputStream);
                created = true;
            }
        }
        return created;
    }
}
