/*
 * Looks up the byte after ESC in a fixed table of two-character PCL sequences, giving its
 * description, a warning flag for the self-test page, and Replace for printer reset.
 */
using System.Collections.Generic;

/// <summary>The two-character PCL sequences (ESC and one character).</summary>
internal static class EscapeValidator
{
    private static readonly Dictionary<char, string> entries = new Dictionary<char, string>
    {
        { 'E', "Printer reset" },
        { '9', "Clear horizontal margins" },
        { '=', "Half line feed" },
        { 'Y', "Display functions: on" },
        { 'Z', "Display functions: off" },
        { 'z', "Print self-test page" }
    };

    /// <summary>Looks up a two-character sequence.</summary>
    public static bool CheckSimpleSequence(int level, byte seqChar, ref bool flagWarn,
        ref bool flagUnused, ref Codes.ActionKind action, ref string description)
    {
        // Flags and action are cleared up front, so an unknown byte returns them all cleared.
        flagWarn = false;
        flagUnused = false;
        action = Codes.ActionKind.None;

        // The byte is cast to char and matched by value, so 0x45 becomes 'E' and gives "Printer
        // reset". A byte with no entry returns false with the unknown text.
        if (!entries.TryGetValue((char)seqChar, out description))
        {
            description = "*** unknown sequence ***";
            return false;
        }

        flagWarn = seqChar == 'z';     // prints a page of its own
        if (seqChar == 'E')
            action = Codes.ActionKind.Replace;
        return true;
    }
}
