using System;
using System.Windows;
using Microsoft.Win32;

/// <summary>
/// Stores settings under HKCU\Software\PilotEXEUnbound, with one subkey per group. CreateSubKey
/// opens the key or creates it, so on a first run every load returns its defaults. Booleans are
/// stored as DWORD 0 or 1, and any nonzero value reads back as true.
/// </summary>
static class SoftFontSettings
{
  /// <summary>
  /// When HOMEDRIVE is unset, this is null, and string concatenation treats null as empty. The
  /// defaults then become paths such as "\" or "\Data.dat".
  /// </summary>
  static string defaultFolder = 
    Environment.GetEnvironmentVariable("HOMEDRIVE");

  public static void LoadFormatOptions( ref int format,
                                        ref bool panose )
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software" + "\\" +
                                                                "PilotEXEUnbound");
    string keyName = "Data";
    using (RegistryKey subKey = rootKey.CreateSubKey(keyName)) 
    {
      // The (int) casts expect DWORD values. A value of any other registry kind makes the cast
      // throw InvalidCastException.
      format = (int)subKey.GetValue("FromType", 0);

      // The default of 1 means panose is true when the value is absent.
      int flag = (int)subKey.GetValue("FileExtensionSuffix", 1);
                                    // The registry is loaded with only
                                    // integer values....
      if (flag == 0) 
        panose = false;
      else
        panose = true;
    }
    rootKey.Close();
  }

  public static void LoadExtendedSettings( ref int    toType,
                                           ref bool   multipleSelect,
                                           ref bool   isSubRoutine,
                                           ref string targetLocation)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Options";

    using (RegistryKey subKey = rootKey.CreateSubKey(name)) 
    {
      toType = (int)subKey.GetValue("ToType", 0);
      int value = (int)subKey.GetValue("MultipleSelect", 0);

      if (value == 0) 
        multipleSelect = false;
      else
        multipleSelect = true;

      value = (int)subKey.GetValue("IsSubRoutine", 0);
      if (value == 0) 
        isSubRoutine = false;
      else
        isSubRoutine = true;

      // Defaults to the home drive plus a backslash. For example, "C:" becomes "C:\".
      targetLocation = (string)subKey.GetValue("TargetLocation", defaultFolder + "\\");
    }
    rootKey.Close();
  }

  public static void LoadFontOptions( ref string fontFile, 
                                       ref int    symbolSet, 
                                       ref bool   bound, 
                                       ref bool   symbolCodes, 
                                       ref bool   typoMetrics, 
                                       ref UInt64 complement)
  {
                        // Written out last time the app was run
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "AppState";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      fontFile = (string)subKey.GetValue("Source", defaultFolder);
      // symbolSet is stored under the value name "directory" in AppState. The same name in other
      // subkeys holds unrelated data.
      symbolSet = (int)subKey.GetValue("directory", 0);
      int value = (int)subKey.GetValue("UseDll", 1);
      if (value == 0) 
        bound = false;
      else
        bound = true;

      value = (int)subKey.GetValue("UseSubR", 0);
      if (value == 0) 
        symbolCodes = false;
      else
        symbolCodes = true;

      value = (int)subKey.GetValue("UseCompress", 1);
      if (value == 0) 
        typoMetrics = false;
      else
        typoMetrics = true;

      // The QWORD is read as a signed long and reinterpreted bit for bit. The default of -2 gives
      // 0xFFFFFFFFFFFFFFFE. SaveFontOptions casts back the same way, so all 64 bits round-trip.
      Int64 storedComplement = (long)subKey.GetValue("DBRecord", -2L);
      complement = (UInt64)storedComplement;
    }
    rootKey.Close();
  }

  public static void LoadUserSettings( ref string source, 
                                       ref int    directory, 
                                       ref bool   usePdb)
  {
                        // Written out last time the app was run
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindPackage";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      source = (string)subKey.GetValue("Source", defaultFolder);
      directory = (int)subKey.GetValue("directory", 0);
      int value = (int)subKey.GetValue("UsePDB", 1);
      if (value == 0) 
        usePdb = false;
      else
        usePdb = true;
    }
    rootKey.Close();
  }

  public static void LoadOutputFile( ref int directory, 
                                       ref string outputFile)
  {
                        // Written out last time the app was run
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindBD";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      directory = (int)subKey.GetValue("directory", 0);
      // Defaults to "C:\Data.dat" when HOMEDRIVE is "C:".
      outputFile = (string)subKey.GetValue("Source", defaultFolder + "\\Data.dat");
    }
    rootKey.Close();
  }

  public static void SaveFormatOptions( int format, 
                                        bool panose)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Data";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      // Values are written as DWORD so the (int) casts in the loaders match their kind.
      subKey.SetValue("FromType", format, RegistryValueKind.DWord);

      if (panose == true)
        subKey.SetValue("FileExtensionSuffix", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("FileExtensionSuffix", 0, RegistryValueKind.DWord);
    }
    rootKey.Close();
  }

  public static void SaveExtendedSettings( int toType, 
                                           bool multipleSelect, 
                                           bool isSubRoutine, 
                                           string targetLocation)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "Options";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      subKey.SetValue("ToType", toType, RegistryValueKind.DWord);
      if (multipleSelect == true)
        subKey.SetValue("MultipleSelect", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("MultipleSelect", 0, RegistryValueKind.DWord);

      if (isSubRoutine == true)
        subKey.SetValue("IsSubRoutine", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("IsSubRoutine", 0, RegistryValueKind.DWord);

      // A null targetLocation leaves the previously stored value in place instead of clearing it.
      if (targetLocation != null)
        subKey.SetValue("TargetLocation", targetLocation, RegistryValueKind.String);
    }
    rootKey.Close();
  }

  public static void SaveFontOptions( string fontFile, 
                                       int symbolSet,
                                       bool bound,
                                       bool symbolCodes,
                                       bool typoMetrics,
                                       UInt64 complement)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "AppState";
    long value;

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      if (fontFile != null)
        subKey.SetValue("Source", fontFile, RegistryValueKind.String);

      subKey.SetValue("directory", symbolSet, RegistryValueKind.DWord);
      if (bound == true)
        subKey.SetValue("UseDll", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("UseDll", 0, RegistryValueKind.DWord);

      if (symbolCodes == true)
        subKey.SetValue("UseSubR", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("UseSubR", 0, RegistryValueKind.DWord);

      if (typoMetrics == true)
        subKey.SetValue("UseCompress", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("UseCompress", 0, RegistryValueKind.DWord);

      // The cast keeps the bit pattern. Values above Int64.MaxValue are stored as negative numbers
      // and restored unchanged by LoadFontOptions.
      value = (long)complement;
      subKey.SetValue("DBRecord", value, RegistryValueKind.QWord);
    }
    rootKey.Close();
  }

  public static void SaveUserSettings( string source, 
                                       int directory, 
                                       bool usePdb)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindPackage";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      if (source != null)
        subKey.SetValue("Source", source, RegistryValueKind.String);

      subKey.SetValue("directory", directory, RegistryValueKind.DWord);
      if (usePdb == true)
        subKey.SetValue("UsePDB", 1, RegistryValueKind.DWord);
      else
        subKey.SetValue("UsePDB", 0, RegistryValueKind.DWord);
    }
    rootKey.Close();
  }

  public static void SaveOutputFile(int directory, string outputFile)
  {
    RegistryKey rootKey = Registry.CurrentUser.CreateSubKey("Software\\PilotEXEUnbound");
    string name = "FindBD";

    using (RegistryKey subKey = rootKey.CreateSubKey(name))
    {
      subKey.SetValue("directory", directory, RegistryValueKind.DWord);
      if (outputFile != null)
        subKey.SetValue("Source", outputFile, RegistryValueKind.String);
    }
    rootKey.Close();
  }
}
