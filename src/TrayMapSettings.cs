using System;
using Microsoft.Win32;

/// <summary>Helper class to store/retrieve settings values to/from Registry.</summary>
internal static class RegistrySettings2 {
    // Helper class to store/retrieve settings values to/from Registry.
    static string userProfile = System.Environment.GetEnvironmentVariable("USERPROFILE");

    /// <summary>Retrieve path of last used folder</summary>
    public static void LoadUserValue(ref string path) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                path = (string)lastfolderkey.GetValue("path_to_last_folder", userProfile + "\\Desktop");
            }
        }
    }
    /// <summary>Retrieve last stored number</summary>
    public static void LoadUserNumber(ref int last_equipment_type) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                last_equipment_type = (int)lastfolderkey.GetValue("etype", 0);
            }
        }
    }
    
    /// <summary>Retrieve settings stored under the given key</summary>
    public static void LoadSettings(string equipment_key,ref int machinevals,ref int currentvals,ref int radius,ref int wraps,ref bool ismonochrome,int numsupplies_to_check,ref bool[] suppliescheckbox) {
        Microsoft.Win32.RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\");
        byte[] regsupplystartcheck;
        using (RegistryKey supplieskey = newkey.CreateSubKey("Supplies_" + equipment_key)) {
            machinevals   = (int)supplieskey.GetValue("machinevalues", 0);
            currentvals   = (int)supplieskey.GetValue("currentvalues", 0);
            radius        = (int)supplieskey.GetValue("radius", 0);
            wraps         = (int)supplieskey.GetValue("wraps", 0);
            int intmono      = (int)supplieskey.GetValue("ismonochrome", 1);
            if (intmono == 0) { ismonochrome = false; } else { ismonochrome = true; }
            regsupplystartcheck=(byte[])supplieskey.GetValue("supplystartcheck");
        }
        int checkarraysize;
        if (regsupplystartcheck == null) {
            checkarraysize = 0;
        } else {
            checkarraysize = regsupplystartcheck.Length;
        }
        if (checkarraysize>0) {
            int sarraymaxval=checkarraysize*8-1;
            if (sarraymaxval>numsupplies_to_check) { sarraymaxval=numsupplies_to_check; }  
            for (int k=0;k<=sarraymaxval;k++) {
                int m=k/8;
                int l=(k-8*m);
                if ((regsupplystartcheck[m] & (1<<(7-l)))!=0) {
                    suppliescheckbox[k]=true;
                }
            }                               
        }
        newkey.Close();
    }

    /// <summary>Store last path used</summary>
    public static void SaveUserValue(string path) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                if (path != null) {
                    lastfolderkey.SetValue("path_to_last_folder", (object)path, Microsoft.Win32.RegistryValueKind.String);
                }
            }
        }
    }

    /// <summary>Store number</summary>
    public static void SaveUserNumber(int equipment_type) {
        using (RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\")) {
            using (RegistryKey lastfolderkey = newkey.CreateSubKey("path_to_last_folder")) {
                lastfolderkey.SetValue("etype", equipment_type, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
    }

    /// <summary>Store settings under the given key</summary>
    public static void SaveSettings(string equipment_key,int machinevals,int currentvals,int radius,int wraps,bool ismonochrome,int numsupplies_to_check,bool[] suppliescheckbox) {
        Microsoft.Win32.RegistryKey newkey = Registry.CurrentUser.CreateSubKey("Software\\com.hp.pcl.paraphernalia\\");
        string key = "Supplies_" + equipment_key;
        int copynumsuppliestocheck=numsupplies_to_check;
        int bytesrequired=copynumsuppliestocheck/8;
        if (copynumsuppliestocheck>=(8*bytesrequired)) { bytesrequired=bytesrequired+1; }
        int i;
        byte[] supplystartcheck = new byte[bytesrequired];
        for (i=0;i<bytesrequired;i++) {
            supplystartcheck[i]=0;
        }
        for (i=0;i<=copynumsuppliestocheck;i++) {
            if (suppliescheckbox[i]==true) {
                int m=i/8;
                int l=(i-8*m);
                supplystartcheck[m]|=(byte)(1<<(7-l));
            }
        }
        using (RegistryKey supplieskey = newkey.CreateSubKey(key)) {
            supplieskey.SetValue("machinevalues", machinevals, Microsoft.Win32.RegistryValueKind.DWord);   
            supplieskey.SetValue("currentvalues", currentvals, Microsoft.Win32.RegistryValueKind.DWord);   
            supplieskey.SetValue("radius", radius, Microsoft.Win32.RegistryValueKind.DWord);   
            supplieskey.SetValue("wraps", wraps, Microsoft.Win32.RegistryValueKind.DWord);   
            if (ismonochrome) {
                supplieskey.SetValue("ismonochrome", 1, Microsoft.Win32.RegistryValueKind.DWord);
            } else {
                supplieskey.SetValue("ismonochrome", 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
            supplieskey.SetValue("supplystartcheck", supplystartcheck, Microsoft.Win32.RegistryValueKind.Binary);
        }
        newkey.Close();
    }
}
