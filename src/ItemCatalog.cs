/// <summary>The PCL status readback entities: what ESC*s#I asks about,
/// and the free memory request (ESC*s#M), which takes no location.</summary>
internal static class ItemCatalog
{
    public enum ItemKind
    {
        Entity,
        Command
    }

    private static readonly string[] names = { "Font", "Macro", "User-defined pattern", "Symbol set", "Font (extended)", "Free memory" };
    /// <summary>
    /// Parallel to names by index. Free memory repeats "1", so only its position tells it apart
    /// from Macro.
    /// </summary>
    private static readonly string[] values = { "0", "1", "2", "3", "4", "1" };

    public static int GetCount()
    {
        return values.Length;
    }

    /// <summary>The value written for the entity.</summary>
    public static string GetValue(int index)
    {
        return values[index];
    }

    public static ItemKind GetKind(int index)
    {
        // Only the last entry is a Command, so Free memory must stay last in both arrays.
        return index == values.Length - 1 ? ItemKind.Command : ItemKind.Entity;
    }

    public static string GetName(int index)
    {
        return names[index];
    }
}
