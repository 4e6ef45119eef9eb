using System.Collections.Generic;

/// <summary>The PML actions: requests, and replies (the request with the
/// top bit set).</summary>
internal static class ByteFormatter
{
    private static readonly Dictionary<int, string> actions = new Dictionary<int, string>
    {
        { 0x00, "Get" },
        { 0x01, "GetNext" },
        { 0x02, "BlockGet" },
        { 0x03, "BlockGetNext" },
        { 0x04, "Set" },
        { 0x05, "EnableTrap" },
        { 0x06, "DisableTrap" },
        { 0x18, "Trap" }
    };

    /// <summary>The name of a PML action byte.</summary>
    public static bool Format(byte action, ref string description)
    {
        string name;
        bool reply = action >= 0x80;

        if (actions.TryGetValue(action & 0x7f, out name))
        {
            description = "action: " + name + (reply ? " reply" : " request");
            return true;
        }

        description = "action: *** unknown (0x" + action.ToString("x2") + ") ***";
        return false;
    }
}
