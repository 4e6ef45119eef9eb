/// <summary>The PML data types, and how a value of each is shown.</summary>
internal static class ValueFormatter
{
    /// <summary>How a value is shown; the PML data-type codes cast to the
    /// first nine.</summary>
    public enum ValueKind
    {
        ObjectId = 0,
        Enumeration = 1,
        Integer = 2,
        Real = 3,
        Text = 4,
        Binary = 5,
        Character = 6,
        Terminator = 7,
        Opaque = 8,
        NotApplicable = 9,
        PackedCode = 10
    }

    private static readonly string[] names =
    {
        "object identifier", "enumeration", "signed integer", "real", "string",
        "binary", "error code", "null value", "collection"
    };

    /// <summary>The name of a PML data type code.</summary>
    public static bool Format(byte typeCode, ref string description)
    {
        if (typeCode < names.Length)
        {
            description = "type: " + names[typeCode];
            return true;
        }

        description = "type: *** unknown (" + typeCode + ") ***";
        return false;
    }
}
