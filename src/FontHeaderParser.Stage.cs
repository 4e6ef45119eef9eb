internal sealed partial class FontHeaderParser
{
    /// <summary>The stage that the parse of a font header has reached.</summary>
    private enum ParseState
    {
        DescriptorSize,
        Descriptor,
        Segments,
        Copyright,
        Checksum,
        Complete,
        Invalid,
        /// <summary>
        /// Entered only after Invalid. The header's unread bytes are then dumped raw, possibly
        /// across several calls.
        /// </summary>
        Remainder
    }
}
