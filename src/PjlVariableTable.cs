/// <summary>The PJL variables that a readback can ask about, with the
/// personality that each belongs to.</summary>
internal static class eh
{
    /// <summary>Primary: a general PJL variable; Secondary: a PCL one;
    /// Tertiary: a PostScript one.</summary>
    public enum eo
    {
        Primary,
        Secondary,
        Tertiary
    }

    private static readonly string[] names =
    {
        "COPIES", "PAPER", "ORIENTATION", "FORMLINES", "RESOLUTION", "DUPLEX", "BINDING",
        "MANUALFEED", "ECONOMODE", "TIMEOUT", "PERSONALITY", "LANG",
        "FONTSOURCE", "FONTNUMBER", "PITCH", "PTSIZE", "SYMSET",
        "PRTPSERRS"
    };

    public static int adc()
    {
        return names.Length;
    }

    public static string adc(int index)
    {
        return names[index];
    }

    public static eo bmk(int index)
    {
        return index < 12 ? eo.Primary : index < 17 ? eo.Secondary : eo.Tertiary;
    }
}
