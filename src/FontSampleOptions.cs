/// <summary>Font sample options kept by AppSettingsRegistry.</summary>
internal static class FontSampleOptions
{
    /// <summary>The font variant.</summary>
    public enum FontVariant
    {
        /// <summary>
        /// Member order fixes the values, 0 to 3.
        /// </summary>
        Regular,
        Italic,
        Bold,
        BoldItalic
    }
}
