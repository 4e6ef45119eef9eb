using System.Collections.Generic;

/// <summary>The PJL commands, and those that a status readback sends.</summary>
internal static class TextHelper
{
    /// <summary>The readback commands; None writes nothing.</summary>
    public enum ReadbackCommand
    {
        None,
        Info,
        Inquire,
        Dinquire
    }

    /// <summary>What a readback command is followed by: an INFO category,
    /// or a variable.</summary>
    public enum ArgumentKind
    {
        Indexed,
        Variable
    }

    public static ArgumentKind GetArgumentKind(ReadbackCommand command)
    {
        // Only Info is followed by an indexed category; None, Inquire and Dinquire all count as
        // Variable.
        return command == ReadbackCommand.Info ? ArgumentKind.Indexed : ArgumentKind.Variable;
    }

    /// <summary>The command's name.</summary>
    public static string GetName(ReadbackCommand command)
    {
        // The enum name upper-cased, e.g. Dinquire gives DINQUIRE, which matches a key in
        // commands; None gives NONE, which does not.
        return command.ToString().ToUpperInvariant();
    }

    /// <summary>The name under which the command-less line "@PJL" is kept.</summary>
    public const string NullCommand = "";

    /// <summary>
    /// Keys are upper case and compared case-sensitively, so callers must upper-case the command
    /// before LookupPjlCommand.
    /// </summary>
    private static readonly Dictionary<string, string> commands = new Dictionary<string, string>
    {
        { NullCommand, "Null command" },
        { "COMMENT", "Comment" },
        { "DEFAULT", "Set a default value" },
        { "DINQUIRE", "Ask for a default value" },
        { "DMCMD", "Device management command (PML request)" },
        { "DMINFO", "Device management information (PML request)" },
        { "ECHO", "Echo" },
        { "ENTER", "Enter a printer language" },
        { "EOJ", "End of job" },
        { "FSAPPEND", "File system: append to a file" },
        { "FSDELETE", "File system: delete a file" },
        { "FSDIRLIST", "File system: list a directory" },
        { "FSDOWNLOAD", "File system: download a file" },
        { "FSINIT", "File system: initialise a volume" },
        { "FSMKDIR", "File system: make a directory" },
        { "FSQUERY", "File system: query an entry" },
        { "FSUPLOAD", "File system: upload a file" },
        { "INFO", "Ask for information" },
        { "INITIALIZE", "Reset the defaults to the factory values" },
        { "INQUIRE", "Ask for a current value" },
        { "JOB", "Start of job" },
        { "OPMSG", "Operator message" },
        { "RDYMSG", "Ready message" },
        { "RESET", "Reset the current values to the defaults" },
        { "SET", "Set a current value" },
        { "STMSG", "Status message" },
        { "USTATUS", "Unsolicited status" },
        { "USTATUSOFF", "Turn off unsolicited status" }
    };

    /// <summary>Looks up a PJL command (upper case).</summary>
    public static bool LookupPjlCommand(string command, ref string description, int level)
    {
        // command must not be null, since Dictionary throws on a null key; an unknown command
        // gives false and an empty description, never null.
        if (commands.TryGetValue(command, out description))
            return true;

        description = string.Empty;
        return false;
    }
}
