using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>Reads a TrueType font file: its table directory, the glyphs
/// (their metrics and data, and whether they are composite), the character
/// map for the codes of a symbol set, and the metrics that a PCL font
/// header gives. A glyph is marked once it has been downloaded.</summary>
internal sealed class DumpFileReader
{
    private Stream stream;
    private BinaryReader reader;
    private readonly Dictionary<uint, CounterState> tables = new Dictionary<uint, CounterState>();
    private readonly HashSet<ushort> downloaded = new HashSet<ushort>();
    private readonly Dictionary<int, ushort> characterMap = new Dictionary<int, ushort>();
    /// <summary>
    /// The Unicode value for each of the 256 codes of the symbol set, filled in by Open.
    /// </summary>
    private readonly ushort[] codes = new ushort[256];
    private uint[] glyphOffsets;
    private ushort unitsPerEm;
    private ushort glyphCount;
    private ushort horizontalMetricCount;

    /// <summary>Windows-1252 codes 0x80-0x9f (the others are the same as
    /// in Unicode).</summary>
    private static readonly ushort[] windowsLatin1 =
    {
        0x20ac, 0xffff, 0x201a, 0x0192, 0x201e, 0x2026, 0x2020, 0x2021, 0x02c6, 0x2030, 0x0160, 0x2039, 0x0152, 0xffff, 0x017d, 0xffff,
        0xffff, 0x2018, 0x2019, 0x201c, 0x201d, 0x2022, 0x2013, 0x2014, 0x02dc, 0x2122, 0x0161, 0x203a, 0x0153, 0xffff, 0x017e, 0x0178
    };

    private static uint Tag(string tag)
    {
        // Packs the four chars big-endian, as tags are stored in the directory: "head" puts 'h' in
        // the high byte.
        return (uint)(tag[0] << 24 | tag[1] << 16 | tag[2] << 8 | tag[3]);
    }

    /// <summary>Opens a TrueType font for the codes of a symbol set: 19U
    /// (Windows Latin 1), 0N (ISO Latin 1), or the symbol area (0xf000 on)
    /// for symbol fonts; other symbol sets map each code to itself. Returns
    /// false, and reads nothing, for a file that is not a TrueType font.</summary>
    public bool Open(string fileName, ushort symbolSet, bool symbolCodes)
    {
        // Opened outside the try, so a file that cannot be opened throws to the caller. On success
        // the stream stays open until CloseStreams.
        stream = File.OpenRead(fileName);
        reader = new BinaryReader(stream);
        try
        {
            if (!ReadDirectory() || !ReadGlyphIndex() || !ReadCharacterMap())
            {
                CloseStreams();
                return false;
            }
        }
        catch (EndOfStreamException)
        {
            CloseStreams();
            return false;
        }

        // 0xffff marks a code with no character; the format 4 map never holds it, so such codes
        // find no glyph.
        for (int code = 0; code < 256; code++)
        {
            if (symbolCodes)
                codes[code] = (ushort)(0xf000 + code);
            else if (symbolSet == 629 && code >= 0x80 && code <= 0x9f)
                codes[code] = windowsLatin1[code - 0x80];
            else if ((symbolSet == 629 || symbolSet == 14) && code < 0x20)
                codes[code] = 0xffff;
            else
                codes[code] = (ushort)code;
        }
        return true;
    }

    private ushort U16(long position)
    {
        stream.Position = position;
        // Every read sets the position first, so calls may come in any order. A read past the end
        // throws EndOfStreamException.
        return (ushort)(reader.ReadByte() << 8 | reader.ReadByte());
    }

    private short S16(long position)
    {
        return (short)U16(position);
    }

    private uint U32(long position)
    {
        return (uint)(U16(position) << 16 | U16(position + 2));
    }

    private long TableOffset(string tag)
    {
        CounterState table;
        if (!tables.TryGetValue(Tag(tag), out table))
            throw new EndOfStreamException("no " + tag + " table");
        return table.GetOffset();
    }

    private bool ReadDirectory()
    {
        uint version = U32(0);
        if (version != 0x00010000 && version != Tag("true"))
            return false;

        int count = U16(4);
        for (int i = 0; i < count; i++)
        {
            // The directory starts at byte 12 with 16-byte records: tag, checksum, offset and
            // length.
            long record = 12 + 16 * i;
            CounterState table = new CounterState(U32(record));
            uint length = U32(record + 12);
            // Padding to 4 bytes: a length of 13 pads by 3, a length of 12 by 0.
            table.SetState(U32(record + 4), U32(record + 8), length, (int)((4 - length % 4) % 4));
            // A table that runs past the end of the file means the file is not read as a font.
            if (table.GetOffset() + length > stream.Length)
                return false;
            // For a repeated tag the last record is kept.
            tables[table.GetTag()] = table;
        }

        foreach (string tag in new[] { "head", "hhea", "hmtx", "maxp", "loca", "glyf", "cmap" })
        {
            if (!tables.ContainsKey(Tag(tag)))
                return false;
        }
        return true;
    }

