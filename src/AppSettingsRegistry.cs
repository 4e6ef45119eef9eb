using Microsoft.Win32;

internal static class AppSettingsRegistry {
    private static string PCLParaphernalia = System.Environment.GetEnvironmentVariable(StringTable.zy(-207258623));

    public static void LoadDataRootPath( ref string name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207234670);
        using ( var key = root.CreateSubKey(key_name1) ) { name = (string)key.GetValue(StringTable.zy(-207234683), PCLParaphernalia + StringTable.zy(-207234581)); }
        root.Close();
    }

    public static void LoadIntValue( ref int duration ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207234670);
        using ( var key = root.CreateSubKey(key_name1) ) { duration = (int)key.GetValue(StringTable.zy(-207234615), 0); }
        root.Close();
    }

    public static void LoadProfile(
      string id,
      ref int type_of_test,
      ref int xStart,
      ref int xEnd,
      ref int xInterval,
      ref bool move_rel_vert,
      ref bool do_uv_vert ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235013) + id;

        using ( var key = root.CreateSubKey(key_name1) ) {
            type_of_test = (int)key.GetValue(StringTable.zy(-207235037), 0);
            xStart = (int)key.GetValue(StringTable.zy(-207235051), 0);
            xEnd = (int)key.GetValue(StringTable.zy(-207234951), 0);
            xInterval = (int)key.GetValue(StringTable.zy(-207234963), 0);

            int xxx = (int)key.GetValue(StringTable.zy(-207234980), 1);
            if (0==xxx) { move_rel_vert = false; } else { move_rel_vert = true; }

            xxx = (int)key.GetValue(StringTable.zy(-207235002), 0);
            if ( 0 == xxx ) { do_uv_vert = false; } else { do_uv_vert = true; }
        }
        root.Close();
    }

    public static void LoadGlobalOptions(
       ref bool double_bandit_axis,
       ref bool print_on_left,
       ref bool doi,
       ref ushort yDx,
       ref ushort yDy,
       ref short timeout_ms_W,
       ref double timeout_ms_MT,
       ref double timeout_ms_GT,
       ref int wakeup_time,
       ref ushort headwidth_px,
       ref string bandit_settings_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234904);

        using ( var key = root.CreateSubKey(key_name1) ) {
            int xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207234929), 1);
            if ( 0 == xxx ) { double_bandit_axis = false; } else { double_bandit_axis = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207234826), 1);
            if ( 0 == xxx ) { print_on_left = false; } else { print_on_left = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207234843), 1);
            if ( 0 == xxx ) { doi = false; } else { doi = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207234859), 0);
            yDx = (ushort)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207234879), 0);
            yDy = (ushort)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207234256), 0);
            timeout_ms_W = (short)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_ms_MT = xxx / 1000.0;
            xxx = (int)key.GetValue(StringTable.zy(-207234259), 8000);
            timeout_ms_GT = xxx / 1000.0;
            wakeup_time = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            headwidth_px = (ushort)xxx;
            bandit_settings_path = (string)key.GetValue(StringTable.zy(-207234179), PCLParaphernalia + StringTable.zy(-207234202));
        }
        root.Close();
    }

    public static void LoadSessionOptions(
       ref string port,
       ref ushort baud,
       ref bool ack,
       ref bool cts_rts,
       ref double timeout_ms_R,
       ref double timeout_ms_G,
       ref int wait_ms_bulk,
       ref ushort trout_len_baud,
       ref string log_name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234237);

        using ( var key = root.CreateSubKey(key_name1) ) {
            port = (string)key.GetValue(StringTable.zy(-207234140), PCLParaphernalia + StringTable.zy(-207234165));

            int xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207234058), 1);
            baud = (ushort)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207234073), 1);
            if ( 0 == xxx ) { cts_rts = false; } else { cts_rts = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207234104), 1);
            if ( 0 == xxx ) { ack = false; } else { ack = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_ms_R = xxx / 1000.0;
            xxx = (int)key.GetValue(StringTable.zy(-207234259), 8000);
            timeout_ms_G = xxx / 1000.0;
            wait_ms_bulk = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            trout_len_baud = (ushort)xxx;
            log_name = (string)key.GetValue(StringTable.zy(-207234179), PCLParaphernalia + StringTable.zy(-207234202));
        }
        root.Close();
    }

    public static void LoadDeviceState(
       ref int interval,
       ref bf.ca mode,
       ref double timeout_primary,
       ref double timeout_secondary,
       ref int wait_ms,
       ref ushort length,
       ref string path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234511);

        using ( var key = root.CreateSubKey(key_name1) ) {
            int xxx;
            interval = (int)key.GetValue(StringTable.zy(-207234963), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234540), 0);
            mode = (bf.ca)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_primary = xxx / 1000.0;
            xxx = (int)key.GetValue(StringTable.zy(-207234259), 8000);
            timeout_secondary = xxx / 1000.0;
            wait_ms = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            length = (ushort)xxx;
            path = (string)key.GetValue(StringTable.zy(-207234179), PCLParaphernalia + StringTable.zy(-207234202));
        }
        root.Close();
    }

    public static void LoadServerEndpoint(
       ref string address,
       ref double timeout_primary,
       ref int wait_ms,
       ref ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234438);

        using ( var key = root.CreateSubKey(key_name1) ) {
            int xxx;
            address = (string)key.GetValue(StringTable.zy(-207266746), StringTable.zy(-207296733));
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_primary = xxx / 1000.0;
            wait_ms = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            length = (ushort)xxx;
        }
        root.Close();
    }

    public static void LoadConnectionInfo(
       ref string port,
       ref bool ack,
       ref double timeout_primary,
       ref int wait_ms,
       ref ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234471);

        using ( var key = root.CreateSubKey(key_name1) ) {
            int xxx;
            port = (string)key.GetValue(StringTable.zy(-207234140), PCLParaphernalia + StringTable.zy(-207234382));
            xxx = (int)key.GetValue(StringTable.zy(-207234104), 1);
            if ( 0 == xxx ) { ack = false; } else { ack = true; }
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_primary = xxx / 1000.0;
            wait_ms = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            length = (ushort)xxx;
        }
        root.Close();
    }

    public static void LoadDeviceSummary(
       ref int interval,
       ref bf.ca mode,
       ref double timeout_primary,
       ref int wait_ms,
       ref ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234407);

        using ( var key = root.CreateSubKey(key_name1) ) {
            int xxx;
            interval = (int)key.GetValue(StringTable.zy(-207234963), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234540), 0);
            mode = (bf.ca)xxx;
            xxx = (int)key.GetValue(StringTable.zy(-207277908), 15000);
            timeout_primary = xxx / 1000.0;
            wait_ms = (int)key.GetValue(StringTable.zy(-207234279), 0);
            xxx = (int)key.GetValue(StringTable.zy(-207234290), 14);
            length = (ushort)xxx;
        }
        root.Close();
    }

    public static void SaveDataRootPath( string name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207234670);
        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( name != null ) { key.SetValue(StringTable.zy(-207234683), name, RegistryValueKind.String); }
        }
        root.Close();
    }

    public static void SaveIntValue( int duration ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));

        string key_name1 = StringTable.zy(-207234670);
        using ( var key = root.CreateSubKey(key_name1) ) { key.SetValue(StringTable.zy(-207234615), duration, RegistryValueKind.DWord); }
        root.Close();
    }

    public static void SaveProfile(
      string id,
      int type_of_test,
      int xStart,
      int xEnd,
      int xInterval,
      bool move_rel_vert,
      bool do_uv_vert ) {

        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207235013) + id;

        using ( var key = root.CreateSubKey(key_name1) ) {
            key.SetValue(StringTable.zy(-207235037), type_of_test, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207235051), xStart, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234951), xEnd, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234963), xInterval, RegistryValueKind.DWord);
            if ( move_rel_vert ) { key.SetValue(StringTable.zy(-207234980), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234980), 0, RegistryValueKind.DWord); }
            if ( do_uv_vert ) { key.SetValue(StringTable.zy(-207235002), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207235002), 0, RegistryValueKind.DWord); }
        }
        root.Close();
    }

    public static void SaveGlobalOptions(
       bool double_bandit_axis,
       bool print_on_left,
       bool doi,
       ushort yDx,
       ushort yDy,
       short timeout_ms_W,
       double timeout_ms_MT,
       double timeout_ms_GT,
       int wakeup_time,
       ushort headwidth_px,
       string bandit_settings_path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234904);

        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( double_bandit_axis ) { key.SetValue(StringTable.zy(-207234929), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234929), 0, RegistryValueKind.DWord); }
            if ( print_on_left ) { key.SetValue(StringTable.zy(-207234826), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234826), 0, RegistryValueKind.DWord); }
            if ( doi ) { key.SetValue(StringTable.zy(-207234843), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234843), 0, RegistryValueKind.DWord); }
            key.SetValue(StringTable.zy(-207234859), yDx, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234879), yDy, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234256), timeout_ms_W, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207277908), timeout_ms_MT * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234259), timeout_ms_GT * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wakeup_time, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), headwidth_px, RegistryValueKind.DWord);
            if ( bandit_settings_path != null ) { key.SetValue(StringTable.zy(-207234179), bandit_settings_path, RegistryValueKind.String); }
        }
        root.Close();
    }

    public static void SaveSessionOptions(
       string port,
       ushort baud,
       bool ack,
       bool cts_rts,
       double timeout_ms_R,
       double timeout_ms_G,
       int wait_ms_bulk,
       ushort trout_len_baud,
       string log_name ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234237);

        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( port != null ) { key.SetValue(StringTable.zy(-207234140), port, RegistryValueKind.String); }
            key.SetValue(StringTable.zy(-207234058), baud, RegistryValueKind.DWord);
            if ( ack ) { key.SetValue(StringTable.zy(-207234104), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234104), 0, RegistryValueKind.DWord); }
            if ( cts_rts ) { key.SetValue(StringTable.zy(-207234073), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234073), 0, RegistryValueKind.DWord); }
            key.SetValue(StringTable.zy(-207277908), timeout_ms_R * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234259), timeout_ms_G * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wait_ms_bulk, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), trout_len_baud, RegistryValueKind.DWord);
            if ( log_name != null ) { key.SetValue(StringTable.zy(-207234179), log_name, RegistryValueKind.String); }
        }
        root.Close();
    }

    public static void SaveDeviceState(
       int interval,
       bf.ca mode,
       double timeout_primary,
       double timeout_secondary,
       int wait_ms,
       ushort length,
       string path ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234511);

        using ( var key = root.CreateSubKey(key_name1) ) {
            key.SetValue(StringTable.zy(-207234963), interval, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234540), (int)mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207277908), timeout_primary * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234259), timeout_secondary * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wait_ms, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), length, RegistryValueKind.DWord);
            if ( path != null ) { key.SetValue(StringTable.zy(-207234179), path, RegistryValueKind.String); }
        }
        root.Close();
    }

    public static void SaveServerEndpoint(
       string address,
       double timeout_primary,
       int wait_ms,
       ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234438);

        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( address != null ) { key.SetValue(StringTable.zy(-207266746), address, RegistryValueKind.String); }
            key.SetValue(StringTable.zy(-207277908), timeout_primary * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wait_ms, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), length, RegistryValueKind.DWord);
        }
        root.Close();
    }

    public static void SaveConnectionInfo(
       string port,
       bool ack,
       double timeout_primary,
       int wait_ms,
       ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234471);

        using ( var key = root.CreateSubKey(key_name1) ) {
            if ( port != null ) { key.SetValue(StringTable.zy(-207234140), port, RegistryValueKind.String); }
            if ( ack ) { key.SetValue(StringTable.zy(-207234104), 1, RegistryValueKind.DWord); } else { key.SetValue(StringTable.zy(-207234104), 0, RegistryValueKind.DWord); }
            key.SetValue(StringTable.zy(-207277908), timeout_primary * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wait_ms, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), length, RegistryValueKind.DWord);
        }
        root.Close();
    }

    public static void SaveDeviceSummary(
       int interval,
       bf.ca mode,
       double timeout_primary,
       int wait_ms,
       ushort length ) {
        RegistryKey root = Registry.CurrentUser.CreateSubKey(StringTable.zy(-207333890));
        string key_name1 = StringTable.zy(-207234407);

        using ( var key = root.CreateSubKey(key_name1) ) {
            key.SetValue(StringTable.zy(-207234963), interval, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234540), (int)mode, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207277908), timeout_primary * 1000d, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234279), wait_ms, RegistryValueKind.DWord);
            key.SetValue(StringTable.zy(-207234290), length, RegistryValueKind.DWord);
        }
        root.Close();
    }
}
