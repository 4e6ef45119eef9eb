internal static partial class LookupTable
{
    /// <summary>
    /// None is the only kind, and every entry uses it.
    /// </summary>
    public enum EntryKind
    {
        None
    }

    /// <summary>A PJL INFO category.</summary>
    private sealed class TableEntry
    {
        private readonly EntryKind kind;
        private readonly string name;

        public TableEntry(EntryKind kind, string name)
        {
            this.kind = kind;
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public EntryKind GetKind()
        {
            return kind;
        }
    }
}
