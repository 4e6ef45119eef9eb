using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

/// <summary>Writes a PCL TrueType soft font's file: its bytes, and the
/// segments of its font header (character complement, PANOSE description,
/// copyright, global TrueType data, galley character, vertical rotation,
/// and the null segment that ends them).</summary>
internal sealed class ExportWriter
{
    /// <summary>
    /// Tags are four characters, hence the space in "cvt ". They are listed in ascending order, and
    /// the directory entries are written in this same order.
    /// </summary>
    private static readonly string[] globalTables = { "cvt ", "fpgm", "gdir", "head", "hhea", "hmtx", "maxp", "prep" };

    private DumpFileReader reader;
    private BinaryWriter writer;

    public void LoadSource(DumpFileReader reader)
    {
        this.reader = reader;
    }

    /// <summary>Creates the output file, first asking for its name with a
    /// save dialog when ask is set.</summary>
    public void OpenSaveFile(ref string fileName, bool ask, ref BinaryWriter binaryWriter, ref Stream stream)
    {
        if (ask)
            fileName = AskFileName(fileName);

        // File.Create replaces an existing file. When the dialog is cancelled, the name passed in
        // is still used.
        stream = File.Create(fileName);
        binaryWriter = new BinaryWriter(stream);
        writer = binaryWriter;
    }

    private static string AskFileName(string fileName)
    {
        SaveFileDialog dialog = new SaveFileDialog();
        dialog.Filter = StringTable.GetString(-207253567);
        dialog.DefaultExt = StringTable.GetString(-207253975);
        dialog.InitialDirectory = Path.GetDirectoryName(fileName);
        dialog.FileName = Path.GetFileName(fileName);
        dialog.OverwritePrompt = true;
        return dialog.ShowDialog() == true ? dialog.FileName : fileName;
    }

    public void WriteBytes(int count, byte[] data)
    {
        writer.Write(data, 0, count);
    }

    public void WriteBytesWithChecksum(int count, byte[] data, ref byte checksum)
    {
        // Byte addition wraps, so the checksum is the sum modulo 256: 0xF0 plus 0x20 gives 0x10.
        for (int i = 0; i < count; i++)
            checksum += data[i];
        WriteBytes(count, data);
    }

    /// <summary>The length of the segments that WriteRecordSet writes.</summary>
    public int CalculateBlockLength(bool pclxl, bool format16, bool hasDefaultEntry, bool unbound,
        bool panose, bool rotation, int copyrightLength)
    {
        // Only sizes matter here, so zeroed arrays of the right size are passed. The complement
        // always takes 8 bytes and PANOSE is sized as 10 bytes, so the result matches
        // WriteRecordSet only when its panoseNumbers has 10 bytes. The GT tables are still read
        // from the source.
        return BuildSegments(format16, hasDefaultEntry, unbound, panose, rotation, 0, new byte[copyrightLength], new byte[10]).Length;
    }

    /// <summary>Writes the segments, adding their bytes to the checksum.</summary>
    public bool WriteRecordSet(bool pclxl, bool format16, bool hasDefaultEntry, bool unbound, bool panose,
        bool rotation, ulong complement, byte[] copyright, byte[] panoseNumbers, ref byte checksum)
    {
        byte[] segments = BuildSegments(format16, hasDefaultEntry, unbound, panose, rotation, complement, copyright, panoseNumbers);
        WriteBytesWithChecksum(segments.Length, segments, ref checksum);
        return true;
    }

    private static void Put(List<byte> bytes, ulong value, int size)
    {
        // Big-endian, keeping only the low size bytes: 0x12345 with size 2 gives 0x23 0x45.
        for (int shift = 8 * (size - 1); shift >= 0; shift -= 8)
            bytes.Add((byte)(value >> shift));
    }

    private static void Segment(List<byte> bytes, bool format16, string id, IList<byte> data)
    {
        bytes.Add((byte)id[0]);
        bytes.Add((byte)id[1]);
        // The length field is 4 bytes when format16 is set and 2 bytes otherwise.
        Put(bytes, (ulong)data.Count, format16 ? 4 : 2);
        bytes.AddRange(data);
    }

