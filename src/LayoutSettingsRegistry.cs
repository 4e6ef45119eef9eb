using Microsoft.Win32;

internal static class LayoutSettingsRegistry {
    private static string PCLParaphernalia = System.Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadLayoutDataRootPath( ref string name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207235980);
        using ( var key = root.CreateSubKey(key_name1) ) { name = (string)key.GetValue(StringTable.zy(-207234683), PCLParaphernalia + StringTable.zy(-207236004)); }
        root.Close();
    }

    public static void LoadLayoutMetrics(
      ref int duration,
      ref string path,
      ref int dpi_x,
      ref int dpi_y,
      ref int scale_x,
      ref int scale_y,
      ref int offset ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235980);

        using ( var key = root.CreateSubKey(key_name1) ) {
            duration = (int)key.GetValue(StringTable.zy(-207234615), 0);
            path = (string)key.GetValue(StringTable.zy(-207235917), PCLParaphernalia + StringTable.zy(-207235934));
            dpi_x = (int)key.GetValue(StringTable.zy(-207235954), 300);
            dpi_y = (int)key.GetValue(StringTable.zy(-207235845), 300);
            scale_x = (int)key.GetValue(StringTable.zy(-207235852), 100);
            scale_y = (int)key.GetValue(StringTable.zy(-207235871), 100);
            offset = (int)key.GetValue(StringTable.zy(-207235886), 0);
        }
        root.Close();
    }

    public static void LoadNamedMetrics(
      string id,
      ref int type_of_test,
      ref int xStart,
      ref int xEnd ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235898) + id;

        using ( var key = root.CreateSubKey(key_name1) ) {
            type_of_test = (int)key.GetValue(StringTable.zy(-207235037), 0);
            xStart = (int)key.GetValue(StringTable.zy(-207235051), 0);
            xEnd = (int)key.GetValue(StringTable.zy(-207234951), 0);
        }
        root.Close();
    }

    public static void SaveLayoutDataRootPath( string name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207235980);
        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( name != null ) { key.SetValue(StringTable.zy(-207234683), name, RegistryValueKind.String); }
        }
        root.Close();
    }

    public static void SaveLayoutMetrics(
      int duration,
      string path,
      int dpi_x,
      int dpi_y,
      int scale_x,
      int scale_y,
      int offset ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235980);

        using ( var key = root.CreateSubKey(key_name1) ) {
            key.SetValue(StringTable.zy(-207234615), duration, RegistryValueKind.DWord);
            if ( path != null ) { key.SetValue(StringTable.zy(-207235917), path, RegistryValueKind.String); }
            key.SetValue(StringTable.zy(-207235954), dpi_x, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235845), dpi_y, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235852), scale_x, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235871), scale_y, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235886), offset, RegistryValueKind.DWord);
        }
        root.Close();
    }

    public static void SaveNamedMetrics(
      string id,
      int type_of_test,
      int xStart,
      int xEnd ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235898) + id;

        using ( var key = root.CreateSubKey(key_name1) ) {
            key.SetValue(StringTable.zy(-207235037), type_of_test, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235051), xStart, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234951), xEnd, RegistryValueKind.DWord);
        }
        root.Close();
    }
}
