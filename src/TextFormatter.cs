/// <summary>The PCL status readback location types (ESC*s#T).</summary>
internal static class TextFormatter
{
    /// <summary>
    /// Parallel to values: the name at index i describes values[i], so both arrays keep the same
    /// length and order.
    /// </summary>
    private static readonly string[] names = { "Currently selected", "All locations", "Internal", "Downloaded", "Cartridge", "User-installed ROM" };
    private static readonly string[] values = { "1", "2", "3", "4", "5", "7" };

    public static int GetCount()
    {
        return values.Length;
    }

    /// <summary>The value written for the location type.</summary>
    public static string GetValue(int index)
    {
        return values[index];
    }

    public static string GetName(int index)
    {
        return names[index];
    }
}
