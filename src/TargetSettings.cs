using Microsoft.Win32;
using System;

static class RegistrySettings4 {
    private static string tempFolder = System.Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadIndex(ref int index) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string keyName = StringTable.zy(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            index = (int)subKey.GetValue(StringTable.zy(-207278930), 0);
        }
        rootKey.Close();
    }

    public static void LoadEndpoint(ref string name, ref int value) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string keyName = StringTable.zy(-207278957);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            name = (string)subKey.GetValue(StringTable.zy(-207278972), StringTable.zy(-207278860));
            value = (int)subKey.GetValue(StringTable.zy(-207278885), 9100);
        }
        rootKey.Close();
    }

    public static void SaveIndex(int index) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string keyName = StringTable.zy(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.zy(-207278930), index, RegistryValueKind.DWord);
        }
        rootKey.Close();
    }

    public static void SaveEndpoint(int index, string name, int value) {
        RegistryKey rootKey = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string keyName = StringTable.zy(-207278915);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.zy(-207278930), index, RegistryValueKind.DWord);
        }
        keyName = StringTable.zy(-207278957);
        using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) {
            subKey.SetValue(StringTable.zy(-207278972), name, RegistryValueKind.String);
            subKey.SetValue(StringTable.zy(-207278885), value, RegistryValueKind.DWord);
        }
        rootKey.Close();
    }
}
