using System;
using Microsoft.Win32;

internal static class PrinterSettings
{
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadName(ref string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240390)))
        {
            fileName = (string)subKey.GetValue(StringTable.zy(-207234683),
                (defaultFolder + StringTable.zy(-207240404)));
        }
        rootKey.Close();
    }

    public static void LoadNumber(ref int number)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240390)))
        {
            number = (int)subKey.GetValue(StringTable.zy(-207234615), 0);
        }
        rootKey.Close();
    }

    public static void LoadEntry(string name, ref int valueA, ref int valueB, 
        ref int valueC, ref int valueD, ref bool enabled)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240435) + name))
        {
            int flag;

            valueA = (int)subKey.GetValue(StringTable.zy(-207235037), 0);
            valueB = (int)subKey.GetValue(StringTable.zy(-207235051), 0);
            valueC = (int)subKey.GetValue(StringTable.zy(-207234951), 0);
            valueD = (int)subKey.GetValue(StringTable.zy(-207240332), 0);

            flag = (int)subKey.GetValue(StringTable.zy(-207234980), 1);
            if (flag == 0)
            {
                enabled = false;
            }
            else
            {
                enabled = true;
            }
        }
        rootKey.Close();
    }

    public static void SaveName(string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240390)))
        {
            if (fileName != null)
            {
                subKey.SetValue(StringTable.zy(-207234683), fileName, 
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SaveNumber(int number)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240390)))
        {
            subKey.SetValue(StringTable.zy(-207234615), number, 
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    public static void SaveEntry(string name, int valueA, int valueB, 
        int valueC, int valueD, bool enabled)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.zy(-207240435) + name))
        {
            subKey.SetValue(StringTable.zy(-207235037), valueA, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207235051), valueB, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207234951), valueC, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.zy(-207240332), valueD, 
                    RegistryValueKind.DWord);

            if (enabled)
            {
                subKey.SetValue(StringTable.zy(-207234980), 1, 
                        RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.zy(-207234980), 0, 
                        RegistryValueKind.DWord);
            }
        }
        rootKey.Close();
    }
}
