/// <summary>The paper types (media types), chosen by name.</summary>
internal static class KindTable
{
    /// <summary>The first entry leaves the paper type unset.</summary>
    public enum EntryKind
    {
        NotSet,
        Named
    }

    private static readonly string[] names =
    {
        "<not set>", "Plain", "Preprinted", "Letterhead", "Transparency", "Prepunched",
        "Labels", "Bond", "Recycled", "Color", "Card Stock", "Rough"
    };

    public static int GetCount()
    {
        return names.Length;
    }

    public static EntryKind GetKind(int index)
    {
        // Index 0 is the "<not set>" placeholder and every later index is a named type, so the
        // placeholder must stay first.
        return index == 0 ? EntryKind.NotSet : EntryKind.Named;
    }

    public static string GetName(int index)
    {
        return names[index];
    }
}
