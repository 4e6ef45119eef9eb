/// <summary>Font sample options kept by AppSettingsRegistry.</summary>
internal static class bf
{
    /// <summary>The font variant.</summary>
    public enum ca
    {
        Regular,
        Italic,
        Bold,
        BoldItalic
    }
}
