/// <summary>The PCL paper sources (trays).</summary>
internal static class bb
{
    /// <summary>The highest PCL paper source id.</summary>
    public static int ue()
    {
        return 69;
    }

    /// <summary>The id that stands for no tray chosen.</summary>
    public static int ug()
    {
        return -1;
    }
}
