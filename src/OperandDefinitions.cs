/// <summary>The PCL XL data type tags: single values, arrays, pairs and
/// boxes of each number type.</summary>
internal static class OperandDefinitions
{
    /// <summary>
    /// None is the result for a tag that is not a data type. The other members follow the order of
    /// the low three tag bits.
    /// </summary>
    public enum OperandType
    {
        None,
        UByte,
        UInt16,
        UInt32,
        SInt16,
        SInt32,
        Real32
    }

    /// <summary>
    /// These arrays are indexed by tag &amp; 0x07 and must stay in the same order as typeNames and
    /// typeSizes. For example, index 4 is SInt32, "sint32", 4 bytes.
    /// </summary>
    private static readonly OperandType[] types =
    {
        OperandType.UByte, OperandType.UInt16, OperandType.UInt32,
        OperandType.SInt16, OperandType.SInt32, OperandType.Real32
    };

    private static readonly string[] typeNames =
    {
        "ubyte", "uint16", "uint32", "sint16", "sint32", "real32"
    };

    private static readonly int[] typeSizes = { 1, 2, 4, 2, 4, 4 };

    /// <summary>Looks up a data type tag: 0xc0-0xc5 single values,
    /// 0xc8-0xcd arrays, 0xd0-0xd5 pairs (xy), 0xe0-0xe5 boxes.</summary>
    public static bool CheckTag(byte tag, ref bool reserved, ref bool isArray,
        ref int components, ref int elemSize, ref OperandType opType, ref string description)
    {
        // The low three bits pick the number type and the upper five bits pick the shape. For
        // example, 0xd5 splits into type 5 and group 0xd0: a real32_xy of 2 components of 4 bytes
        // each.
        int type = tag & 0x07;
        int group = tag & 0xf8;

        reserved = false;
        isArray = false;
        components = 1;
        elemSize = 1;
        opType = OperandType.None;

        // Types 6 and 7, and any other group such as 0xd8, are reserved; the outputs keep their
        // cleared defaults.
        if (type > 5 || (group != 0xc0 && group != 0xc8 && group != 0xd0 && group != 0xe0))
        {
            reserved = true;
            description = "*** unknown data type ***";
            return false;
        }

        opType = types[type];
        elemSize = typeSizes[type];

        if (group == 0xc8)
        {
            // An array keeps components at 1, and elemSize gives the size of one element.
            isArray = true;
            description = typeNames[type] + "_array";
        }
        else if (group == 0xd0)
        {
            // A pair such as uint16_xy has 2 components; a box such as sint16_box (0xe3) has 4.
            components = 2;
            description = typeNames[type] + "_xy";
        }
        else if (group == 0xe0)
        {
            components = 4;
            description = typeNames[type] + "_box";
        }
        else
        {
            description = typeNames[type];
        }

        return true;
    }

    /// <summary>Counts a data type at a level of analysis.</summary>
    public static void IncrementStats(byte tag, int level)
    {
        // Reserved tags are counted too, under "Data type *** unknown data type ***".
        bool reserved = false, isArray = false;
        int components = 0, elemSize = 0;
        OperandType opType = OperandType.None;
        string description = string.Empty;

        CheckTag(tag, ref reserved, ref isArray, ref components, ref elemSize, ref opType, ref description);
        AnalysisCounts.Count("Data type " + description, level);
    }
}
