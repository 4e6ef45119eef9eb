using System;
using System.Windows;
using Microsoft.Win32;

// This class handles the saving and retrieval of application settings from the registry.
internal static class RegistrySettings3
  {// Fields:

#region Fields_(Non_Public)

   // Default folder, taken from an environment variable.
   private static String default_folder = Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

#endregion Fields_(Non_Public)

#region Methods_(Public)

public static void LoadSettings(ref Int32 i_mode, ref Boolean browse_nav, ref String seli_folder)
  {// Function to read the app. specific registry settings.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
   String reg_key_user_ex_name = StringTable.zy(-207253977);
   RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name);

   Int32 temp;

   try
     {
      // Operational mode.
      i_mode = (Int32)reg_key.GetValue(StringTable.zy(-207234279), 0);

      temp = (Int32)reg_key.GetValue(StringTable.zy(-207229796), 0);
      if (temp == 0)
         browse_nav = false;
      else
         browse_nav = true;

      // Folder.
      seli_folder = (String)reg_key.GetValue(StringTable.zy(-207254013), (default_folder + StringTable.zy(-207234202)));
     }
   finally
     {// Relase the unmanaged/lock resources if required.
      if (reg_key != null)
         reg_key.Dispose();
     }
   reg_key_user.Close();

   return;
  }
public static void LoadFlags(ref Boolean user_c,
                         ref Boolean def_c,
                         ref Boolean use_c,
                         ref Boolean crn_c,
                         ref Boolean crndf_c,
                         ref UInt64 browser_cp,
                         ref UInt64 browser_def_cp,
                         ref String sele_folder)
  {// Procedure to read the second group of registry settings.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
   String reg_key_user_ex_name = StringTable.zy(-207253904);
   Int32 temp;

   RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name);
   try
     {// 1.)
      temp = (Int32)reg_key.GetValue(StringTable.zy(-207253923), 1);
      if (temp == 0)
         user_c = false;
      else
         user_c = true;

      // 2.)
      temp = (Int32)reg_key.GetValue(StringTable.zy(-207253950), 1);
      if (temp == 0)
         def_c = false;
      else
         def_c = true;

      // 3.)
      temp = (Int32)reg_key.GetValue(StringTable.zy(-207253839), 0);
      if (temp == 0)
         use_c = false;
      else
         use_c = true;

      // 4.)
      temp = (Int32)reg_key.GetValue(StringTable.zy(-207253852), 1);
      if (temp == 0)
         crn_c = false;
      else
         crn_c = true;

      // 5.)
      temp = (Int32)reg_key.GetValue(StringTable.zy(-207253873), 0);
      if (temp == 0)
         crndf_c = false;
      else
         crndf_c = true;

      // 6.)
      Int64 temp64 = (Int64)reg_key.GetValue(StringTable.zy(-207253771), 1L);
      browser_cp = (UInt64)temp64;

      // 7.)
      temp64 = (Int64)reg_key.GetValue(StringTable.zy(-207253794), 0L);
      browser_def_cp = (UInt64)temp64;

      // 8.)
      sele_folder = (String)reg_key.GetValue(StringTable.zy(-207253809), default_folder);
     }
   finally
     {// Relase the unmanaged/lock resources if required.
      if (reg_key != null)
         reg_key.Dispose();
     }
   reg_key_user.Close();

   return;
  }

public static void SaveSettings(Int32 i_mode, Boolean browse_nav, String seli_folder)
  {// Function to write the settings to the registry.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
   String reg_key_user_ex_name = StringTable.zy(-207253977);

   using (RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name))
     {
      // Operational mode.
      reg_key.SetValue(StringTable.zy(-207234279), i_mode, RegistryValueKind.DWord);

      if (browse_nav)
         reg_key.SetValue(StringTable.zy(-207229796), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207229796), 0, RegistryValueKind.DWord);

      // Folder.
      if (seli_folder != null)
         reg_key.SetValue(StringTable.zy(-207254013), seli_folder, RegistryValueKind.String);
     }
   reg_key_user.Close();

   return;
  }

public static void SaveFlags(Boolean user_c,
                      Boolean def_c,
                      Boolean use_c,
                      Boolean crn_c,
                      Boolean crndf_c,
                      UInt64 browser_cp,
                      UInt64 browser_def_cp,
                      String sele_folder)
  {// Procedure to write the second group of settings to the registry.

   RegistryKey reg_key_user = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
   String reg_key_user_ex_name = StringTable.zy(-207253904);
   Int64 temp64;

   using (RegistryKey reg_key = reg_key_user.CreateSubKey(reg_key_user_ex_name))
     {// 1.)
      if (user_c)
         reg_key.SetValue(StringTable.zy(-207253923), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207253923), 0, RegistryValueKind.DWord);

      // 2.)
      if (def_c)
         reg_key.SetValue(StringTable.zy(-207253950), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207253950), 0, RegistryValueKind.DWord);

      // 3.)
      if (use_c)
         reg_key.SetValue(StringTable.zy(-207253839), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207253839), 0, RegistryValueKind.DWord);

      // 4.)
      if (crn_c)
         reg_key.SetValue(StringTable.zy(-207253852), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207253852), 0, RegistryValueKind.DWord);

      // 5.)
      if (crndf_c)
         reg_key.SetValue(StringTable.zy(-207253873), 1, RegistryValueKind.DWord);
      else
         reg_key.SetValue(StringTable.zy(-207253873), 0, RegistryValueKind.DWord);

      // 6.)
      temp64 = (Int64)browser_cp;
      reg_key.SetValue(StringTable.zy(-207253771), temp64, RegistryValueKind.QWord);

      // 7.)
      temp64 = (Int64)browser_def_cp;
      reg_key.SetValue(StringTable.zy(-207253794), temp64, RegistryValueKind.QWord);

      // 8.)
      if (sele_folder != null)
         reg_key.SetValue(StringTable.zy(-207253809), sele_folder, RegistryValueKind.String);
     }
   reg_key_user.Close();

   return;
  }
#endregion Methods_(Public)
 }
