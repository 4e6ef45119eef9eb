internal sealed partial class FontDataParser
{
    /// <summary>The stage that the parse of a character download has
    /// reached.</summary>
    private enum ParseState
    {
        /// <summary>
        /// Listed in parse order. Halt writes one row, then Discard skips what is left.
        /// </summary>
        Header,
        DescriptorSize,
        Descriptor,
        SelectData,
        MetricsHeader,
        Data,
        ContinuationData,
        Checksum,
        Complete,
        Halt,
        Discard
    }
}
