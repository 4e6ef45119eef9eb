/// <summary>The PJL variables that a readback can ask about, with the
/// personality that each belongs to.</summary>
internal static class PjlVariableTable
{
    /// <summary>Primary: a general PJL variable; Secondary: a PCL one;
    /// Tertiary: a PostScript one.</summary>
    public enum Personality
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

    public static int GetCount()
    {
        return names.Length;
    }

    public static string GetName(int index)
    {
        return names[index];
    }

    public static Personality GetPersonality(int index)
    {
        // Indexes 0 to 11 are Primary, 12 to 16 Secondary and 17 on Tertiary. Adding a name before
        // index 17 moves later names across these bounds, so the bounds must move with it.
        return index < 12 ? Personality.Primary : index < 17 ? Personality.Secondary : Personality.Tertiary;
    }
}