    private bool ReadGlyphIndex()
    {
        long head = TableOffset("head");
        unitsPerEm = U16(head + 18);
        // With short offsets loca holds half the offset: 0x0100 means 512.
        bool longOffsets = S16(head + 50) != 0;
        glyphCount = U16(TableOffset("maxp") + 4);
        horizontalMetricCount = U16(TableOffset("hhea") + 34);

        long loca = TableOffset("loca");
        // One more entry than glyphs, so each glyph's length is the next offset minus its own.
        glyphOffsets = new uint[glyphCount + 1];
        for (int i = 0; i <= glyphCount; i++)
            glyphOffsets[i] = longOffsets ? U32(loca + 4 * i) : (uint)(U16(loca + 2 * i) * 2);
        return glyphCount > 0 && horizontalMetricCount > 0;
    }

    /// <summary>Reads the Windows Unicode (3,1) or symbol (3,0) map, format
    /// 4, or the full Unicode map (3,10), format 12.</summary>
    private bool ReadCharacterMap()
    {
        long cmap = TableOffset("cmap");
        long best = -1;
        int bestRank = 0;
        int count = U16(cmap + 2);
        for (int i = 0; i < count; i++)
        {
            long record = cmap + 4 + 8 * i;
            int platform = U16(record), encoding = U16(record + 2);
            long subtable = cmap + U32(record + 4);
            int format = U16(subtable);
            // Prefers 3,10 format 12 over 3,1 format 4 over 3,0 format 4; among equal ranks the
            // first is kept.
            int rank = platform != 3 ? 0 : encoding == 10 && format == 12 ? 3 : encoding == 1 && format == 4 ? 2 : encoding == 0 && format == 4 ? 1 : 0;
            if (rank > bestRank)
            {
                best = subtable;
                bestRank = rank;
            }
        }
        if (best < 0)
            return false;

        if (U16(best) == 12)
        {
            uint groups = U32(best + 12);
            for (uint i = 0; i < groups; i++)
            {
                long group = best + 16 + 12 * i;
                uint first = U32(group), last = U32(group + 4), glyph = U32(group + 8);
                // Codes above 0xffff are dropped, which also ends the loop before c could wrap
                // round.
                for (uint c = first; c <= last && c <= 0xffff; c++)
                    characterMap[(int)c] = (ushort)(glyph + c - first);
            }
            return true;
        }

        // The stored value is twice the number of segments.
        int segments = U16(best + 6) / 2;
        // A 2-byte pad follows the end codes, then the start codes, deltas and range offsets, each
        // 2 bytes per segment.
        long ends = best + 14, starts = ends + 2 * segments + 2, deltas = starts + 2 * segments, ranges = deltas + 2 * segments;
        for (int s = 0; s < segments; s++)
        {
            int end = U16(ends + 2 * s), start = U16(starts + 2 * s), delta = U16(deltas + 2 * s), range = U16(ranges + 2 * s);
            // The final segment ends at 0xffff, which is never mapped.
            for (int c = start; c <= end && c != 0xffff; c++)
            {
                // A range offset counts from its own place in the table; a delta adds modulo
                // 65536, so code 65 with delta 65507 gives glyph 36.
                int glyph = range == 0 ? (c + delta) & 0xffff : U16(ranges + 2 * s + range + 2 * (c - start));
                if (range != 0 && glyph != 0)
                    glyph = (glyph + delta) & 0xffff;
                // Glyph 0 is the missing glyph and is not stored.
                if (glyph != 0)
                    characterMap[c] = (ushort)glyph;
            }
        }
        return true;
    }

    /// <summary>A table of the font, or null.</summary>
    public CounterState GetTable(string tag)
    {
        CounterState table;
        return tables.TryGetValue(Tag(tag), out table) ? table : null;
    }

    public void ClearDownloaded()
    {
        downloaded.Clear();
    }

    /// <summary>Marks a glyph as downloaded.</summary>
    public void MarkDownloaded(ushort id)
    {
        downloaded.Add(id);
    }

    /// <summary>Whether a glyph has been downloaded.</summary>
    public bool IsDownloaded(ushort id)
    {
        return downloaded.Contains(id);
    }

