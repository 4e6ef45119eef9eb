/*
 * Stores layout settings in the current user's registry, under the same root key name that
 * AppSettingsRegistry uses. One subkey holds the output-file and layout values. A family of
 * per-PDL subkeys uses a prefix different from AppSettingsRegistry's, so the two classes keep
 * separate paper settings. Each Load opens or creates its keys and returns coded defaults for
 * missing values without writing them, and each Save writes DWORDs and Strings, skipping null
 * strings.
 */
using Microsoft.Win32;

internal static class LayoutSettingsRegistry {
    /// <summary>
    /// Uses the same environment lookup as AppSettingsRegistry. A missing variable gives null, and
    /// each default path then reduces to its suffix.
    /// </summary>
    private static string default_folder = System.Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    /// <summary>
    /// Reads the same value name as AppSettingsRegistry.LoadOutputFile, but under the layout subkey
    /// and with a different default suffix, so the two output paths are stored apart.
    /// </summary>
    public static void LoadOutputFile( ref string output_file ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207235980);
        using ( var key = root.CreateSubKey(key_name) ) { output_file = (string)key.GetValue(StringTable.GetString(-207234683), default_folder + StringTable.GetString(-207236004)); }
        root.Close();
    }

    /// <summary>
    /// Shares its subkey with LoadOutputFile. Defaults are: pdl_index 0, resolution 300 by 300,
    /// both scales 100, offset 0, and a folder-based layout_file path.
    /// </summary>
    public static void LoadLayoutOptions(
      ref int pdl_index,
      ref string layout_file,
      ref int resolution_x,
      ref int resolution_y,
      ref int scale_x,
      ref int scale_y,
      ref int offset ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235980);

        using ( var key = root.CreateSubKey(key_name) ) {
            pdl_index = (int)key.GetValue(StringTable.GetString(-207234615), 0);
            layout_file = (string)key.GetValue(StringTable.GetString(-207235917), default_folder + StringTable.GetString(-207235934));
            resolution_x = (int)key.GetValue(StringTable.GetString(-207235954), 300);
            resolution_y = (int)key.GetValue(StringTable.GetString(-207235845), 300);
            scale_x = (int)key.GetValue(StringTable.GetString(-207235852), 100);
            scale_y = (int)key.GetValue(StringTable.GetString(-207235871), 100);
            offset = (int)key.GetValue(StringTable.GetString(-207235886), 0);
        }
        root.Close();
    }

    /// <summary>
    /// Builds the subkey from a prefix plus pdl_name, as AppSettingsRegistry does, but with a
    /// different prefix. The paper value names are the same, but the values kept here never overlap
    /// those kept there.
    /// </summary>
    public static void LoadPdlOptions(
      string pdl_name,
      ref int paper_size,
      ref int paper_type,
      ref int orientation ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235898) + pdl_name;

        using ( var key = root.CreateSubKey(key_name) ) {
            paper_size = (int)key.GetValue(StringTable.GetString(-207235037), 0);
            paper_type = (int)key.GetValue(StringTable.GetString(-207235051), 0);
            orientation = (int)key.GetValue(StringTable.GetString(-207234951), 0);
        }
        root.Close();
    }

    /// <summary>
    /// A null output_file writes nothing, so the next LoadOutputFile returns the previously stored
    /// path or the default.
    /// </summary>
    public static void SaveOutputFile( string output_file ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207235980);
        using ( var key = root.CreateSubKey(key_name) ) {
            if ( output_file != null ) { key.SetValue(StringTable.GetString(-207234683), output_file, RegistryValueKind.String); }
        }
        root.Close();
    }

    /// <summary>
    /// layout_file is skipped when null. Every int is written as a DWORD, which LoadLayoutOptions
    /// reads back with the same value names.
    /// </summary>
    public static void SaveLayoutOptions(
      int pdl_index,
      string layout_file,
      int resolution_x,
      int resolution_y,
      int scale_x,
      int scale_y,
      int offset ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235980);

        using ( var key = root.CreateSubKey(key_name) ) {
            key.SetValue(StringTable.GetString(-207234615), pdl_index, RegistryValueKind.DWord);
            if ( layout_file != null ) { key.SetValue(StringTable.GetString(-207235917), layout_file, RegistryValueKind.String); }
            key.SetValue(StringTable.GetString(-207235954), resolution_x, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235845), resolution_y, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235852), scale_x, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235871), scale_y, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235886), offset, RegistryValueKind.DWord);
        }
        root.Close();
    }

    /// <summary>
    /// pdl_name must match the one later given to LoadPdlOptions, because it forms part of the
    /// subkey path.
    /// </summary>
    public static void SavePdlOptions(
      string pdl_name,
      int paper_size,
      int paper_type,
      int orientation ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235898) + pdl_name;

        using ( var key = root.CreateSubKey(key_name) ) {
            key.SetValue(StringTable.GetString(-207235037), paper_size, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235051), paper_type, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234951), orientation, RegistryValueKind.DWord);
        }
        root.Close();
    }
}
