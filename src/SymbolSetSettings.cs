/*
 * Reads and writes two groups of per-user settings under a key in HKEY_CURRENT_USER whose path
 * comes from StringTable. LoadSettings and SaveSettings share one subkey and its value names;
 * LoadFlags and SaveFlags share another. Each pair must keep its names and value kinds in step.
 * Every method opens or creates both the parent key and the subkey with CreateSubKey, so a first
 * run works on an empty registry, and missing values fall back to the defaults in the Load
 * methods. Booleans are stored as DWord 0 or 1, and the 64-bit flags as QWord.
 */
using System;
using System.Windows;
using Microsoft.Win32;

// This class handles the saving and retrieval of application settings from the registry.
internal static class SymbolSetSettings
  {// Fields:

#region Fields_(Non_Public)

   // Default folder, taken from an environment variable.
   private static String default_folder = Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

#endregion Fields_(Non_Public)

#region Methods_(Public)

public static void LoadSettings(ref Int32 mode, ref Boolean browse, ref String donor_file)
  {// Function to read the app. specific registry settings.

   // CreateSubKey opens the key if it exists and creates it otherwise.
   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
   String reg_key_user_ex_name = StringTable.GetString(-207253977);
   RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name);

   Int32 temp;

   try
     {
      // Operational mode.
      mode = (Int32)reg_key.GetValue(StringTable.GetString(-207234279), 0);

      // GetValue returns the given default when the value is missing; the cast to Int32 throws if
      // the stored value has another kind.
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207229796), 0);
      // Any nonzero stored value reads as true.
      if (temp == 0)
         browse = false;
      else
         browse = true;

      // Folder.
      donor_file = (String)reg_key.GetValue(StringTable.GetString(-207254013), (default_folder + StringTable.GetString(-207234202)));
     }
   finally
     {// Relase the unmanaged/lock resources if required.
      if (reg_key != null)
         reg_key.Dispose();
     }
   reg_key_user.Close();

   return;
  }
public static void LoadFlags(ref Boolean user_set,
                         ref Boolean default_set,
                         ref Boolean use_set,
                         ref Boolean code_range,
                         ref Boolean code_range_default,
                         ref UInt64 type_flags,
                         ref UInt64 type_flags_default,
                         ref String output_folder)
  {// Procedure to read the second group of registry settings.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
   String reg_key_user_ex_name = StringTable.GetString(-207253904);
   Int32 temp;

   // This subkey is separate from the one LoadSettings reads.
   RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name);
   try
     {// 1.)
      // Defaults for missing values: true for items 1, 2 and 4, false for 3 and 5, 1 and 0 for the
      // two flag words, and default_folder for the output folder.
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207253923), 1);
      if (temp == 0)
         user_set = false;
      else
         user_set = true;

      // 2.)
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207253950), 1);
      if (temp == 0)
         default_set = false;
      else
         default_set = true;

      // 3.)
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207253839), 0);
      if (temp == 0)
         use_set = false;
      else
         use_set = true;

      // 4.)
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207253852), 1);
      if (temp == 0)
         code_range = false;
      else
         code_range = true;

      // 5.)
      temp = (Int32)reg_key.GetValue(StringTable.GetString(-207253873), 0);
      if (temp == 0)
         code_range_default = false;
      else
         code_range_default = true;

      // 6.)
      Int64 temp64 = (Int64)reg_key.GetValue(StringTable.GetString(-207253771), 1L);
      // QWord values come back as Int64, and the cast to UInt64 keeps every bit, so a stored -1
      // yields 0xFFFFFFFFFFFFFFFF.
      type_flags = (UInt64)temp64;

      // 7.)
      temp64 = (Int64)reg_key.GetValue(StringTable.GetString(-207253794), 0L);
      type_flags_default = (UInt64)temp64;

      // 8.)
      output_folder = (String)reg_key.GetValue(StringTable.GetString(-207253809), default_folder);
     }
   finally
     {// Relase the unmanaged/lock resources if required.
      if (reg_key != null)
         reg_key.Dispose();
     }
   reg_key_user.Close();

   return;
  }

public static void SaveSettings(Int32 mode, Boolean browse, String donor_file)
  {// Function to write the settings to the registry.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
   String reg_key_user_ex_name = StringTable.GetString(-207253977);

   using (RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name))
     {
      // Operational mode.
      reg_key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);

      // Stored as a DWord so that LoadSettings can cast it straight back to Int32.
      if (browse)
         reg_key.SetValue(StringTable.GetString(-207229796), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207229796), 0, RegistryValueKind.DWord);

      // Folder.
      if (donor_file != null)
         reg_key.SetValue(StringTable.GetString(-207254013), donor_file, RegistryValueKind.String);
     }
   reg_key_user.Close();

   return;
  }

public static void SaveFlags(Boolean user_set,
                      Boolean default_set,
                      Boolean use_set,
                      Boolean code_range,
                      Boolean code_range_default,
                      UInt64 type_flags,
                      UInt64 type_flags_default,
                      String output_folder)
  {// Procedure to write the second group of settings to the registry.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
   String reg_key_user_ex_name = StringTable.GetString(-207253904);
   Int64 temp64;

   using (RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name))
     {// 1.)
      if (user_set)
         reg_key.SetValue(StringTable.GetString(-207253923), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207253923), 0, RegistryValueKind.DWord);

      // 2.)
      if (default_set)
         reg_key.SetValue(StringTable.GetString(-207253950), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207253950), 0, RegistryValueKind.DWord);

      // 3.)
      if (use_set)
         reg_key.SetValue(StringTable.GetString(-207253839), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207253839), 0, RegistryValueKind.DWord);

      // 4.)
      if (code_range)
         reg_key.SetValue(StringTable.GetString(-207253852), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207253852), 0, RegistryValueKind.DWord);

      // 5.)
      if (code_range_default)
         reg_key.SetValue(StringTable.GetString(-207253873), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.GetString(-207253873), 0, RegistryValueKind.DWord);

      // 6.)
      temp64 = (Int64)type_flags;
      // The cast keeps the bit pattern, so flags above Int64.MaxValue are stored as negative QWord
      // values and LoadFlags restores them exactly.
      reg_key.SetValue(StringTable.GetString(-207253771), temp64, RegistryValueKind.QWord);

      // 7.)
      temp64 = (Int64)type_flags_default;
      reg_key.SetValue(StringTable.GetString(-207253794), temp64, RegistryValueKind.QWord);

      // 8.)
      if (output_folder != null)
         reg_key.SetValue(StringTable.GetString(-207253809), output_folder, RegistryValueKind.String);
     }
   reg_key_user.Close();

   return;
  }
#endregion Methods_(Public)
 }