    /// <summary>Whether a glyph is composite.</summary>
    public bool IsComposite(ushort id)
    {
        // id must be below glyphCount for the next offset to exist.
        uint offset = glyphOffsets[id], length = glyphOffsets[id + 1] - offset;
        // A glyph with a negative contour count in its 10-byte header is composite.
        return length >= 10 && S16(TableOffset("glyf") + offset) < 0;
    }

    /// <summary>The highest code the character map holds, the first and
    /// last of the 256 codes that have a glyph, the highest glyph id, the
    /// design units per em, and whether there is a default glyph.</summary>
    public void GetCodeRanges(ref ushort rangeEnd, ref ushort firstCode, ref ushort lastCode, ref ushort idLimit,
        ref ushort reserved, ref ushort scaleValue, ref bool hasDefaultEntry)
    {
        rangeEnd = 0;
        foreach (int code in characterMap.Keys)
            rangeEnd = (ushort)Math.Max(rangeEnd, code);

        firstCode = 0xffff;
        lastCode = 0;
        ushort mapped = 0, id = 0;
        for (ushort code = 0; code < 256; code++)
        {
            if (TryGetGlyph(code, ref mapped, ref id))
            {
                firstCode = Math.Min(firstCode, code);
                lastCode = code;
            }
        }
        // With no glyph for any of the 256 codes both first and last are 0.
        if (firstCode > lastCode)
            firstCode = 0;

        // 300 glyphs give a highest id of 299.
        idLimit = (ushort)(glyphCount - 1);
        reserved = 0;
        scaleValue = unitsPerEm;
        // True when glyph 0 has data.
        hasDefaultEntry = glyphOffsets[1] > glyphOffsets[0];
    }

    /// <summary>A glyph's advance width, height, left and top side
    /// bearings, the place and length of its data, and whether it is
    /// composite.</summary>
    public void GetGlyphDetails(ushort id, ref ushort width, ref ushort height, ref short horizontalOffset,
        ref short verticalOffset, ref uint dataOffset, ref uint dataLength, ref bool isComposite)
    {
        long hmtx = TableOffset("hmtx");
        // Glyphs past the last long metric share its advance width, and their left side bearings
        // follow as 2-byte values: with 100 metrics, glyph 105 takes its width from entry 99 and
        // its bearing from byte 410.
        int metric = Math.Min(id, horizontalMetricCount - 1);
        width = U16(hmtx + 4 * metric);
        horizontalOffset = id < horizontalMetricCount ? S16(hmtx + 4 * id + 2)
            : S16(hmtx + 4 * horizontalMetricCount + 2 * (id - horizontalMetricCount));

        long glyf = TableOffset("glyf");
        // An offset in the file, not in glyf.
        dataOffset = (uint)glyf + glyphOffsets[id];
        dataLength = glyphOffsets[id + 1] - glyphOffsets[id];
        isComposite = false;
        height = 0;
        verticalOffset = 0;
        if (dataLength >= 10)
        {
            isComposite = S16(dataOffset) < 0;
            verticalOffset = S16(dataOffset + 8);
            // Height is yMax minus yMin, and the top is yMax.
            height = (ushort)(verticalOffset - S16(dataOffset + 4));
        }
    }

    public void ReadBytes(int offset, int length, ref byte[] data)
    {
        stream.Position = offset;
        data = reader.ReadBytes(length);
    }

    /// <summary>The Unicode value of a code (of the symbol set, for codes up
    /// to 255) and its glyph; false when the font has no glyph for it.</summary>
    public bool TryGetGlyph(ushort code, ref ushort mappedCode, ref ushort id)
    {
        mappedCode = code < 256 ? codes[code] : code;
        return characterMap.TryGetValue(mappedCode, out id);
    }

