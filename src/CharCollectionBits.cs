/// <summary>The bits of a character complement (in a font header) or of
/// the character requirements (in a symbol set header): the three lowest
/// bits say which index the codes are in (MSL or Unicode), the others stand
/// for collections of characters.</summary>
internal static class CharCollectionBits
{
    public enum BitKind
    {
        Index,
        Collection
    }

    /// <summary>The index of a bit, counted from the lowest.</summary>
    public static int GetIndexForBit(int bit)
    {
        // The index is the bit number itself; no mapping is applied.
        return bit;
    }

    public static BitKind GetBitKind(int index)
    {
        // Bits 0 to 2 are index bits, and every higher bit is a collection.
        return index < 3 ? BitKind.Index : BitKind.Collection;
    }

    public static string GetBitDescMsl(int index)
    {
        return "MSL collection (bit " + index + ")";
    }

    public static string GetBitDescUnicode(int index)
    {
        return "Unicode collection (bit " + index + ")";
    }
}
