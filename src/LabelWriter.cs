using System.IO;

/// <summary>Writes a single formatted entry line.</summary>
internal static class LabelWriter
{
    /// <summary>Writes the line for an entry, using either the lookup table
    /// or the list for the second part.</summary>
    /// <param name="fs">The stream to write to.</param>
    /// <param name="fcEType">The entry; nothing is written for the empty
    /// entry.</param>
    /// <param name="intLookupIndex">The index into the lookup table.</param>
    /// <param name="intListIndex">The index into the list.</param>
    public static void WriteEntryLine(BinaryWriter fs, TextHelper.ec fcEType, int intLookupIndex, int intListIndex)
    {
        if (fcEType != TextHelper.ec.None)
        {
            string psEType;
            TextHelper.ed o = TextHelper.bmd(fcEType);
            string psEText = TextHelper.abk(fcEType);
            string psLookupName;
            eh.eo i;
            string psDAType, psDAIndicator;
            if (o == TextHelper.ed.Indexed)
            {
                if (intLookupIndex < LookupTable.GetEntryCount())
                {
                    psLookupName = LookupTable.GetEntryName(intLookupIndex);
                    psEType = StringTable.zy(-207255499) + psEText + StringTable.zy(-207320673) + psLookupName + StringTable.zy(-207255430);
                    fs.Write(psEType.ToCharArray(), 0, psEType.Length);
                    return;
                }
            }
            else if (intListIndex < eh.adc())
            {
                psDAType = eh.adc(intListIndex);
                i = eh.bmk(intListIndex);
                if (i == eh.eo.Primary)
                {
                    psDAIndicator = StringTable.zy(-207255448);
                }
                else if (i == eh.eo.Secondary)
                {
                    psDAIndicator = StringTable.zy(-207255457);
                }
                else if (i == eh.eo.Tertiary)
                {
                    psDAIndicator = StringTable.zy(-207255486);
                }
                else
                {
                    psDAIndicator = string.Empty;
                }

                psEType = StringTable.zy(-207255499) + psEText + StringTable.zy(-207320673) + psDAIndicator + psDAType + StringTable.zy(-207255430);
                fs.Write(psEType.ToCharArray(), 0, psEType.Length);
            }
        }
    }
}
