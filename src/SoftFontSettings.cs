using System;
using System.Windows;
using Microsoft.Win32;

static class SoftFontSettings
{
  static string defaultFolder = 
    Environment.GetEnvironmentVariable("HOMEDRIVE");

  public static void LoadFormatOptions( ref int format,
                                        ref bool panose )
  {
    RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software" + "\\" +
                                                                "PilotEXEUnbound");
    string keyName = "Data";
    using (RegistryKey registryKey2 = registryKey.CreateSubKey(keyName)) 
    {
      format = (int)registryKey2.GetValue("FromType", 0);

      int flag = (int)registryKey2.GetValue("FileExtensionSuffix", 1);
                                    // The registry is loaded with only
                                    // integer values....
      if (flag == 0) 
        panose = false;
      else
        panose = true;
    }
    registryKey.Close();
  }

  public static void LoadExtendedSettings( ref int    toType,
                                           ref bool   multipleSelect,
                                           ref bool   isSubRoutine,
                                           ref string targetLocation)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Options";

    using (RegistryKey registryKey2 = key1.CreateSubKey(name)) 
    {
      toType = (int)registryKey2.GetValue("ToType", 0);
      int value = (int)registryKey2.GetValue("MultipleSelect", 0);

      if (value == 0) 
        multipleSelect = false;
      else
        multipleSelect = true;

      value = (int)registryKey2.GetValue("IsSubRoutine", 0);
      if (value == 0) 
        isSubRoutine = false;
      else
        isSubRoutine = true;

      targetLocation = (string)registryKey2.GetValue("TargetLocation", defaultFolder + "\\");
    }
    key1.Close();
  }

  public static void LoadFontOptions( ref string fontFile, 
                                       ref int    symbolSet, 
                                       ref bool   bound, 
                                       ref bool   symbolCodes, 
                                       ref bool   typoMetrics, 
                                       ref UInt64 complement)
  {
                        // Written out last time the app was run
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "AppState";

    using (RegistryKey registryKey2 = key1.CreateSubKey(name))
    {
      fontFile = (string)registryKey2.GetValue("Source", defaultFolder);
      symbolSet = (int)registryKey2.GetValue("directory", 0);
      int value = (int)registryKey2.GetValue("UseDll", 1);
      if (value == 0) 
        bound = false;
      else
        bound = true;

      value = (int)registryKey2.GetValue("UseSubR", 0);
      if (value == 0) 
        symbolCodes = false;
      else
        symbolCodes = true;

      value = (int)registryKey2.GetValue("UseCompress", 1);
      if (value == 0) 
        typoMetrics = false;
      else
        typoMetrics = true;

      Int64 value2 = (long)registryKey2.GetValue("DBRecord", -2L);
      complement = (UInt64)value2;
    }
    key1.Close();
  }

  public static void LoadUserSettings( ref string source, 
                                       ref int    directory, 
                                       ref bool   usePdb)
  {
                        // Written out last time the app was run
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindPackage";

    using (RegistryKey registryKey2 = key1.CreateSubKey(name))
    {
      source = (string)registryKey2.GetValue("Source", defaultFolder);
      directory = (int)registryKey2.GetValue("directory", 0);
      int value = (int)registryKey2.GetValue("UsePDB", 1);
      if (value == 0) 
        usePdb = false;
      else
        usePdb = true;
    }
    key1.Close();
  }

  public static void LoadOutputFile( ref int directory, 
                                       ref string outputFile)
  {
                        // Written out last time the app was run
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindBD";

    using (RegistryKey registryKey2 = key1.CreateSubKey(name))
    {
      directory = (int)registryKey2.GetValue("directory", 0);
      outputFile = (string)registryKey2.GetValue("Source", defaultFolder + "\\Data.dat");
    }
    key1.Close();
  }

  public static void SaveFormatOptions( int format, 
                                        bool panose)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Data";

    using (RegistryKey registryKey2 = key1.CreateSubKey(name))
    {
      registryKey2.SetValue("FromType", format, RegistryValueKind.DWord);

      if (panose == true)
        registryKey2.SetValue("FileExtensionSuffix", 1, RegistryValueKind.DWord);
      else
        registryKey2.SetValue("FileExtensionSuffix", 0, RegistryValueKind.DWord);
    }
    key1.Close();
  }

  public static void SaveExtendedSettings( int toType, 
                                           bool multipleSelect, 
                                           bool isSubRoutine, 
                                           string targetLocation)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Options";

    using (RegistryKey key2 = key1.CreateSubKey(name))
    {
      key2.SetValue("ToType", toType, RegistryValueKind.DWord);
      if (multipleSelect == true)
        key2.SetValue("MultipleSelect", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("MultipleSelect", 0, RegistryValueKind.DWord);

      if (isSubRoutine == true)
        key2.SetValue("IsSubRoutine", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("IsSubRoutine", 0, RegistryValueKind.DWord);

      if (targetLocation != null)
        key2.SetValue("TargetLocation", targetLocation, RegistryValueKind.String);
    }
    key1.Close();
  }

  public static void SaveFontOptions( string fontFile, 
                                       int symbolSet,
                                       bool bound,
                                       bool symbolCodes,
                                       bool typoMetrics,
                                       UInt64 complement)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "AppState";
    long value;

    using (RegistryKey key2 = key1.CreateSubKey(name))
    {
      if (fontFile != null)
        key2.SetValue("Source", fontFile, RegistryValueKind.String);

      key2.SetValue("directory", symbolSet, RegistryValueKind.DWord);
      if (bound == true)
        key2.SetValue("UseDll", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("UseDll", 0, RegistryValueKind.DWord);

      if (symbolCodes == true)
        key2.SetValue("UseSubR", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("UseSubR", 0, RegistryValueKind.DWord);

      if (typoMetrics == true)
        key2.SetValue("UseCompress", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("UseCompress", 0, RegistryValueKind.DWord);

      value = (long)complement;
      key2.SetValue("DBRecord", value, RegistryValueKind.QWord);
    }
    key1.Close();
  }

  public static void SaveUserSettings( string source, 
                                       int directory, 
                                       bool usePdb)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindPackage";

    using (RegistryKey key2 = key1.CreateSubKey(name))
    {
      if (source != null)
        key2.SetValue("Source", source, RegistryValueKind.String);

      key2.SetValue("directory", directory, RegistryValueKind.DWord);
      if (usePdb == true)
        key2.SetValue("UsePDB", 1, RegistryValueKind.DWord);
      else
        key2.SetValue("UsePDB", 0, RegistryValueKind.DWord);
    }
    key1.Close();
  }

  public static void SaveOutputFile(int directory, string outputFile)
  {
    RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindBD";

    using (RegistryKey key2 = key1.CreateSubKey(name))
    {
      key2.SetValue("directory", directory, RegistryValueKind.DWord);
      if (outputFile != null)
        key2.SetValue("Source", outputFile, RegistryValueKind.String);
    }
    key1.Close();
  }
}
