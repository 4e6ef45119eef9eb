using System.Collections.Generic;

/// <summary>The PML outcomes (the status byte of a reply, and the value of
/// an error code).</summary>
internal static class CharFormatter
{
    private static readonly Dictionary<byte, string> outcomes = new Dictionary<byte, string>
    {
        { 0x00, "OK" },
        { 0x01, "OK, end of supported objects" },
        { 0x02, "OK, nearest legal value substituted" },
        { 0x80, "unknown request" },
        { 0x81, "buffer overflow" },
        { 0x82, "command execution error" },
        { 0x83, "unknown object identifier" },
        { 0x84, "object does not support the requested action" },
        { 0x85, "invalid or unsupported value" },
        { 0x86, "past end of supported objects" },
        { 0x87, "action cannot be performed now" },
        { 0x88, "syntax error" }
    };

    /// <summary>The meaning of a PML outcome byte.</summary>
    public static bool Format(byte outcome, ref string description)
    {
        string name;

        if (outcomes.TryGetValue(outcome, out name))
        {
            description = "outcome: " + name;
            return true;
        }

        description = "outcome: *** unknown (0x" + outcome.ToString("x2") + ") ***";
        return false;
    }
}