    /// <summary>The values of a PCL font header: spacing, cell and text
    /// sizes, style, default pitch, x-height, cap height, underline, font
    /// number, serif style, width type, stroke weight, name (16 bytes) and
    /// the PANOSE numbers (10 bytes). The line spacing is the typographic
    /// one of the OS/2 table when typoMetrics is set, else that of hhea.</summary>
    public void GetHeaderValues(bool typoMetrics, ref bool fixedSpacing, ref ushort reservedA, ref ushort reservedB,
        ref ushort cellWidth, ref ushort cellHeight, ref ushort textWidth, ref ushort textHeight, ref ushort style,
        ref ushort pitch, ref ushort xHeight, ref ushort capHeight, ref short underlinePosition,
        ref ushort underlineThickness, ref uint fontNumber, ref byte serifStyle, ref sbyte widthType,
        ref sbyte strokeWeight, ref byte[] nameBytes, ref byte[] panose)
    {
        long head = TableOffset("head"), hhea = TableOffset("hhea");
        // xMax - xMin and yMax - yMin of the font's bounding box.
        cellWidth = (ushort)(S16(head + 40) - S16(head + 36));
        cellHeight = (ushort)(S16(head + 42) - S16(head + 38));
        bool italic = (U16(head + 44) & 2) != 0;
        // The descender is negative, so it adds: 1900 - (-500) + 0 = 2400.
        int lineSpacing = S16(hhea + 4) - S16(hhea + 6) + S16(hhea + 8);
        reservedA = reservedB = 0;
        fontNumber = 0;

        ushort spaceMapped = 0, spaceId = 0, width = 0, height = 0;
        short offset = 0, top = 0;
        uint dataOffset = 0, dataLength = 0;
        bool composite = false;
        // Without a space glyph, pitch keeps the value passed in.
        if (TryGetGlyph(0x20, ref spaceMapped, ref spaceId))
        {
            GetGlyphDetails(spaceId, ref width, ref height, ref offset, ref top, ref dataOffset, ref dataLength, ref composite);
            pitch = width;
        }

        textWidth = pitch;
        // Defaults when no OS/2 table gives them: for 2048 units, 1024 and 1433.
        xHeight = (ushort)(unitsPerEm / 2);
        capHeight = (ushort)(unitsPerEm * 7 / 10);
        serifStyle = 0;
        widthType = 0;
        strokeWeight = 0;
        int widthIndex = 0;

        CounterState os2 = GetTable("OS/2");
        if (os2 != null)
        {
            long at = os2.GetOffset();
            textWidth = (ushort)S16(at + 2);
            int weight = U16(at + 4), widthClass = U16(at + 6);
            // Weight 700 gives 3; division truncates, so 350 gives 0. Clamped to -7 through 7.
            strokeWeight = (sbyte)Math.Max(-7, Math.Min(7, (weight - 400) / 100));
            widthType = (sbyte)Math.Max(-5, Math.Min(5, widthClass - 5));
            // Goes in bits 2 and up of style below.
            widthIndex = widthClass < 5 ? 1 : widthClass > 5 ? 6 : 0;
            stream.Position = at + 32;
            panose = reader.ReadBytes(10);
            // A panose[1] of 11 or more gives 64, else 128.
            serifStyle = (byte)(panose[1] >= 11 ? 64 : 128);
            if (typoMetrics)
                lineSpacing = S16(at + 68) - S16(at + 70) + S16(at + 72);
            // Only version 2 and later of the OS/2 table has x-height and cap height.
            if (U16(at) >= 2)
            {
                xHeight = (ushort)S16(at + 86);
                capHeight = (ushort)S16(at + 88);
            }
        }

        textHeight = (ushort)lineSpacing;
        style = (ushort)((italic ? 1 : 0) | widthIndex << 2);

        // Without a post table, the underline values and fixedSpacing keep the values passed in.
        CounterState post = GetTable("post");
        if (post != null)
        {
            long at = post.GetOffset();
            underlinePosition = S16(at + 8);
            underlineThickness = U16(at + 10);
            fixedSpacing = U32(at + 12) != 0;
        }

        string name = FontName();
        // Padded or cut to exactly 16 bytes; chars outside ASCII become '?'.
        nameBytes = Encoding.ASCII.GetBytes(name.PadRight(16).Substring(0, 16));
    }

    /// <summary>The full font name (name id 4), from the Windows or the
    /// Macintosh names.</summary>
    public string FontName()
    {
        CounterState names = GetTable("name");
        if (names == null)
            return string.Empty;

        long at = names.GetOffset();
        int count = U16(at + 2);
        long strings = at + U16(at + 4);
        for (int i = 0; i < count; i++)
        {
            long record = at + 6 + 12 * i;
            int platform = U16(record), id = U16(record + 6), length = U16(record + 8);
            // The first full-name record of platform 3 or 1, in table order, is used.
            if (id != 4 || (platform != 3 && platform != 1))
                continue;
            stream.Position = strings + U16(record + 10);
            byte[] text = reader.ReadBytes(length);
            // Platform 3 names are UTF-16 big-endian.
            return platform == 3 ? Encoding.BigEndianUnicode.GetString(text) : Encoding.ASCII.GetString(text);
        }
        return string.Empty;
    }

    public void CloseStreams()
    {
        // Closing the reader closes the stream as well.
        if (reader != null)
            reader.Close();
        reader = null;
        stream = null;
    }
}
