/*
 * Keeps a target index and a network endpoint (address and port) in the current user's registry,
 * under a root key named by StringTable with two subkeys: one holds the index, the other the
 * address and port. The load methods fill ref parameters and fall back to defaults for absent
 * values. SaveEndpoint writes both subkeys, so LoadTargetIndex and LoadEndpoint read back what it
 * stored.
 */
using Microsoft.Win32;
using System;

static class TargetSettings {
    /// <summary>
    /// Read once from an environment variable named by StringTable when the class is first used; it
    /// is null if that variable is not set.
    /// </summary>
    private static string defaultFolder = System.Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    public static void LoadTargetIndex(ref int targetIndex) {
        // CreateSubKey opens the key if it exists and creates it otherwise, so even a load leaves
        // the keys in place.
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string keyName = StringTable.GetString(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            // A missing value gives 0; a stored value must be a DWORD, or the int cast throws.
            targetIndex = (int)subKey.GetValue(StringTable.GetString(-207278930), 0);
        }
        rootKey.Close();
    }

    public static void LoadEndpoint(ref string address, ref int port) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string keyName = StringTable.GetString(-207278957);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            address = (string)subKey.GetValue(StringTable.GetString(-207278972), StringTable.GetString(-207278860));
            // The port defaults to 9100 when absent and, like the index, must be stored as a
            // DWORD.
            port = (int)subKey.GetValue(StringTable.GetString(-207278885), 9100);
        }
        rootKey.Close();
    }

    public static void SaveTargetIndex(int targetIndex) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string keyName = StringTable.GetString(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.GetString(-207278930), targetIndex, RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    /// <summary>
    /// Also stores targetIndex under the same subkey and value name as SaveTargetIndex, then the
    /// address as a string and the port as a DWORD in the endpoint subkey.
    /// </summary>
    public static void SaveEndpoint(int targetIndex, string address, int port) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string keyName = StringTable.GetString(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.GetString(-207278930), targetIndex, RegistryValueKind.DWord);
        }
        keyName = StringTable.GetString(-207278957);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.GetString(-207278972), address, RegistryValueKind.String);
            subKey.SetValue(StringTable.GetString(-207278885), port, RegistryValueKind.DWord);
        }
        rootKey.Close();
    }
}
