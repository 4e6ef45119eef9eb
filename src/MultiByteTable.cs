/// <summary>UTF-8: the number of trail bytes that each lead byte takes, and
/// the decoding of a character.</summary>
internal static class MultiByteTable
{
    public enum DecodeStatus
    {
        Ok,
        Invalid
    }

    /// <summary>Trail bytes after each byte value: 0 for single bytes and
    /// for bytes that cannot start a character.</summary>
    public static readonly int[] TrailByteCounts = BuildTrailByteCounts();

    private static int[] BuildTrailByteCounts()
    {
        int[] counts = new int[256];
        for (int i = 0xc0; i < 0xe0; i++)
            counts[i] = 1;
        for (int i = 0xe0; i < 0xf0; i++)
            counts[i] = 2;
        for (int i = 0xf0; i < 0xf8; i++)
            counts[i] = 3;
        return counts;
    }

    /// <summary>Decodes one character of length bytes to its code point.</summary>
    public static DecodeStatus Decode(byte[] bytes, int length, ref int codePoint)
    {
        int lead = bytes[0];

        if (length != TrailByteCounts[lead] + 1 || (length == 1 && lead >= 0x80))
            return DecodeStatus.Invalid;

        int value = length == 1 ? lead : lead & (0x7f >> length);
        for (int i = 1; i < length; i++)
        {
            if ((bytes[i] & 0xc0) != 0x80)
                return DecodeStatus.Invalid;
            value = (value << 6) | (bytes[i] & 0x3f);
        }

        int[] least = { 0, 0x80, 0x800, 0x10000 };
        if (value < least[length - 1] || value > 0x10ffff || (value >= 0xd800 && value <= 0xdfff))
            return DecodeStatus.Invalid;

        codePoint = value;
        return DecodeStatus.Ok;
    }
}
