/*
 * Keeps a print-file name and two sets of overlay options in the per-user registry, each in its
 * own subkey. Each Load method fills ref parameters and falls back to defaults, which are either a
 * folder from an environment variable plus a StringTable suffix, or plain StringTable text. Each
 * Save method writes the same value names back, skipping null strings and storing bools as DWORD 1
 * or 0. Keys are created when missing and closed before each method returns.
 */
using System;
using Microsoft.Win32;

internal static class UserSettings
{
    /// <summary>
    /// Resolved once, when the class is first used. An unset variable makes each default path just
    /// its StringTable suffix.
    /// </summary>
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    public static void LoadPrintFile(ref string fileName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey = 
            rootKey.CreateSubKey(StringTable.GetString(-207238885)))
        {
            // When the value is absent, the default is the environment folder followed by a
            // StringTable file name.
            fileName = (string)subKey.GetValue(StringTable.GetString(-207238909), 
                    (defaultFolder + StringTable.GetString(-207238793)));
        }
        rootKey.Close();
    }

    public static void LoadPclOptions(ref string overlayFile, 
                   ref bool encapsulate, 
                   ref bool restoreCursor, 
                   ref int macroId)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        int flag;

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.GetString(-207238829)))
        {
            // Both option subkeys use the same overlay value name, but each has its own default
            // suffix.
            overlayFile = (string)subKey.GetValue(StringTable.GetString(-207238724), 
                    (defaultFolder + StringTable.GetString(-207238746)));
            
            // An absent macro number defaults to 101.
            macroId = (int)subKey.GetValue(StringTable.GetString(-207238784), 101);

            // An absent flag defaults to 1, so restoreCursor and encapsulate start out true. Any
            // nonzero stored value reads as true.
            flag = (int)subKey.GetValue(StringTable.GetString(-207238670), 1);
            if (flag == 0)
            {
                restoreCursor = false;
            }
            else
            {
                restoreCursor = true;
            }

            flag = (int)subKey.GetValue(StringTable.GetString(-207238683), 1);
            if (flag == 0)
            {
                encapsulate = false;
            }
            else
            {
                encapsulate = true;
            }
        }
        rootKey.Close();
    }

    public static void LoadPclxlOptions(ref string overlayFile,
                   ref bool encapsulate,
                   ref bool restoreCursor,
                   ref string streamName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        int flag;

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.GetString(-207238707)))
        {
            overlayFile = (string)subKey.GetValue(StringTable.GetString(-207238724),
                    (defaultFolder + StringTable.GetString(-207239122)));

            // Unlike the file defaults, the stream name default is plain StringTable text with no
            // folder prefix.
            streamName = (string)subKey.GetValue(StringTable.GetString(-207267199),
                    StringTable.GetString(-207239160));

            flag = (int)subKey.GetValue(StringTable.GetString(-207238670), 1);
            if (flag == 0)
            {
                restoreCursor = false;
            }
            else
            {
                restoreCursor = true;
            }

            // This encapsulate flag uses a different value name from the one LoadPclOptions reads,
            // as well as a different subkey.
            flag = (int)subKey.GetValue(StringTable.GetString(-207239047), 1);
            if (flag == 0)
            {
                encapsulate = false;
            }
            else
            {
                encapsulate = true;
            }
        }
        rootKey.Close();
    }

    public static void SavePrintFile(string fileName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey = 
            rootKey.CreateSubKey(StringTable.GetString(-207238885)))
        {
            // A null name leaves the stored value unchanged.
            if (fileName != null)
            {
                subKey.SetValue(StringTable.GetString(-207238909), fileName,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SavePclOptions(string overlayFile,
                   bool encapsulate,
                   bool restoreCursor,
                   int macroId)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.GetString(-207238829)))
        {
            // A null overlay name is skipped, while the macro number and both flags are always
            // written.
            if (overlayFile != null)
            {
                subKey.SetValue(StringTable.GetString(-207238724), overlayFile,
                        RegistryValueKind.String);
            }

            subKey.SetValue(StringTable.GetString(-207238784), macroId,
                    RegistryValueKind.DWord);

            // Written as 1 or 0 so that the zero test in LoadPclOptions reads the bool back
            // correctly.
            if (restoreCursor)
            {
                subKey.SetValue(StringTable.GetString(-207238670), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.GetString(-207238670), 0,
                    RegistryValueKind.DWord);
            }

            if (encapsulate)
            {
                subKey.SetValue(StringTable.GetString(-207238683), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.GetString(-207238683), 0,
                    RegistryValueKind.DWord);
            }
        }
        rootKey.Close();
    }

    public static void SavePclxlOptions(string overlayFile,
                   bool encapsulate,
                   bool restoreCursor,
                   string streamName)
    {
        RegistryKey rootKey = 
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey = 
                  rootKey.CreateSubKey(StringTable.GetString(-207238707)))
        {
            // A null overlay name is skipped, while both flags are always written.
            if (overlayFile != null)
            {
                subKey.SetValue(StringTable.GetString(-207238724), overlayFile,
                        RegistryValueKind.String);
            }

            if (restoreCursor)
            {
                subKey.SetValue(StringTable.GetString(-207238670), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.GetString(-207238670), 0,
                    RegistryValueKind.DWord);
            }

            if (encapsulate)
            {
                // Uses the same value name that LoadPclxlOptions reads, not the one used by the
                // PCL subkey.
                subKey.SetValue(StringTable.GetString(-207239047), 1,
                    RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.GetString(-207239047), 0,
                    RegistryValueKind.DWord);
            }

            // A null stream name is skipped, so LoadPclxlOptions returns the earlier stored value,
            // or its default if none was stored.
            if (streamName != null)
            {
                subKey.SetValue(StringTable.GetString(-207267199), streamName,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }
}
