using System;
using Microsoft.Win32;
using Xunit;

/// <summary>Each tool's settings survive a save and a load.</summary>
public class SettingsTests
{
    [Fact]
    public void DefaultsComeBackWhereNothingWasSaved()
    {
        Registry.CurrentUser.DeleteSubKeyTree(StringTable.GetString(-207333890), false);

        string address = null;
        int port = 0, macroId = 0;
        TargetSettings.LoadEndpoint(ref address, ref port);
        Assert.Equal("192.168.1.100", address);
        Assert.Equal(9100, port);

        string file = null;
        bool optionA = false, optionB = false;
        UserSettings.LoadPclOptions(ref file, ref optionA, ref optionB, ref macroId);
        Assert.Equal(101, macroId);
        Assert.True(optionA && optionB);
        Assert.EndsWith("\\Overlay.pcl", file);
    }

    [Fact]
    public void AppSettingsKeepsValues()
    {
        AppSettings.SaveRequest(1, "reply.txt");
        AppSettings.SavePclRequest(3, 4);
        AppSettings.SavePjlRequest(5, 6, 7);
        int n = 0, a = 0, b = 0, c = 0;
        string text = null;
        AppSettings.LoadRequest(ref n, ref text);
        Assert.Equal(new object[] { 1, "reply.txt" }, new object[] { n, text });
        AppSettings.LoadPclRequest(ref a, ref b);
        Assert.Equal(new[] { 3, 4 }, new[] { a, b });
        AppSettings.LoadPjlRequest(ref a, ref b, ref c);
        Assert.Equal(new[] { 5, 6, 7 }, new[] { a, b, c });
    }

    [Fact]
    public void PrinterSettingsKeepsValues()
    {
        PrinterSettings.SavePageOptions("PCLXL", 2, 3, 1, 4, false);
        int a = 0, b = 0, c = 0, d = 0;
        bool flag = true;
        PrinterSettings.LoadPageOptions("PCLXL", ref a, ref b, ref c, ref d, ref flag);
        Assert.Equal(new[] { 2, 3, 1, 4 }, new[] { a, b, c, d });
        Assert.False(flag);
    }

    [Fact]
    public void UserSettingsKeepsValues()
    {
        UserSettings.SavePclxlOptions("a.pxl", false, true, "Form1");
        string file = null, text = null;
        bool optionA = true, optionB = false;
        UserSettings.LoadPclxlOptions(ref file, ref optionA, ref optionB, ref text);
        Assert.Equal(new object[] { "a.pxl", false, true, "Form1" }, new object[] { file, optionA, optionB, text });
    }

    [Fact]
    public void RegistrySettingsKeepsValues()
    {
        RegistrySettings.SaveSevenFlags(true, false, true, false, true, false, true);
        bool[] f = new bool[7];
        RegistrySettings.LoadSevenFlags(ref f[0], ref f[1], ref f[2], ref f[3], ref f[4], ref f[5], ref f[6]);
        Assert.Equal(new[] { true, false, true, false, true, false, true }, f);
    }

    [Fact]
    public void TrayMapSettingsKeepsValues()
    {
        bool[] trays = { true, false, false, true, false, false, false, false, false, true };
        TrayMapSettings.SaveSettings("PCL", 1, 2, 3, 4, false, 9, trays);
        int a = 0, b = 0, c = 0, d = 0;
        bool flag = true;
        bool[] read = new bool[10];
        TrayMapSettings.LoadSettings("PCL", ref a, ref b, ref c, ref d, ref flag, 9, ref read);
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { a, b, c, d });
        Assert.False(flag);
        Assert.Equal(trays, read);
    }

    [Fact]
    public void SymbolSetSettingsKeepsValues()
    {
        SymbolSetSettings.SaveFlags(false, true, true, false, true, 0x1234UL, 7UL, "out");
        bool a = true, b = false, c = false, d = true, e = false;
        ulong x = 0, y = 0;
        string folder = null;
        SymbolSetSettings.LoadFlags(ref a, ref b, ref c, ref d, ref e, ref x, ref y, ref folder);
        Assert.Equal(new[] { false, true, true, false, true }, new[] { a, b, c, d, e });
        Assert.Equal(new object[] { 0x1234UL, 7UL, "out" }, new object[] { x, y, folder });
    }

    [Fact]
    public void TargetSettingsKeepsValues()
    {
        TargetSettings.SaveEndpoint(2, "127.0.0.1", 9101);
        int index = 0, port = 0;
        string address = null;
        TargetSettings.LoadTargetIndex(ref index);
        TargetSettings.LoadEndpoint(ref address, ref port);
        Assert.Equal(new object[] { 2, "127.0.0.1", 9101 }, new object[] { index, address, port });
    }

    [Fact]
    public void SoftFontSettingsKeepsValues()
    {
        SoftFontSettings.SaveFontOptions("font.ttf", 3, false, true, false, 42UL);
        string source = null;
        int directory = 0;
        bool a = true, b = false, c = true;
        ulong record = 0;
        SoftFontSettings.LoadFontOptions(ref source, ref directory, ref a, ref b, ref c, ref record);
        Assert.Equal(new object[] { "font.ttf", 3, false, true, false, 42UL }, new object[] { source, directory, a, b, c, record });
    }

    [Fact]
    public void AppSettingsRegistryKeepsValues()
    {
        AppSettingsRegistry.SaveFontOptions(2, FontSampleOptions.FontVariant.Bold, 12.5, 10.0, 3, 277, "font.sfx");
        int interval = 0, wait = 0;
        FontSampleOptions.FontVariant variant = FontSampleOptions.FontVariant.Regular;
        double size = 0, pitch = 0;
        ushort symbolSet = 0;
        string path = null;
        AppSettingsRegistry.LoadFontOptions(ref interval, ref variant, ref size, ref pitch, ref wait, ref symbolSet, ref path);
        Assert.Equal(new object[] { 2, FontSampleOptions.FontVariant.Bold, 12.5, 10.0, 3, (ushort)277, "font.sfx" },
            new object[] { interval, variant, size, pitch, wait, symbolSet, path });
    }

    [Fact]
    public void LayoutSettingsRegistryKeepsValues()
    {
        LayoutSettingsRegistry.SaveLayoutOptions(1, "l.txt", 600, 1200, 90, 110, -5);
        int duration = 0, dpiX = 0, dpiY = 0, scaleX = 0, scaleY = 0, offset = 0;
        string path = null;
        LayoutSettingsRegistry.LoadLayoutOptions(ref duration, ref path, ref dpiX, ref dpiY, ref scaleX, ref scaleY, ref offset);
        Assert.Equal(new object[] { 1, "l.txt", 600, 1200, 90, 110, -5 },
            new object[] { duration, path, dpiX, dpiY, scaleX, scaleY, offset });
    }
}
