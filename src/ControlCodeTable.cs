/*
 * Maps the control bytes that act in PCL and HP-GL/2 text to a mnemonic and a description, and
 * marks form feed for replacement.
 */
using System.Collections.Generic;

/// <summary>The control codes that act in PCL and HP-GL/2 text.</summary>
internal static class ControlCodeTable
{
    private static readonly Dictionary<byte, string[]> entries = new Dictionary<byte, string[]>
    {
        { 0x08, new[] { "<BS>", "Backspace" } },
        { 0x09, new[] { "<HT>", "Horizontal tab" } },
        { 0x0a, new[] { "<LF>", "Line feed" } },
        { 0x0c, new[] { "<FF>", "Form feed" } },
        { 0x0d, new[] { "<CR>", "Carriage return" } },
        { 0x0e, new[] { "<SO>", "Shift out: secondary font" } },
        { 0x0f, new[] { "<SI>", "Shift in: primary font" } }
    };

    /// <summary>Looks up a control code: its mnemonic and what it does.</summary>
    public static bool LookupCode(int level, byte code, ref bool flag, ref string mnemonic,
        ref Codes.ActionKind action, ref string description)
    {
        string[] entry;

        // flag and action are reset on every call, but mnemonic and description keep the caller's
        // values when the code is not in the table.
        flag = false;
        action = Codes.ActionKind.None;

        if (!entries.TryGetValue(code, out entry))
            return false;

        mnemonic = entry[0];
        description = entry[1];
        // Only form feed (0x0c) gets Replace; every other code keeps None.
        if (code == 0x0c)
            action = Codes.ActionKind.Replace;
        return true;
    }
}
