/// <summary>The PCL XL white space bytes.</summary>
internal static class ByteClassifier
{
    public static bool IsWhitespace(byte value)
    {
        return value == 0x00 || (value >= 0x09 && value <= 0x0d) || value == 0x20;
    }

    /// <summary>The name of a white space byte.</summary>
    public static bool CheckTag(byte value, ref string description)
    {
        switch (value)
        {
            case 0x00: description = "<NUL>"; return true;
            case 0x09: description = "<HT>"; return true;
            case 0x0a: description = "<LF>"; return true;
            case 0x0b: description = "<VT>"; return true;
            case 0x0c: description = "<FF>"; return true;
            case 0x0d: description = "<CR>"; return true;
            case 0x20: description = "<SP>"; return true;
        }

        description = string.Empty;
        return false;
    }

    /// <summary>Counts a white space byte at a level of analysis.</summary>
    public static void IncrementStats(byte value, int level)
    {
        string description = string.Empty;
        if (CheckTag(value, ref description))
            AnalysisCounts.Count("White space " + description, level);
    }
}
