using System;
using Microsoft.Win32;

internal static class AppSettings
{
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadValue(ref string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255241)))
        {
            fileName = (string)subKey.GetValue(StringTable.zy(-207234683),
                (defaultFolder + StringTable.zy(-207255278)));
        }
        rootKey.Close();
    }

    public static void LoadIntAndText(ref int number, ref string text)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255241)))
        {
            number = (int)subKey.GetValue(StringTable.zy(-207234615), 0);
            text = (string)subKey.GetValue(StringTable.zy(-207240003),
                (defaultFolder + StringTable.zy(-207255180)));
        }
        rootKey.Close();
    }

    public static void LoadIntPair(ref int first, ref int second)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255209)))
        {
            first = (int)subKey.GetValue(StringTable.zy(-207255114), 0);
            second = (int)subKey.GetValue(StringTable.zy(-207255141), 0);
        }
        rootKey.Close();
    }

    public static void LoadIntTriple(ref int first, ref int second, ref int third)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255166)))
        {
            first = (int)subKey.GetValue(StringTable.zy(-207255059), 0);
            second = (int)subKey.GetValue(StringTable.zy(-207255088), 0);
            third = (int)subKey.GetValue(StringTable.zy(-207255098), 0);
        }
        rootKey.Close();
    }

    public static void SaveValue(string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255241)))
        {
            if (fileName != null)
            {
                subKey.SetValue(StringTable.zy(-207234683), fileName,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SaveIntAndText(int number, string text)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255241)))
        {
            subKey.SetValue(StringTable.zy(-207234615), number, 
                    RegistryValueKind.DWord);

            if (text != null)
            {
                subKey.SetValue(StringTable.zy(-207240003), text,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SaveIntPair(int first, int second)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255209)))
        {
            subKey.SetValue(StringTable.zy(-207255114), first,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207255141), second,
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    public static void SaveIntTriple(int first, int second, int third)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207255166)))
        {
            subKey.SetValue(StringTable.zy(-207255059), first,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207255088), second,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207255098), third,
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }
}
