using System;
using Microsoft.Win32;

internal static class UserSettings
{
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadValue(ref string fileName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey = 
            rootKey.CreateSubKey(StringTable.zy(-207238885)))
        {
            fileName = (string)subKey.GetValue(StringTable.zy(-207238909), 
                    (defaultFolder + StringTable.zy(-207238793)));
        }
        rootKey.Close();
    }

    public static void LoadOptions(ref string fileName, 
                   ref bool optionA, 
                   ref bool optionB, 
                   ref int index)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        int flag;

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.zy(-207238829)))
        {
            fileName = (string)subKey.GetValue(StringTable.zy(-207238724), 
                    (defaultFolder + StringTable.zy(-207238746)));
            
            index = (int)subKey.GetValue(StringTable.zy(-207238784), 101);

            flag = (int)subKey.GetValue(StringTable.zy(-207238670), 1);
            if (flag == 0)
            {
                optionB = false;
            }
            else
            {
                optionB = true;
            }

            flag = (int)subKey.GetValue(StringTable.zy(-207238683), 1);
            if (flag == 0)
            {
                optionA = false;
            }
            else
            {
                optionA = true;
            }
        }
        rootKey.Close();
    }

    public static void LoadTextOptions(ref string fileName,
                   ref bool optionA,
                   ref bool optionB,
                   ref string text)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        int flag;

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.zy(-207238707)))
        {
            fileName = (string)subKey.GetValue(StringTable.zy(-207238724),
                    (defaultFolder + StringTable.zy(-207239122)));

            text = (string)subKey.GetValue(StringTable.zy(-207267199),
                    StringTable.zy(-207239160));

            flag = (int)subKey.GetValue(StringTable.zy(-207238670), 1);
            if (flag == 0)
            {
                optionB = false;
            }
            else
            {
                optionB = true;
            }

            flag = (int)subKey.GetValue(StringTable.zy(-207239047), 1);
            if (flag == 0)
            {
                optionA = false;
            }
            else
            {
                optionA = true;
            }
        }
        rootKey.Close();
    }

    public static void SaveValue(string fileName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey = 
            rootKey.CreateSubKey(StringTable.zy(-207238885)))
        {
            if (fileName != null)
            {
                subKey.SetValue(StringTable.zy(-207238909), fileName,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SaveOptions(string fileName,
                   bool optionA,
                   bool optionB,
                   int index)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.zy(-207238829)))
        {
            if (fileName != null)
            {
                subKey.SetValue(StringTable.zy(-207238724), fileName,
                        RegistryValueKind.String);
            }

            subKey.SetValue(StringTable.zy(-207238784), index,
                    RegistryValueKind.DWord);

            if (optionB)
            {
                subKey.SetValue(StringTable.zy(-207238670), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.zy(-207238670), 0,
                    RegistryValueKind.DWord);
            }

            if (optionA)
            {
                subKey.SetValue(StringTable.zy(-207238683), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.zy(-207238683), 0,
                    RegistryValueKind.DWord);
            }
        }
        rootKey.Close();
    }

    public static void SaveTextOptions(string fileName,
                   bool optionA,
                   bool optionB,
                   string text)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.zy(-207238707)))
        {
            if (fileName != null)
            {
                subKey.SetValue(StringTable.zy(-207238724), fileName,
                        RegistryValueKind.String);
            }

            if (optionB)
            {
                subKey.SetValue(StringTable.zy(-207238670), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.zy(-207238670), 0,
                    RegistryValueKind.DWord);
            }

            if (optionA)
            {
                subKey.SetValue(StringTable.zy(-207239047), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.zy(-207239047), 0,
                    RegistryValueKind.DWord);
            }

            if (text != null)
            {
                subKey.SetValue(StringTable.zy(-207267199), text,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }
}
