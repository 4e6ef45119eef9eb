using System;
using System.IO;

/// <summary>The program's start: one command a tool.</summary>
internal static class Program
{
    private const string Usage =
        "PCL Paraphernalia: tools for printer languages\n" +
        "usage: PCLParaphernalia <command> [arguments]\n" +
        "  send <print file> [printer address] [port]\n";

    [STAThread]
    static int Main(string[] args)
    {
        string command = args.Length > 0 ? args[0] : string.Empty;

        switch (command)
        {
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
