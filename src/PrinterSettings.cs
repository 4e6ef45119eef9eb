/*
 * Stores the output file name, the PDL index and per-PDL page options in the per-user registry,
 * under the same root key the other settings classes use. Page options live in a subkey named by a
 * StringTable prefix followed by pdlName, so each PDL keeps its own paper size, paper type,
 * orientation, plex mode and macro flag. Each method creates any missing key, reads or writes, and
 * closes both keys. Load methods fill ref parameters and use defaults for absent values.
 */
using System;
using Microsoft.Win32;

internal static class PrinterSettings
{
    /// <summary>
    /// Resolved once per class. An unset variable leaves only the StringTable suffix in the default
    /// output path.
    /// </summary>
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    public static void LoadOutputFile(ref string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240390)))
        {
            // The value name matches the output-file value in AppSettings, but it sits in a
            // different subkey, so the two are stored separately.
            fileName = (string)subKey.GetValue(StringTable.GetString(-207234683),
                (defaultFolder + StringTable.GetString(-207240404)));
        }
        rootKey.Close();
    }

    public static void LoadPdlIndex(ref int pdlIndex)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240390)))
        {
            // Defaults to 0 when absent. The cast needs a DWORD, which is what SavePdlIndex
            // writes.
            pdlIndex = (int)subKey.GetValue(StringTable.GetString(-207234615), 0);
        }
        rootKey.Close();
    }

    public static void LoadPageOptions(string pdlName, ref int paperSize, ref int paperType, 
        ref int orientation, ref int plexMode, ref bool formAsMacro)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        // Distinct pdlName values address distinct subkeys. Passing the same name to
        // SavePageOptions reaches the same options.
        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240435) + pdlName))
        {
            int flag;

            paperSize = (int)subKey.GetValue(StringTable.GetString(-207235037), 0);
            paperType = (int)subKey.GetValue(StringTable.GetString(-207235051), 0);
            orientation = (int)subKey.GetValue(StringTable.GetString(-207234951), 0);
            plexMode = (int)subKey.GetValue(StringTable.GetString(-207240332), 0);

            // An absent flag defaults to 1, so formAsMacro stays true until false has been saved.
            // Any nonzero stored value also reads as true.
            flag = (int)subKey.GetValue(StringTable.GetString(-207234980), 1);
            if (flag == 0)
            {
                formAsMacro = false;
            }
            else
            {
                formAsMacro = true;
            }
        }
        rootKey.Close();
    }

    public static void SaveOutputFile(string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240390)))
        {
            // A null name leaves the stored value unchanged.
            if (fileName != null)
            {
                subKey.SetValue(StringTable.GetString(-207234683), fileName, 
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SavePdlIndex(int pdlIndex)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240390)))
        {
            subKey.SetValue(StringTable.GetString(-207234615), pdlIndex, 
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    public static void SavePageOptions(string pdlName, int paperSize, int paperType, 
        int orientation, int plexMode, bool formAsMacro)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207240435) + pdlName))
        {
            subKey.SetValue(StringTable.GetString(-207235037), paperSize, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207235051), paperType, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207234951), orientation, 
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207240332), plexMode, 
                    RegistryValueKind.DWord);

            // The bool is stored as DWORD 1 or 0, which matches the zero test in LoadPageOptions.
            if (formAsMacro)
            {
                subKey.SetValue(StringTable.GetString(-207234980), 1, 
                        RegistryValueKind.DWord);
            }
            else
            {
                subKey.SetValue(StringTable.GetString(-207234980), 0, 
                        RegistryValueKind.DWord);
            }
        }
        rootKey.Close();
    }
}
