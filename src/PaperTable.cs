/// <summary>The paper sizes: name, PCL page size id, PCL XL media size, and
/// the size in 1/600 inch (short edge, long edge).</summary>
internal static class PaperTable
{
    /// <summary>
    /// One entry per supported size. Edges are stored without an orientation, and the scaling
    /// methods pick which edge applies.
    /// </summary>
    private sealed class Paper
    {
        public string Name;
        public ushort PclId;
        public byte PclxlId;
        public ushort ShortEdge;
        public ushort LongEdge;

        public Paper(string name, ushort pclId, byte pclxlId, ushort shortEdge, ushort longEdge)
        {
            Name = name;
            PclId = pclId;
            PclxlId = pclxlId;
            ShortEdge = shortEdge;
            LongEdge = longEdge;
        }
    }

    /// <summary>
    /// Array positions are the indexes callers pass to every public method. Nothing checks them, so
    /// an index outside 0 to GetCount() - 1 throws IndexOutOfRangeException.
    /// </summary>
    private static readonly Paper[] papers =
    {
        new Paper("Letter", 2, 0, 5100, 6600),
        new Paper("Legal", 3, 1, 5100, 8400),
        new Paper("A4", 26, 2, 4960, 7014),
        new Paper("Executive", 1, 3, 4350, 6300),
        new Paper("Ledger", 6, 4, 6600, 10200),
        new Paper("A3", 27, 5, 7014, 9920),
        new Paper("COM-10 Envelope", 81, 6, 2475, 5700),
        new Paper("Monarch Envelope", 80, 7, 2325, 4500),
        new Paper("C5 Envelope", 91, 8, 3827, 5409),
        new Paper("DL Envelope", 90, 9, 2598, 5197),
        new Paper("JIS B4", 46, 10, 6071, 8598),
        new Paper("JIS B5", 45, 11, 4299, 6071),
        new Paper("B5 Envelope", 100, 12, 4157, 5906),
        new Paper("Japanese Postcard", 71, 14, 2362, 3496),
        new Paper("Double Japanese Postcard", 72, 15, 3496, 4724),
        new Paper("A5", 25, 16, 3496, 4960),
        new Paper("A6", 24, 17, 2480, 3496)
    };

    /// <summary>The logical page's offset from the paper's edge, in 1/600
    /// inch: 1/4 inch in the portrait orientations, 1/5 inch in the
    /// landscape ones.</summary>
    private const ushort PortraitOffset = 150;
    private const ushort LandscapeOffset = 120;

    public static int GetCount()
    {
        return papers.Length;
    }

    public static string GetCode(int index)
    {
        return papers[index].Name;
    }

    public static ushort GetPclId(int index)
    {
        return papers[index].PclId;
    }

    public static byte GetSlot(int index)
    {
        return papers[index].PclxlId;
    }

    /// <summary>
    /// The product is computed in int, so the multiply cannot overflow. The cast to ushort wraps
    /// once the result passes 65535, e.g. Ledger's 10200 from 3856 dpi up. Division truncates: A4's
    /// 7014 gives 3507 at 300 dpi and 1169 at 100 dpi.
    /// </summary>
    private static ushort Scale(ushort value, ushort resolution)
    {
        return (ushort)(value * resolution / 600);
    }

    /// <summary>
    /// Both landscape orientations swap the edges; every other unit is treated as portrait.
    /// </summary>
    private static bool Across(FontMetrics.MeasureUnit unit)
    {
        return unit == FontMetrics.MeasureUnit.Landscape || unit == FontMetrics.MeasureUnit.ReverseLandscape;
    }

    /// <summary>The page's extent down the page in the orientation.</summary>
    public static ushort ScaleWidthByMode(int index, ushort resolution, FontMetrics.MeasureUnit unit)
    {
        // A landscape unit takes the short edge, any other unit the long edge; Letter at 300 dpi
        // gives 2550 or 3300.
        return Scale(Across(unit) ? papers[index].ShortEdge : papers[index].LongEdge, resolution);
    }

    /// <summary>The page's extent across the page in the orientation.</summary>
    public static ushort ScaleHeightByMode(int index, ushort resolution, FontMetrics.MeasureUnit unit)
    {
        return Scale(Across(unit) ? papers[index].LongEdge : papers[index].ShortEdge, resolution);
    }

    /// <summary>The logical page's offset from the left edge in the
    /// orientation.</summary>
    public static ushort ScaleYByMode(int index, ushort resolution, FontMetrics.MeasureUnit unit)
    {
        // At 300 dpi this is 75 in portrait and 60 in landscape.
        return Scale(Across(unit) ? LandscapeOffset : PortraitOffset, resolution);
    }
}
