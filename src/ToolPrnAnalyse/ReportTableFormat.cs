namespace PCLParaphernalia.ToolPrnAnalyse
{
    /// <summary>The layouts in which AnalysisReportExporter writes a table: the
    /// report (offset, type, sequence, description), the counts (level,
    /// item, count), and a five-column layout.</summary>
    public enum ReportTableFormat
    {
        /// <summary>
        /// The order of the members fixes their values, 0 to 2, so reordering changes any stored or
        /// compared number.
        /// </summary>
        PC,
        PU,
        PS
    }
}