    private byte[] BuildSegments(bool format16, bool hasDefaultEntry, bool unbound, bool panose, bool rotation,
        ulong complement, byte[] copyright, byte[] panoseNumbers)
    {
        List<byte> bytes = new List<byte>();
        List<byte> data = new List<byte>();

        // Segments go out in a fixed order: CC, PA, CP, GT, GC, VR, then the terminating null
        // segment.
        if (unbound)
        {
            Put(data, complement, 8);
            Segment(bytes, format16, "CC", data);
        }
        if (panose)
            Segment(bytes, format16, "PA", panoseNumbers);
        if (copyright.Length != 0)
            Segment(bytes, format16, "CP", copyright);

        Segment(bytes, format16, "GT", GlobalTrueTypeData());

        if (hasDefaultEntry)
        {
            // data still holds the CC bytes and must be emptied before reuse.
            data.Clear();
            Put(data, 0, 2);
            Put(data, 0xffff, 2);
            Put(data, 0, 2);
            Segment(bytes, format16, "GC", data);
        }
        if (rotation && format16)
        {
            byte[] descender = new byte[2];
            // Offset 6 in hhea is the descender. An hhea table must be present here.
            reader.ReadBytes((int)reader.GetTable("hhea").GetOffset() + 6, 2, ref descender);
            data.Clear();
            Put(data, 0, 2);
            data.AddRange(descender);
            Segment(bytes, format16, "VR", data);
        }

        // Null segment: id 0xFFFF and a zero length field of the same width as the others.
        bytes.AddRange(new byte[] { 0xff, 0xff });
        Put(bytes, 0, format16 ? 4 : 2);
        return bytes.ToArray();
    }

    /// <summary>The GT segment: a table directory and the tables that the
    /// printer needs to render the glyphs, their offsets from the start of
    /// the segment, each padded to four bytes; gdir is always there, empty.</summary>
    private List<byte> GlobalTrueTypeData()
    {
        List<CounterState> tables = new List<CounterState>();
        foreach (string tag in globalTables)
        {
            CounterState table = reader.GetTable(tag);
            // gdir is added empty when the font lacks it, so count is at least one.
            if (table == null && tag == "gdir")
                table = new CounterState((uint)(tag[0] << 24 | tag[1] << 16 | tag[2] << 8 | tag[3]));
            if (table != null)
                tables.Add(table);
        }

        // These are the binary search fields, where power is the largest power of two not above
        // count. With 6 tables, searchRange is 64, entrySelector is 2 and rangeShift is 32.
        int count = tables.Count, power = 1, log = 0;
        while (power * 2 <= count)
        {
            power *= 2;
            log++;
        }

        List<byte> directory = new List<byte>();
        Put(directory, 0x00010000, 4);
        Put(directory, (ulong)count, 2);
        Put(directory, (ulong)(power * 16), 2);
        Put(directory, (ulong)log, 2);
        Put(directory, (ulong)(count * 16 - power * 16), 2);

        List<byte> contents = new List<byte>();
        // Offsets count from the segment start, past the 12-byte header and the 16-byte entries.
        int offset = 12 + 16 * count;
        foreach (CounterState table in tables)
        {
            Put(directory, table.GetTag(), 4);
            Put(directory, table.GetChecksum(), 4);
            Put(directory, (ulong)(offset + contents.Count), 4);
            Put(directory, table.GetLength(), 4);

            // A zero-length table keeps its entry but adds no bytes, so the next table gets the
            // same offset.
            if (table.GetLength() != 0)
            {
                byte[] data = null;
                reader.ReadBytes((int)table.GetOffset(), (int)table.GetLength(), ref data);
                contents.AddRange(data);
                contents.AddRange(new byte[table.GetPadding()]);
            }
        }

        directory.AddRange(contents);
        return directory;
    }
}
