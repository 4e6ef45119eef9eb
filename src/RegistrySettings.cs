/*
 * Persists an index, its text and several groups of on/off flags in the current user's registry
 * hive. Every method opens the same root subkey, then a group subkey, reads or writes named
 * values, and closes both. CreateSubKey is used for loads too, so keys are created on first use
 * and a load never meets a missing key. Each Load and Save pair must use the same group key and
 * value names to round-trip. Flags are stored as DWORD 1 or 0, and loads treat any nonzero or
 * missing value as true.
 */
using System;

/// <summary>Option values and flags kept in the current user's
/// registry.</summary>
internal static class RegistrySettings
{
    /// <summary>
    /// Read once when the class is first used. If the variable is unset this is null, and the
    /// default text in LoadValue becomes just its suffix, since concatenating null adds nothing.
    /// </summary>
    static string defaultFolder = Environment.GetEnvironmentVariable(StringTable.GetString(-207258623));

    /// <summary>Loads a stored index and its text; the text defaults to a
    /// value built from an environment variable.</summary>
    public static void LoadValue(ref int numPageSize, ref string strPageSizeText)
    {
        // The root key is opened writable, created if absent, and closed only after the group key
        // has been disposed.
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207240102);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // A missing index reads as 0. The int cast needs a DWORD value and throws
            // InvalidCastException for any other stored kind.
            numPageSize = (int)key.GetValue(StringTable.GetString(-207240114), 0);
            // Missing text defaults to defaultFolder plus a fixed suffix; stored text is returned
            // unchanged.
            strPageSizeText = (string)key.GetValue(StringTable.GetString(-207240003), defaultFolder + StringTable.GetString(-207240030));
        }
        RegistryKey.Close();
    }

    /// <summary>Loads a group of five flags; a missing flag counts as
    /// set.</summary>
    public static void LoadFiveFlags(ref bool blnRCtrl, ref bool blnLCtrl, ref bool blnRAlt, ref bool blnLAlt, ref bool blnShift)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        // The five flags live in their own group subkey, shared with SaveFiveFlags.
        string SoftwareKey = StringTable.GetString(-207240062);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // The default of 1 makes a flag that was never written read as true; only a stored 0
            // gives false. The int cast needs a DWORD value.
            if ((int)key.GetValue(StringTable.GetString(-207239958), 1) == 0) blnRCtrl = false; else blnRCtrl = true;
            if ((int)key.GetValue(StringTable.GetString(-207239969), 1) == 0) blnLCtrl = false; else blnLCtrl = true;
            if ((int)key.GetValue(StringTable.GetString(-207239997), 1) == 0) blnRAlt = false; else blnRAlt = true;
            if ((int)key.GetValue(StringTable.GetString(-207239372), 1) == 0) blnLAlt = false; else blnLAlt = true;
            if ((int)key.GetValue(StringTable.GetString(-207239394), 1) == 0) blnShift = false; else blnShift = true;
        }
        RegistryKey.Close();
    }

    /// <summary>Loads a group of seven flags; a missing flag counts as
    /// set.</summary>
    public static void LoadSevenFlags(ref bool blnOption1, ref bool blnOption2, ref bool blnOption3, ref bool blnOption4, ref bool blnOption5, ref bool blnOption6, ref bool blnOption7)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        // The seven-flag group subkey is shared with SaveSevenFlags; the value names pair with its
        // parameters in the same order.
        string SoftwareKey = StringTable.GetString(-207239424);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            if ((int)key.GetValue(StringTable.GetString(-207239314), 1) == 0) blnOption1 = false; else blnOption1 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239344), 1) == 0) blnOption2 = false; else blnOption2 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239237), 1) == 0) blnOption3 = false; else blnOption3 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239251), 1) == 0) blnOption4 = false; else blnOption4 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239286), 1) == 0) blnOption5 = false; else blnOption5 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239184), 1) == 0) blnOption6 = false; else blnOption6 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239208), 1) == 0) blnOption7 = false; else blnOption7 = true;
        }
        RegistryKey.Close();
    }

    /// <summary>Loads a group of three flags; a missing flag counts as
    /// set.</summary>
    public static void LoadThreeFlags(ref bool blnOption1, ref bool blnOption2, ref bool blnOption3)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        // This group reuses the first value name of the seven-flag group, but under its own
        // subkey, so the two values stay separate.
        string SoftwareKey = StringTable.GetString(-207239230);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            if ((int)key.GetValue(StringTable.GetString(-207239314), 1) == 0) blnOption1 = false; else blnOption1 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239638), 1) == 0) blnOption2 = false; else blnOption2 = true;
            if ((int)key.GetValue(StringTable.GetString(-207239650), 1) == 0) blnOption3 = false; else blnOption3 = true;
        }
        RegistryKey.Close();
    }

    /// <summary>Loads a single flag; a missing flag counts as set.</summary>
    public static void LoadFlag(ref bool usepcl6)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        // The single flag has its own group subkey, shared with SaveFlag.
        string SoftwareKey = StringTable.GetString(-207239677);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // The same rule applies: missing or nonzero reads as true.
            if ((int)key.GetValue(StringTable.GetString(-207239569), 1) == 0) usepcl6 = false; else usepcl6 = true;
        }
        RegistryKey.Close();
    }

    /// <summary>Stores an index and, when given, its text.</summary>
    public static void SaveValue(int numPageSize, string strPageSizeText)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207240102);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // The index is always written as a DWORD, matching the int cast in LoadValue.
            key.SetValue(StringTable.GetString(-207240114), numPageSize, Microsoft.Win32.RegistryValueKind.DWord);
            // A null text leaves any stored text untouched, while an empty string overwrites it.
            if (strPageSizeText != null)
            {
                key.SetValue(StringTable.GetString(-207240003), strPageSizeText, Microsoft.Win32.RegistryValueKind.String);
            }
        }
        RegistryKey.Close();
    }

    /// <summary>Stores a group of five flags.</summary>
    public static void SaveFiveFlags(bool blnRCtrl, bool blnLCtrl, bool blnRAlt, bool blnLAlt, bool blnShift)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207240062);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // Each flag is written as 1 or 0 under the names LoadFiveFlags reads. Writing 0
            // explicitly matters, because an absent value would load as true.
            if (blnRCtrl == true) key.SetValue(StringTable.GetString(-207239958), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239958), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnLCtrl == true) key.SetValue(StringTable.GetString(-207239969), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239969), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnRAlt == true) key.SetValue(StringTable.GetString(-207239997), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239997), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnLAlt == true) key.SetValue(StringTable.GetString(-207239372), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239372), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnShift == true) key.SetValue(StringTable.GetString(-207239394), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239394), 0, Microsoft.Win32.RegistryValueKind.DWord);
        }
        RegistryKey.Close();
    }

    /// <summary>Stores a group of seven flags.</summary>
    public static void SaveSevenFlags(bool blnOption1, bool blnOption2, bool blnOption3, bool blnOption4, bool blnOption5, bool blnOption6, bool blnOption7)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207239424);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // The names here must match LoadSevenFlags one for one, or a saved flag would not be
            // found and would load as true.
            if (blnOption1 == true) key.SetValue(StringTable.GetString(-207239314), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239314), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption2 == true) key.SetValue(StringTable.GetString(-207239344), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239344), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption3 == true) key.SetValue(StringTable.GetString(-207239237), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239237), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption4 == true) key.SetValue(StringTable.GetString(-207239251), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239251), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption5 == true) key.SetValue(StringTable.GetString(-207239286), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239286), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption6 == true) key.SetValue(StringTable.GetString(-207239184), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239184), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption7 == true) key.SetValue(StringTable.GetString(-207239208), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239208), 0, Microsoft.Win32.RegistryValueKind.DWord);
        }
        RegistryKey.Close();
    }

    /// <summary>Stores a group of three flags.</summary>
    public static void SaveThreeFlags(bool blnOption1, bool blnOption2, bool blnOption3)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207239230);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // These names and this subkey must match LoadThreeFlags, including the name shared
            // with the seven-flag group.
            if (blnOption1 == true) key.SetValue(StringTable.GetString(-207239314), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239314), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption2 == true) key.SetValue(StringTable.GetString(-207239638), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239638), 0, Microsoft.Win32.RegistryValueKind.DWord);
            if (blnOption3 == true) key.SetValue(StringTable.GetString(-207239650), 1, Microsoft.Win32.RegistryValueKind.DWord);
            else key.SetValue(StringTable.GetString(-207239650), 0, Microsoft.Win32.RegistryValueKind.DWord);
        }
        RegistryKey.Close();
    }

    /// <summary>Stores a single flag.</summary>
    public static void SaveFlag(bool blnOn)
    {
        Microsoft.Win32.RegistryKey RegistryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringTable.GetString(-207333890));
        string SoftwareKey = StringTable.GetString(-207239677);
        using (Microsoft.Win32.RegistryKey key = RegistryKey.CreateSubKey(SoftwareKey))
        {
            // Writes 1 or 0 under the name LoadFlag reads; either way a value now exists, so the
            // missing-as-true default no longer applies.
            if (blnOn == true)
            {
                key.SetValue(StringTable.GetString(-207239569), 1, Microsoft.Win32.RegistryValueKind.DWord);
            }
            else
            {
                key.SetValue(StringTable.GetString(-207239569), 0, Microsoft.Win32.RegistryValueKind.DWord);
            }
        }
        RegistryKey.Close();
    }
}
