/*
 * Stores and restores per-user settings under the application's registry key in HKEY_CURRENT_USER.
 * The last used folder and a stored index sit in one subkey, and the paper, orientation, plex,
 * macro flag and tray selections sit in a 'Supplies_' subkey for each name. Every method opens
 * keys with CreateSubKey, so loading also creates missing keys. SaveSettings packs the trays into
 * a byte array, most significant bit first, and LoadSettings unpacks them the same way.
 */
using System;
using Microsoft.Win32;

/// <summary>Helper class to store/retrieve settings values to/from Registry.</summary>
internal static class TrayMapSettings {
    // Helper class to store/retrieve settings values to/from Registry.
    static string userProfile = System.Environment.GetEnvironmentVariable("USERPROFILE");

    /// <summary>Retrieve path of last used folder</summary>
    public static void LoadLastFolder(ref string path) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                // Falls back to the Desktop folder under USERPROFILE when no value is stored.
                path = (string)lastfolderkey.GetValue("path_to_last_folder", userProfile + "\\Desktop");
            }
        }
    }
    /// <summary>Retrieve last stored number</summary>
    public static void LoadPdlIndex(ref int pdl_index) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                // The cast expects a DWORD value, which is what SavePdlIndex writes. It gives 0
                // when nothing is stored.
                pdl_index = (int)lastfolderkey.GetValue("etype", 0);
            }
        }
    }
    
    /// <summary>Retrieve settings stored under the given key</summary>
    public static void LoadSettings(string pdl_name,ref int paper_size,ref int paper_type,ref int orientation,ref int plex_mode,ref bool form_as_macro,int max_tray,ref bool[] trays) {
        Microsoft.Win32.RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\");
        byte[] stored_trays;
        using (RegistryKey trays_key = newkey.CreateSubKey("Supplies_" + pdl_name)) {
            paper_size   = (int)trays_key.GetValue("machinevalues", 0);
            paper_type   = (int)trays_key.GetValue("currentvalues", 0);
            orientation        = (int)trays_key.GetValue("radius", 0);
            plex_mode         = (int)trays_key.GetValue("wraps", 0);
            // Any non-zero value means true, and so does a missing value, which defaults to 1.
            int flag      = (int)trays_key.GetValue("ismonochrome", 1);
            if (flag == 0) { form_as_macro = false; } else { form_as_macro = true; }
            stored_trays=(byte[])trays_key.GetValue("supplystartcheck");
        }
        int stored_length;
        if (stored_trays == null) {
            stored_length = 0;
        } else {
            stored_length = stored_trays.Length;
        }
        // Tray k is bit 7-(k mod 8) of byte k/8, so tray 0 is mask 0x80 of byte 0 and tray 9 is
        // mask 0x40 of byte 1. Only trays up to max_tray, and no further than the stored bits
        // reach, are read. Two stored bytes cover trays 0–15.
        if (stored_length>0) {
            int last_tray=stored_length*8-1;
            if (last_tray>max_tray) { last_tray=max_tray; }  
            for (int k=0;k<=last_tray;k++) {
                int m=k/8;
                int l=(k-8*m);
                if ((stored_trays[m] & (1<<(7-l)))!=0) {
                    // This only sets entries, so a clear bit leaves the caller's value as it was.
                    // trays should therefore arrive preset and hold at least last_tray+1 entries.
                    trays[k]=true;
                }
            }                               
        }
        // newkey is not in a using block, so it is closed here by hand.
        newkey.Close();
    }

    /// <summary>Store last path used</summary>
    public static void SaveLastFolder(string path) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                // A null path leaves the stored value unchanged.
                if (path != null) {
                    lastfolderkey.SetValue("path_to_last_folder", path, Microsoft.Win32.RegistryValueKind.String);
                }
            }
        }
    }

    /// <summary>Store number</summary>
    public static void SavePdlIndex(int pdl_index) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                lastfolderkey.SetValue("etype", pdl_index, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
    }

    /// <summary>Store settings under the given key</summary>
    public static void SaveSettings(string pdl_name,int paper_size,int paper_type,int orientation,int plex_mode,bool form_as_macro,int max_tray,bool[] trays) {
        Microsoft.Win32.RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\");
        string key = "Supplies_" + pdl_name;
        // For a non-negative max_tray the test always adds one, giving max_tray/8+1 bytes. A
        // max_tray of 7 needs 1 byte, and 9 needs 2.
        int bytesrequired=max_tray/8;
        if (max_tray>=(8*bytesrequired)) { bytesrequired=bytesrequired+1; }
        int i;
        byte[] tray_bits = new byte[bytesrequired];
        for (i=0;i<bytesrequired;i++) {
            tray_bits[i]=0;
        }
        // trays must hold at least max_tray+1 entries. Each true entry sets its bit in the layout
        // that LoadSettings reads.
        for (i=0;i<=max_tray;i++) {
            if (trays[i]==true) {
                int m=i/8;
                int l=(i-8*m);
                tray_bits[m]|=(byte)(1<<(7-l));
            }
        }
        using (RegistryKey trays_key = newkey.CreateSubKey(key)) {
            trays_key.SetValue("machinevalues", paper_size, Microsoft.Win32.RegistryValueKind.DWord);   
            trays_key.SetValue("currentvalues", paper_type, Microsoft.Win32.RegistryValueKind.DWord);   
            trays_key.SetValue("radius", orientation, Microsoft.Win32.RegistryValueKind.DWord);   
            trays_key.SetValue("wraps", plex_mode, Microsoft.Win32.RegistryValueKind.DWord);   
            // The flag is stored as a DWORD of 1 or 0 so that LoadSettings can cast it back to an
            // int.
            if (form_as_macro) {
                trays_key.SetValue("ismonochrome", 1, Microsoft.Win32.RegistryValueKind.DWord);
            } else {
                trays_key.SetValue("ismonochrome", 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
            trays_key.SetValue("supplystartcheck", tray_bits, Microsoft.Win32.RegistryValueKind.Binary);
        }
        newkey.Close();
    }
}
