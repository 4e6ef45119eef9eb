using System;
using System.Data;
using System.IO;

/// <summary>The program's start: one command a tool.</summary>
internal static class Program
{
    private const string Usage =
        "PCL Paraphernalia: tools for printer languages\n" +
        "usage: PCLParaphernalia <command> [arguments]\n" +
        "  analyse <print file> [hex|decimal]\n" +
        "  send <print file> [printer address] [port]\n";

    [STAThread]
    static int Main(string[] args)
    {
        string command = args.Length > 0 ? args[0] : string.Empty;

        switch (command)
        {
            case "analyse": return Analyse(args);
            case "send": return Send(args);
        }

        Console.Error.Write(Usage);
        return 1;
    }

    private static string Arg(string[] args, int index, string value)
    {
        return args.Length > index ? args[index] : value;
    }

    private static int Arg(string[] args, int index, int value)
    {
        return args.Length > index ? int.Parse(args[index]) : value;
    }

    /// <summary>analyse: reports what each sequence, command or operator
    /// in a print file means, with the saved analysis options.</summary>
    private static int Analyse(string[] args)
    {
        if (args.Length < 2)
            return Fail("analyse: no print file given");
        if (!File.Exists(args[1]))
            return Fail("analyse: no such file: " + args[1]);

        ParseOptions options = new ParseOptions();
        for (int i = 2; i < args.Length; i++)
        {
            if (args[i] == "hex" || args[i] == "decimal")
                options.StoreFontType(args[i] == "hex" ? Codes.CellStyle.Hexadecimal : Codes.CellStyle.Decimal, options.IsEnabled());
            else
                return Fail("analyse: unknown option: " + args[i]);
        }

        DataTable table = ReportWriter.NewTable(false);
        bool bad;
        using (FileStream input = File.OpenRead(args[1]))
        {
            if (input.Length == 0)
                return Fail("analyse: the file is empty: " + args[1]);
            bad = new OutputSink(OutputSink.OutputMode.Compatibility).Analyse(input, options, table);
        }
        options.SaveState();

        Console.WriteLine("offsets: " + options.GetMode());
        foreach (DataRow row in table.Rows)
            Console.WriteLine(Columns(row.ItemArray));
        Console.WriteLine(table.Rows.Count + " rows; " + (bad ? "the file holds errors" : "no errors"));
        return 0;
    }

    private static string Columns(object[] values)
    {
        int[] widths = { 12, 24, 20 };
        string line = string.Empty;
        for (int i = 0; i < values.Length; i++)
            line += i < widths.Length ? values[i].ToString().PadRight(widths[i]) + " " : values[i].ToString();
        return line.TrimEnd();
    }

    /// <summary>send: sends a print file to the target printer.</summary>
    private static int Send(string[] args)
    {
        if (args.Length < 2)
            return Fail("send: no print file given");
        if (!File.Exists(args[1]))
            return Fail("send: no such file: " + args[1]);

        int targetIndex = 0, port = 0;
        string address = string.Empty;
        RegistrySettings4.LoadIndex(ref targetIndex);
        RegistrySettings4.LoadEndpoint(ref address, ref port);
        address = Arg(args, 2, address);
        port = Arg(args, 3, port);
        RegistrySettings4.SaveEndpoint(targetIndex, address, port);

        using (BinaryReader reader = new BinaryReader(File.OpenRead(args[1])))
        {
            Console.WriteLine("sending " + args[1] + " (" + reader.BaseStream.Length +
                " bytes) to " + address + ":" + port);
            return Run(() => SocketHelper.SendFile(reader, address, port));
        }
    }

    /// <summary>Runs a step that names WPF types: under Mono such a method
    /// cannot be loaded, which is said and not hidden.</summary>
    private static int Run(Func<int> step)
    {
        try
        {
            return step();
        }
        catch (FileNotFoundException e) when (e.FileName != null && e.FileName.StartsWith("Presentation"))
        {
            return Fail("this step uses WPF (" + e.FileName + "), which does not run here");
        }
    }

    private static int Fail(string message)
    {
        Console.Error.WriteLine(message);
        return 1;
    }
}
