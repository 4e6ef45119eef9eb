/// <summary>The plex modes: simplex, and duplex bound on the long or the
/// short edge.</summary>
internal static class FormatTable
{
    private static readonly string[] names = { "Simplex", "Duplex Long Edge", "Duplex Short Edge" };

    public static bool IsDefault(int index)
    {
        // Indices past the table count as simplex.
        return index == 0 || index >= names.Length;
    }

    /// <summary>The PCL XL DuplexPageMode: 0 = horizontal binding (along
    /// the top edge), 1 = vertical binding (along the left edge).</summary>
    public static byte GetCode(int index, bool landscape)
    {
        bool longEdge = index == 1;
        // Example: long edge in portrait gives 1 and in landscape 0; short edge is the reverse.
        return (byte)(longEdge != landscape ? 1 : 0);
    }
}
