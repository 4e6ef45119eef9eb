internal static partial class CodePageWriter
{
    /// <summary>The kinds of character that DecodeCharacter shows apart.</summary>
    private enum CharClass
    {
        DoubleByte,
        Space,
        Delete,
        Control,
        Undefined,
        Printable,
        /// <summary>
        /// Only codes 128 to 159 when the map is EightBit.
        /// </summary>
        HighControl
    }
}
