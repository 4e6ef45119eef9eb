/// <summary>The page orientations: name, and the code that PCL and PCL XL
/// give each.</summary>
internal static class FontMetrics
{
    public enum MeasureUnit
    {
        Portrait,
        Landscape,
        ReversePortrait,
        ReverseLandscape
    }

    /// <summary>
    /// The names follow the enum order, so one index serves both.
    /// </summary>
    private static readonly string[] names = { "Portrait", "Landscape", "Reverse Portrait", "Reverse Landscape" };

    public static int GetCount()
    {
        return names.Length;
    }

    /// <summary>
    /// An index outside 0 to 3 still casts, giving a value with no member.
    /// </summary>
    public static MeasureUnit GetOrientation(int index)
    {
        return (MeasureUnit)index;
    }

    /// <summary>The orientation's code (ESC&amp;l#O, and the PCL XL
    /// Orientation attribute).</summary>
    public static byte GetCode(int index)
    {
        return (byte)index;
    }

    public static string GetName(int index)
    {
        return names[index];
    }

    public static bool IsLandscape(int index)
    {
        // 1 and 3 are Landscape and Reverse Landscape.
        return index == 1 || index == 3;
    }
}
