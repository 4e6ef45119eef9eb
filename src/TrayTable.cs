/// <summary>The PCL paper sources (trays).</summary>
internal static class TrayTable
{
    /// <summary>The highest PCL paper source id.</summary>
    public static int GetMaxId()
    {
        // Ids 0 to 69 need 70 bits, 9 bytes, in the tray bitmap.
        return 69;
    }

    /// <summary>The id that stands for no tray chosen.</summary>
    public static int GetNoTrayId()
    {
        // Negative, so it lies below every id from zero up.
        return -1;
    }
}
