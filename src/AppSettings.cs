/*
 * Persists a few user choices under a per-user registry key (HKEY_CURRENT_USER). Each Load method
 * is paired with a Save method that uses the same subkey and value names. The output-file name,
 * PDL index and request file share one subkey, while the PCL and PJL request selections each have
 * their own subkey. Every method opens the root key and its subkey with CreateSubKey, reads or
 * writes, then closes both. Load methods return results through ref parameters and fall back to
 * built-in defaults when a value is absent.
 */
using System;
using Microsoft.Win32;

internal static class AppSettings
{
    /// <summary>
    /// Read once, when the class is first used. If the environment variable is unset,
    /// GetEnvironmentVariable returns null and each default path below is just its StringTable
    /// suffix.
    /// </summary>
    private static string defaultFolder = 
        Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    public static void LoadOutputFile(ref string fileName)
    {
        // CreateSubKey opens the key if it exists and creates it otherwise, so loading on a first
        // run leaves empty keys behind instead of failing.
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255241)))
        {
            // GetValue returns the supplied default when the value name is absent, so fileName is
            // always assigned. A stored value that is not a string would make the cast throw.
            fileName = (string)subKey.GetValue(StringTable.GetString(-207234683),
                (defaultFolder + StringTable.GetString(-207255278)));
        }
        rootKey.Close();
    }

    public static void LoadRequest(ref int pdlIndex, ref string requestFile)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255241)))
        {
            // An absent value gives 0. The unboxing cast expects a DWORD, which is what
            // SaveRequest writes.
            pdlIndex = (int)subKey.GetValue(StringTable.GetString(-207234615), 0);
            requestFile = (string)subKey.GetValue(StringTable.GetString(-207240003),
                (defaultFolder + StringTable.GetString(-207255180)));
        }
        rootKey.Close();
    }

    public static void LoadPclRequest(ref int entityType, ref int locationType)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255209)))
        {
            entityType = (int)subKey.GetValue(StringTable.GetString(-207255114), 0);
            locationType = (int)subKey.GetValue(StringTable.GetString(-207255141), 0);
        }
        rootKey.Close();
    }

    public static void LoadPjlRequest(ref int command, ref int category, ref int variable)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255166)))
        {
            command = (int)subKey.GetValue(StringTable.GetString(-207255059), 0);
            category = (int)subKey.GetValue(StringTable.GetString(-207255088), 0);
            variable = (int)subKey.GetValue(StringTable.GetString(-207255098), 0);
        }
        rootKey.Close();
    }

    public static void SaveOutputFile(string fileName)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255241)))
        {
            // A null name is skipped, so the previously stored value stays as it is.
            if (fileName != null)
            {
                subKey.SetValue(StringTable.GetString(-207234683), fileName,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SaveRequest(int pdlIndex, string requestFile)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255241)))
        {
            // Stored as a DWORD so that the (int) cast in LoadRequest can unbox it.
            subKey.SetValue(StringTable.GetString(-207234615), pdlIndex, 
                    RegistryValueKind.DWord);

            if (requestFile != null)
            {
                subKey.SetValue(StringTable.GetString(-207240003), requestFile,
                        RegistryValueKind.String);
            }
        }
        rootKey.Close();
    }

    public static void SavePclRequest(int entityType, int locationType)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255209)))
        {
            // Both selections are always written, matching the two reads in LoadPclRequest that
            // default to 0.
            subKey.SetValue(StringTable.GetString(-207255114), entityType,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207255141), locationType,
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    public static void SavePjlRequest(int command, int category, int variable)
    {
        RegistryKey rootKey =
            Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        using (RegistryKey subKey =
            rootKey.CreateSubKey(StringTable.GetString(-207255166)))
        {
            subKey.SetValue(StringTable.GetString(-207255059), command,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207255088), category,
                    RegistryValueKind.DWord);
            subKey.SetValue(StringTable.GetString(-207255098), variable,
                    RegistryValueKind.DWord);
        }
        rootKey.Close();
    }
}
