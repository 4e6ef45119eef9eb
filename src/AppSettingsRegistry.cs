/*
 * Keeps the program's option groups in the current user's registry hive. Each group has its own
 * subkey under a common root and a Load and Save method pair that use the same value names. Every
 * call opens or creates the root and the group's subkey with CreateSubKey. On a fresh profile a
 * Load therefore creates empty keys and returns the coded defaults without writing them back.
 * Booleans are stored as DWORD 0 or 1, doubles as thousandths in a DWORD, and strings as String
 * values. All key and value names come from StringTable, and default_folder is the only state
 * shared between calls.
 */
using Microsoft.Win32;

internal static class AppSettingsRegistry {
    /// <summary>
    /// This is read once, when the class is first used. If the environment variable is missing it
    /// is null. The default paths built below then reduce to their StringTable suffix alone,
    /// because C# treats a null operand of string concatenation as empty.
    /// </summary>
    private static string default_folder = System.Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    /// <summary>
    /// Uses the same subkey as LoadPdlIndex, SaveOutputFile and SavePdlIndex. GetValue returns the
    /// folder-based default when the value is absent. The cast to string throws if a value of
    /// another type sits under that name.
    /// </summary>
    public static void LoadOutputFile( ref string output_file ) {
        // CreateSubKey opens the root with write access and creates it if it does not exist yet,
        // so a first run never sees a missing key here.
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207234670);
        using ( var key = root.CreateSubKey(key_name) ) { output_file = (string)key.GetValue(StringTable.GetString(-207234683), default_folder + StringTable.GetString(-207234581)); }
        root.Close();
    }

    /// <summary>
    /// Returns 0 when nothing has been saved. The (int) cast expects the DWORD that SavePdlIndex
    /// writes.
    /// </summary>
    public static void LoadPdlIndex( ref int pdl_index ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207234670);
        using ( var key = root.CreateSubKey(key_name) ) { pdl_index = (int)key.GetValue(StringTable.GetString(-207234615), 0); }
        root.Close();
    }

    /// <summary>
    /// Keeps a separate subkey for each PDL by appending pdl_name to a fixed prefix. Switching PDL
    /// therefore reads an independent set of paper, orientation, font and flag values, and each
    /// defaults separately until its own Save call.
    /// </summary>
    public static void LoadPdlOptions(
      string pdl_name,
      ref int paper_size,
      ref int paper_type,
      ref int orientation,
      ref int font_index,
      ref bool form_as_macro,
      ref bool show_c0_chars ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235013) + pdl_name;

        using ( var key = root.CreateSubKey(key_name) ) {
            paper_size = (int)key.GetValue(StringTable.GetString(-207235037), 0);
            paper_type = (int)key.GetValue(StringTable.GetString(-207235051), 0);
            orientation = (int)key.GetValue(StringTable.GetString(-207234951), 0);
            font_index = (int)key.GetValue(StringTable.GetString(-207234963), 0);

            // Any non-zero DWORD reads as true. form_as_macro defaults to true when the value is
            // absent, and show_c0_chars below defaults to false.
            int value = (int)key.GetValue(StringTable.GetString(-207234980), 1);
            if (0==value) { form_as_macro = false; } else { form_as_macro = true; }

            value = (int)key.GetValue(StringTable.GetString(-207235002), 0);
            if ( 0 == value ) { show_c0_chars = false; } else { show_c0_chars = true; }
        }
        root.Close();
    }

    /// <summary>
    /// Fills all eleven outputs from one subkey. Defaults are: the three flags true, both offsets
    /// and the timeout 0, height 15.0, pitch 8.0, mode 0, symbol_set 14, and a folder-based file
    /// path.
    /// </summary>
    public static void LoadGlobalOptions(
       ref bool double_axis,
       ref bool print_on_left,
       ref bool download,
       ref ushort offset_x,
       ref ushort offset_y,
       ref short timeout_write,
       ref double size_height,
       ref double size_pitch,
       ref int mode,
       ref ushort symbol_set,
       ref string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234904);

        using ( var key = root.CreateSubKey(key_name) ) {
            int value;
            value = (int)key.GetValue(StringTable.GetString(-207234929), 1);
            if ( 0 == value ) { double_axis = false; } else { double_axis = true; }
            value = (int)key.GetValue(StringTable.GetString(-207234826), 1);
            if ( 0 == value ) { print_on_left = false; } else { print_on_left = true; }
            value = (int)key.GetValue(StringTable.GetString(-207234843), 1);
            if ( 0 == value ) { download = false; } else { download = true; }
            value = (int)key.GetValue(StringTable.GetString(-207234859), 0);
            // Narrows the stored int to ushort. Values written by SaveGlobalOptions came from a
            // ushort and so fit.
            offset_x = (ushort)value;
            value = (int)key.GetValue(StringTable.GetString(-207234879), 0);
            offset_y = (ushort)value;
            value = (int)key.GetValue(StringTable.GetString(-207234256), 0);
            // timeout_write is a short. A negative timeout such as -1 is saved as DWORD -1, reads
            // back as int -1 and narrows back to -1.
            timeout_write = (short)value;
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            // The value is stored in thousandths: the default 15000 becomes 15.0 and a stored
            // 12500 becomes 12.5. Dividing by 1000.0 rather than 1000 keeps the fractional part.
            size_height = value / 1000.0;
            value = (int)key.GetValue(StringTable.GetString(-207234259), 8000);
            // Pitch uses the same scaling, so the default 8000 reads as 8.0.
            size_pitch = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
            // This default path is built like the output-file default, from default_folder plus a
            // StringTable suffix.
            file_path = (string)key.GetValue(StringTable.GetString(-207234179), default_folder + StringTable.GetString(-207234202));
        }
        root.Close();
    }

    /// <summary>
    /// Reads the same value names for height, pitch, mode, symbol set and file path as
    /// LoadGlobalOptions, but from its own subkey, so each group keeps its own copy. baud_rate
    /// defaults to 1, and cts_rts and ack both default to true.
    /// </summary>
    public static void LoadSessionOptions(
       ref string port_name,
       ref ushort baud_rate,
       ref bool ack,
       ref bool cts_rts,
       ref double size_height,
       ref double size_pitch,
       ref int mode,
       ref ushort symbol_set,
       ref string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234237);

        using ( var key = root.CreateSubKey(key_name) ) {
            // port_name's default is built like a file path, from default_folder plus a
            // StringTable suffix.
            port_name = (string)key.GetValue(StringTable.GetString(-207234140), default_folder + StringTable.GetString(-207234165));

            int value;
            value = (int)key.GetValue(StringTable.GetString(-207234058), 1);
            baud_rate = (ushort)value;
            value = (int)key.GetValue(StringTable.GetString(-207234073), 1);
            if ( 0 == value ) { cts_rts = false; } else { cts_rts = true; }
            value = (int)key.GetValue(StringTable.GetString(-207234104), 1);
            if ( 0 == value ) { ack = false; } else { ack = true; }
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            size_height = value / 1000.0;
            value = (int)key.GetValue(StringTable.GetString(-207234259), 8000);
            size_pitch = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
            file_path = (string)key.GetValue(StringTable.GetString(-207234179), default_folder + StringTable.GetString(-207234202));
        }
        root.Close();
    }

    /// <summary>
    /// Shares the font-index value name with LoadPdlOptions and LoadSummary, but each reads from a
    /// different subkey. Height, pitch, mode, symbol set and path use the same defaults as the
    /// other groups.
    /// </summary>
    public static void LoadFontOptions(
       ref int font_index,
       ref FontSampleOptions.FontVariant variant,
       ref double size_height,
       ref double size_pitch,
       ref int mode,
       ref ushort symbol_set,
       ref string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234511);

        using ( var key = root.CreateSubKey(key_name) ) {
            int value;
            font_index = (int)key.GetValue(StringTable.GetString(-207234963), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234540), 0);
            // The enum cast accepts any int, including one that names no FontVariant member, so
            // the stored number comes back unchanged. A missing value gives variant 0.
            variant = (FontSampleOptions.FontVariant)value;
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            size_height = value / 1000.0;
            value = (int)key.GetValue(StringTable.GetString(-207234259), 8000);
            size_pitch = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
            file_path = (string)key.GetValue(StringTable.GetString(-207234179), default_folder + StringTable.GetString(-207234202));
        }
        root.Close();
    }

    /// <summary>
    /// font_name defaults to a fixed StringTable entry, not a folder-based path. This group stores
    /// a height but no pitch.
    /// </summary>
    public static void LoadSelection(
       ref string font_name,
       ref double size_height,
       ref int mode,
       ref ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234438);

        using ( var key = root.CreateSubKey(key_name) ) {
            int value;
            font_name = (string)key.GetValue(StringTable.GetString(-207266746), StringTable.GetString(-207296733));
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            size_height = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
        }
        root.Close();
    }

    /// <summary>
    /// port_name defaults to default_folder plus its own suffix, and ack defaults to true. As in
    /// LoadSelection, no pitch is kept here.
    /// </summary>
    public static void LoadConnection(
       ref string port_name,
       ref bool ack,
       ref double size_height,
       ref int mode,
       ref ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234471);

        using ( var key = root.CreateSubKey(key_name) ) {
            int value;
            port_name = (string)key.GetValue(StringTable.GetString(-207234140), default_folder + StringTable.GetString(-207234382));
            value = (int)key.GetValue(StringTable.GetString(-207234104), 1);
            if ( 0 == value ) { ack = false; } else { ack = true; }
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            size_height = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
        }
        root.Close();
    }

    /// <summary>
    /// Holds the same font index and variant values as LoadFontOptions, but in a separate subkey
    /// and without pitch or file path.
    /// </summary>
    public static void LoadSummary(
       ref int font_index,
       ref FontSampleOptions.FontVariant variant,
       ref double size_height,
       ref int mode,
       ref ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234407);

        using ( var key = root.CreateSubKey(key_name) ) {
            int value;
            font_index = (int)key.GetValue(StringTable.GetString(-207234963), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234540), 0);
            variant = (FontSampleOptions.FontVariant)value;
            value = (int)key.GetValue(StringTable.GetString(-207277908), 15000);
            size_height = value / 1000.0;
            mode = (int)key.GetValue(StringTable.GetString(-207234279), 0);
            value = (int)key.GetValue(StringTable.GetString(-207234290), 14);
            symbol_set = (ushort)value;
        }
        root.Close();
    }

    /// <summary>
    /// A null output_file writes nothing and leaves any earlier value in place. The next
    /// LoadOutputFile then still returns that earlier value, or the default.
    /// </summary>
    public static void SaveOutputFile( string output_file ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207234670);
        using ( var key = root.CreateSubKey(key_name) ) {
            if ( output_file != null ) { key.SetValue(StringTable.GetString(-207234683), output_file, RegistryValueKind.String); }
        }
        root.Close();
    }

    /// <summary>
    /// Writes the index as a DWORD so that LoadPdlIndex's (int) cast succeeds.
    /// </summary>
    public static void SavePdlIndex( int pdl_index ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));

        string key_name = StringTable.GetString(-207234670);
        using ( var key = root.CreateSubKey(key_name) ) { key.SetValue(StringTable.GetString(-207234615), pdl_index, RegistryValueKind.DWord); }
        root.Close();
    }

    /// <summary>
    /// Must be given the same pdl_name that is later passed to LoadPdlOptions, because the name is
    /// part of the subkey path.
    /// </summary>
    public static void SavePdlOptions(
      string pdl_name,
      int paper_size,
      int paper_type,
      int orientation,
      int font_index,
      bool form_as_macro,
      bool show_c0_chars ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207235013) + pdl_name;

        using ( var key = root.CreateSubKey(key_name) ) {
            key.SetValue(StringTable.GetString(-207235037), paper_size, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207235051), paper_type, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234951), orientation, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234963), font_index, RegistryValueKind.DWord);
            // Booleans are written as DWORD 1 or 0, which LoadPdlOptions turns back into bools
            // with its non-zero test.
            if ( form_as_macro ) { key.SetValue(StringTable.GetString(-207234980), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234980), 0, RegistryValueKind.DWord); }
            if ( show_c0_chars ) { key.SetValue(StringTable.GetString(-207235002), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207235002), 0, RegistryValueKind.DWord); }
        }
        root.Close();
    }

    /// <summary>
    /// Writes every value unconditionally except file_path, which is skipped when null.
    /// </summary>
    public static void SaveGlobalOptions(
       bool double_axis,
       bool print_on_left,
       bool download,
       ushort offset_x,
       ushort offset_y,
       short timeout_write,
       double size_height,
       double size_pitch,
       int mode,
       ushort symbol_set,
       string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234904);

        using ( var key = root.CreateSubKey(key_name) ) {
            if ( double_axis ) { key.SetValue(StringTable.GetString(-207234929), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234929), 0, RegistryValueKind.DWord); }
            if ( print_on_left ) { key.SetValue(StringTable.GetString(-207234826), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234826), 0, RegistryValueKind.DWord); }
            if ( download ) { key.SetValue(StringTable.GetString(-207234843), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234843), 0, RegistryValueKind.DWord); }
            // Because the kind is DWord, SetValue converts the boxed ushort and short arguments to
            // a 32-bit integer. The Load side reads them back as int before narrowing.
            key.SetValue(StringTable.GetString(-207234859), offset_x, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234879), offset_y, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234256), timeout_write, RegistryValueKind.DWord);
            // Scales to thousandths for the DWORD, so 15.0 is written as 15000 and 8.5 as 8500,
            // and the Load side divides by 1000.0 to get them back. Digits beyond the third
            // decimal place do not survive the integer conversion.
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234259), size_pitch * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
            if ( file_path != null ) { key.SetValue(StringTable.GetString(-207234179), file_path, RegistryValueKind.String); }
        }
        root.Close();
    }

    /// <summary>
    /// port_name and file_path are each skipped when null, and the other values are always written.
    /// The ack and cts_rts flags go in as 1 or 0, matching LoadSessionOptions.
    /// </summary>
    public static void SaveSessionOptions(
       string port_name,
       ushort baud_rate,
       bool ack,
       bool cts_rts,
       double size_height,
       double size_pitch,
       int mode,
       ushort symbol_set,
       string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234237);

        using ( var key = root.CreateSubKey(key_name) ) {
            if ( port_name != null ) { key.SetValue(StringTable.GetString(-207234140), port_name, RegistryValueKind.String); }
            key.SetValue(StringTable.GetString(-207234058), baud_rate, RegistryValueKind.DWord);
            if ( ack ) { key.SetValue(StringTable.GetString(-207234104), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234104), 0, RegistryValueKind.DWord); }
            if ( cts_rts ) { key.SetValue(StringTable.GetString(-207234073), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234073), 0, RegistryValueKind.DWord); }
            // Uses the same thousandths scaling as SaveGlobalOptions, but writes into this group's
            // own subkey.
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234259), size_pitch * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
            if ( file_path != null ) { key.SetValue(StringTable.GetString(-207234179), file_path, RegistryValueKind.String); }
        }
        root.Close();
    }

    /// <summary>
    /// Writes every value except file_path unconditionally. A null file_path leaves any stored path
    /// untouched.
    /// </summary>
    public static void SaveFontOptions(
       int font_index,
       FontSampleOptions.FontVariant variant,
       double size_height,
       double size_pitch,
       int mode,
       ushort symbol_set,
       string file_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234511);

        using ( var key = root.CreateSubKey(key_name) ) {
            key.SetValue(StringTable.GetString(-207234963), font_index, RegistryValueKind.DWord);
            // variant is cast to int before storing, so that LoadFontOptions can cast the DWORD
            // straight back to the enum.
            key.SetValue(StringTable.GetString(-207234540), (int)variant, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234259), size_pitch * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
            if ( file_path != null ) { key.SetValue(StringTable.GetString(-207234179), file_path, RegistryValueKind.String); }
        }
        root.Close();
    }

    /// <summary>
    /// A null font_name leaves the stored name unchanged. Height is scaled to thousandths as in the
    /// other groups.
    /// </summary>
    public static void SaveSelection(
       string font_name,
       double size_height,
       int mode,
       ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234438);

        using ( var key = root.CreateSubKey(key_name) ) {
            if ( font_name != null ) { key.SetValue(StringTable.GetString(-207266746), font_name, RegistryValueKind.String); }
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
        }
        root.Close();
    }

    /// <summary>
    /// A null port_name leaves the stored port unchanged. ack is stored as 1 or 0, and height is
    /// stored in thousandths.
    /// </summary>
    public static void SaveConnection(
       string port_name,
       bool ack,
       double size_height,
       int mode,
       ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234471);

        using ( var key = root.CreateSubKey(key_name) ) {
            if ( port_name != null ) { key.SetValue(StringTable.GetString(-207234140), port_name, RegistryValueKind.String); }
            if ( ack ) { key.SetValue(StringTable.GetString(-207234104), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.GetString(-207234104), 0, RegistryValueKind.DWord); }
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
        }
        root.Close();
    }

    /// <summary>
    /// Mirrors LoadSummary value for value, storing the variant as its integer and height in
    /// thousandths.
    /// </summary>
    public static void SaveSummary(
       int font_index,
       FontSampleOptions.FontVariant variant,
       double size_height,
       int mode,
       ushort symbol_set ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string key_name = StringTable.GetString(-207234407);

        using ( var key = root.CreateSubKey(key_name) ) {
            key.SetValue(StringTable.GetString(-207234963), font_index, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234540), (int)variant, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207277908), size_height * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234279), mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.GetString(-207234290), symbol_set, RegistryValueKind.DWord);
        }
        root.Close();
    }
}
