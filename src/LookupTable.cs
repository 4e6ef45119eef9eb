internal static partial class LookupTable
{
	/// <summary>
	/// Keeps a fixed table of eleven entries, each pairing an EntryKind with a name fetched from
	/// StringTable once at type initialization, and answers count, name and kind lookups by
	/// position.
	/// </summary>
	private static TableEntry[] entries = new TableEntry[]
	{
		new TableEntry(EntryKind.None, StringTable.GetString(-207271508)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271515)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271530)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271552)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271426)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271445)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271461)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271478)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271481)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271882)),
		new TableEntry(EntryKind.None, StringTable.GetString(-207271898))
	};

	/// <summary>
	/// Upper bound 10 plus one gives 11; this initializer must stay below entries, which is
	/// otherwise still null when it runs.
	/// </summary>
	private static int entryCount = LookupTable.entries.GetUpperBound(0) + 1;

	public static int GetEntryCount()
	{
		return LookupTable.entryCount;
	}

	/// <summary>
	/// Index must lie in 0 to GetEntryCount() minus 1; anything else throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static string GetEntryName(int index)
	{
		return LookupTable.entries[index].GetName();
	}

	/// <summary>
	/// Every current entry returns EntryKind.None.
	/// </summary>
	public static EntryKind GetEntryKind(int index)
	{
		return LookupTable.entries[index].GetKind();
	}
}
