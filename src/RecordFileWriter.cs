/*
 * Writes a binary output file from data supplied by DumpFileReader and records each written entry,
 * and any problems, as rows in a DataTable. Export opens the file through ExportWriter, reads the
 * code ranges, and calls WriteHeader for the size-prefixed 72-byte header and its record set. It
 * then writes an optional default entry and lets WriteEntries walk the codes, writing each mapped
 * one with WriteEntry. WriteEntry recurses into composite entries so that components follow their
 * parent. The reader's downloaded marks keep each identifier's data from being written twice, and
 * activeIds holds the chain of composites being expanded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;

/// <summary>
/// Writes the header and the entries read through a dump file reader to an output file.
/// Details and problems are added as rows to a data table.
/// </summary>
internal sealed class RecordFileWriter {
    /// <summary>
    /// binaryWriter and outputStream are filled in by ExportWriter.OpenSaveFile during Export and
    /// are closed there after the entries are written.
    /// </summary>
    ExportWriter exportWriter;
    Stream outputStream;
    BinaryWriter binaryWriter;
    DumpFileReader reader;
    DataTable table;
    /// <summary>
    /// Set by WriteEntries when a missing code is reported, and passed out by Export through
    /// error_reported.
    /// </summary>
    bool warningsReported;
    bool symbolCodes;
    /// <summary>
    /// Holds the identifiers of the composite entries that WriteEntry is currently expanding. Each
    /// is added before its components are visited and removed afterwards.
    /// </summary>
    HashSet<ushort> activeIds = new HashSet<ushort>();
    /// <summary>
    /// Constructor for RecordFileWriter
    /// </summary>
    /// <param name="datatable">Reference to datatable where details and messages are written.</param>
    /// <param name="dumpReader">Reference to the reader providing access to the source data.</param>
    public RecordFileWriter(DataTable datatable, DumpFileReader dumpReader) {
        this.exportWriter = new ExportWriter();
        this.table = datatable;
        this.reader = dumpReader;
    }

    #region Public methods
    /// <summary>Writes the header and all entries to the output file</summary>
    /// <param name="fileName">
    /// Full path of the output file. Ref parameter
    /// because this may be modified by this function.
    /// </param>
    /// <param name="error_reported">Receives a value of 'true' if codes without an entry were reported</param>
    /// <returns>true if successful, false if not</returns>
    public bool Export(ref string fileName,
                       bool symbolCodes,
                       bool format16,
                       bool typoMetrics,
                       bool unbound,
                       bool panose,
                       bool rotation,
                       int codeCount,
                       ushort symbolSet,
                       ushort typeface,
                       ulong complement,
                       byte[] copyright,
                       ref bool error_reported) {

        bool returned_result = true;
        bool useRotation;

        // Rotation is only honoured for format 16. Otherwise it is off for both the header size
        // calculation and the record set.
        if (format16) { useRotation = rotation; } else { useRotation = false; }

        this.exportWriter.LoadSource(this.reader);

        // Reset on each call so a warning from an earlier export does not carry over.
        this.warningsReported = false;

        this.symbolCodes = symbolCodes;

        // If the file cannot be opened, the error is shown and none of the writing below runs.
        try {
            this.exportWriter.OpenSaveFile(ref fileName, false, ref this.binaryWriter, ref this.outputStream);
        } catch (Exception e) {
            returned_result = false;
            MessageBox.Show(e.ToString(),"Error: PCLParaphernalia:- Exception in ePPC_FILTER:-\nmake_temporary_file",MessageBoxButton.OK, MessageBoxImage.Error);
        }

        if (returned_result) {
            ushort rangeEnd = 0;
            ushort firstCode = 0;
            ushort lastCode = 0;
            ushort idLimit = 0;
            ushort reserved = 0;
            ushort scaleValue = 0;
            bool hasDefaultEntry = false;

            // Clears the downloaded marks so identifiers written by an earlier export are written
            // again.
            this.reader.ClearDownloaded();
            this.reader.GetCodeRanges(ref rangeEnd, ref firstCode, ref lastCode, ref idLimit, ref reserved, ref scaleValue, ref hasDefaultEntry);

            try {

                returned_result = WriteHeader(format16,
                            typoMetrics,
                            hasDefaultEntry,
                            unbound,
                            panose,
                            useRotation,
                            firstCode,
                            lastCode,
                            rangeEnd,
                            scaleValue,
                            symbolSet,
                            typeface,
                            complement,
                            copyright);

                // The default entry uses code 65535 and identifier 0. Because it is written first,
                // identifier 0 is already marked when a composite later refers to it, so that
                // composite gets a reference row instead of a second copy.
                if (returned_result && hasDefaultEntry) {
                    WriteEntry(65535, 0, 0, 0, idLimit);
                }

                if (returned_result) { WriteEntries(idLimit, codeCount, unbound); }

                // These lines do not depend on returned_result, so the streams are closed even
                // when WriteHeader returned false.
                this.binaryWriter.Close();
                this.outputStream.Close();

                this.reader.CloseStreams();

            } catch (Exception e) {
                returned_result = false;
                MessageBox.Show(e.ToString(),"Error: PCLParaphernalia:- Exception in ePPC_FILTER:-\nmake_temporary_file", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // error_reported is only ever set to true here, so the caller must start it at false.
        if (this.warningsReported) {
            error_reported = true;
        }
        return returned_result;
    }

    #endregion
    #region byte operations
    /// <summary>
    /// Returns the lower significant byte of a ushort value.
    /// </summary>
    /// <param name="val">A ushort value</param>
    /// <returns>The byte of lower significance</returns>
    private byte GetLowerByte(ushort val) {
        return (byte)(val & 0xFF);
    }
    /// <summary>
    /// The uint overloads return 16-bit halves, not bytes: for 0x12345678 the higher half is 0x1234
    /// and the lower half is 0x5678.
    /// </summary>
    private ushort GetLowerByte(uint val) {
        return (ushort)((val & 0xFFFF));
    }

    /// <summary>
    /// Returns the higher significant byte of a ushort value.
    /// </summary>
    /// <param name="val">A ushort value</param>
    /// <returns>The byte of higher significance</returns>
    private byte GetHigherByte(ushort val) {
        return (byte)((val & 0xFF00) >> 8);
    }
    private ushort GetHigherByte(uint val) {
        return (ushort)((val & 0xFFFF0000) >> 16);
    }
    #endregion
    #region write output file
    /// <summary>
    /// Writes one entry with its descriptor, size, data and checksum.
    /// Nested entries referenced by the data are written after it.
    /// </summary>
    /// <param name="code">Code of the entry.</param>
    /// <param name="mappedCode">Mapped code, as shown in the details.</param>
    /// <param name="id">Identifier of the data to write.</param>
    /// <param name="depth">Nesting depth.</param>
    /// <param name="idLimit">Highest valid identifier.</param>
    private void WriteEntry(ushort code,
                            ushort mappedCode,
                            ushort id,
                            ushort depth,
                            ushort idLimit) {
        ushort widthValue = 0;
        ushort heightValue = 0;
        ushort blockLength = 0;
        ushort dataSize = 0;
        short horizontalOffset = 0;
        short verticalOffset = 0;
        uint dataOffset = 0;
        uint dataLength = 0;
        bool isComposite = false;

        byte checksum;
        byte[] descriptor = new byte[4];
        byte[] sizeBytes = new byte[4];
        byte[] checksumBytes = new byte[2];
        byte[] data = null;

        // Marks the identifier before its data is written. The IsDownloaded checks below rely on
        // these marks to avoid writing an identifier twice.
        this.reader.MarkDownloaded(id);
        this.reader.GetGlyphDetails(id,
                                   ref widthValue,
                                   ref heightValue,
                                   ref horizontalOffset,
                                   ref verticalOffset,
                                   ref dataOffset,
                                   ref dataLength,
                                   ref isComposite);

        DataTableRowBuilder.AddDetailRow(this.table,
                                         false,
                                         isComposite,
                                         code,
                                         mappedCode,
                                         id,
                                         depth,
                                         widthValue,
                                         heightValue,
                                         horizontalOffset,
                                         verticalOffset,
                                         dataOffset,
                                         dataLength);

        // The block length counts the 4 descriptor bytes, the 4 size and identifier bytes, the
        // data and the 2 checksum bytes, so 100 data bytes give 110.
        blockLength = (ushort)(8 + dataLength + 2);

        BinaryFormat.WriteCharCode(this.binaryWriter, code);
        BinaryFormat.WriteCharData(this.binaryWriter, blockLength);

        descriptor[0] = 15;
        descriptor[1] = 0;
        descriptor[2] = 2;
        descriptor[3] = 15;

        // The descriptor is written outside the checksum, which only covers the size and
        // identifier bytes and the data.
        this.exportWriter.WriteBytes(4, descriptor);

        checksum = 0;

        // The size covers its own 4 bytes plus the data, so 100 data bytes give 104. Size and
        // identifier both go out big-endian, so identifier 0x0102 is written as 0x01, 0x02.
        dataSize = (ushort)(4 + dataLength);

        sizeBytes[0] = GetHigherByte(dataSize);
        sizeBytes[1] = GetLowerByte(dataSize);
        sizeBytes[2] = GetHigherByte(id);
        sizeBytes[3] = GetLowerByte(id);

        this.exportWriter.WriteBytesWithChecksum(4, sizeBytes, ref checksum);

        // An entry with no data reads nothing and leaves data null, and the composite parsing
        // below treats null data as truncated.
        if (dataLength > 0) {
            data = new byte[dataLength];
            this.reader.ReadBytes((int)dataOffset, (int)dataLength, ref data);
            this.exportWriter.WriteBytesWithChecksum((int)dataLength, data, ref checksum);
        }

        // Turns the accumulated byte into its complement modulo 256, so 0x3A becomes 0xC6 and 0
        // stays 0. The checksum is then written as a zero byte followed by this value.
        checksum = (byte)((256 - checksum) % 0x100);
        checksumBytes[0] = 0x00;
        checksumBytes[1] = checksum;
        this.exportWriter.WriteBytes(2, checksumBytes);

        // Component records start at offset 10 of the data. Each record has a big-endian flags
        // word and a component identifier, then 4 argument bytes if flag 1 is set or 2 if not.
        // After that come 8, 4 or 2 more bytes for flag 128, 64 or 8, checked in that order. Flag
        // 32 means another record follows.
        if (isComposite) {
            int index = 10;
            ushort flags;

            this.activeIds.Add(id);
            try {
            // For example, at index 10, flags 0x0021 advance 4+4 to 18 and the loop continues. At
            // index 18, flags 0x0008 advance 4+2+2 to 26, and the loop stops because flag 32 is
            // clear.
            do {
                // Throws when fewer than four bytes remain for the next flags and identifier.
                // Export catches this and fails the whole export.
                if (data == null || index + 4 > data.Length) {
                    throw new InvalidDataException("Composite entry " + id + " has truncated component data.");
                }

                flags = (ushort)((data[index] << 8) + data[index + 1]);
                ushort componentId = (ushort)((data[index + 2] << 8) + data[index + 3]);

                // A component above idLimit is only reported as a message row, and the loop goes
                // on to the next record.
                if (componentId > idLimit) {
                    DataTableRowBuilder.AddMessageRow(this.table,
                                                      MessageBoxImage.Error,
                                                      StringTable.GetString(-207229680) + componentId +
                                                      StringTable.GetString(-207229578) + idLimit);
                } else if (this.reader.IsDownloaded(componentId)) {
                    // A component that is already written gets a reference row with zeroed metrics
                    // at the parent's depth instead of its data.
                    DataTableRowBuilder.AddDetailRow(this.table,
                                                     true,
                                                     this.reader.IsComposite(componentId),
                                                     0, 0,
                                                     componentId,
                                                     depth,
                                                     0, 0, 0, 0, 0, 0);
                } else if (this.activeIds.Contains(componentId)) {
                    // A component that is still on the expansion chain ends the export with an
                    // exception instead of recursing.
                    throw new InvalidDataException("Composite entry " + id + " refers back to entry " + componentId + ".");
                } else {
                    // Otherwise the component is written in full right after its parent, with code
                    // 65535 and one level deeper. It may itself be composite.
                    WriteEntry(65535, 0, componentId, (ushort)(depth + 1), idLimit);
                }

                index += 4;

                if ((flags & 1) != 0) {
                    index += 4;
                } else {
                    index += 2;
                }

                if ((flags & 128) != 0) {
                    index += 8;
                } else if ((flags & 64) != 0) {
                    index += 4;
                } else if ((flags & 8) != 0) {
                    index += 2;
                }
            } while ((flags & 32) != 0);
            } finally {
                // Runs even when an exception leaves the loop, so activeIds only holds the chain
                // still being expanded.
                this.activeIds.Remove(id);
            }
        }
    }

    /// <summary>
    /// Writes the entries for all codes; codes without an entry are reported
    /// unless they are control codes or unbound output was requested.
    /// </summary>
    /// <param name="idLimit">Highest valid identifier.</param>
    /// <param name="codeCount">Number of codes to process.</param>
    /// <param name="unbound">True if codes without an entry are not to be reported.</param>
    private void WriteEntries(ushort idLimit, int codeCount, bool unbound) {
        bool found = false;
        ushort first, last;
        ushort id = 0;
        ushort mappedCode = 0;

        // Codes run from 0 to codeCount-1. With codeCount 0, the ushort cast turns last into
        // 65535, so all 65536 codes are tried.
        first = 0;
        last = (ushort)(codeCount - 1);

        for (int i = first; i <= last; i++) {
            ushort code = (ushort)i;

            // TryGetGlyph supplies the mapped code and the identifier, and found codes are written
            // at depth 0.
            found = this.reader.TryGetGlyph(code, ref mappedCode, ref id);

            if (found) {
                WriteEntry(code, mappedCode, id, 0, idLimit);
            } else if (!unbound) {
                // A missing code is reported only when all of these hold: symbol mode is on or the
                // mapped code is not 65535; the mapped code is at least 0x20 and outside
                // 0x7F–0x9F; and in symbol mode it is also at least 0xF020 and outside
                // 0xF07F–0xF09F. Without symbol mode, 0x41 is reported and 0x85 is not. In symbol
                // mode, 0xF041 is reported and 0x0041 is not.
                if (this.symbolCodes || mappedCode != 65535) {
                    if (mappedCode >= 0x20) {
                        if (mappedCode < 0x7F || mappedCode > 0x9F) {
                            if (!this.symbolCodes || mappedCode >= 0xF020) {
                                if (mappedCode < 0xF07F || mappedCode > 0xF09F) {
                                    this.warningsReported = true;
                                    DataTableRowBuilder.AddCodeRow(this.table, code, mappedCode);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the block length, the 72 byte header and the following
    /// record set, closed by a checksum.
    /// </summary>
    /// <returns>true if successful, false if the block is too large or the record set failed</returns>
    private bool WriteHeader(bool format16,
                             bool typoMetrics,
                             bool hasDefaultEntry,
                             bool unbound,
                             bool panose,
                             bool rotation,
                             ushort firstCode,
                             ushort lastCode,
                             ushort rangeEnd,
                             ushort scaleValue,
                             ushort symbolSet,
                             ushort typeface,
                             ulong complement,
                             byte[] copyright) {
        bool result = true;
        bool fixedSpacing = false;

        ushort reservedA = 0;
        ushort reservedB = 0;
        ushort cellWidth = 0;
        ushort cellHeight = 0;
        ushort textWidth = 0;
        ushort textHeight = 0;
        ushort style = 0;
        ushort pitch = 0;
        ushort xHeight = 0;
        ushort capHeight = 0;
        ushort underlinePosition = 0;
        ushort underlineThickness = 0;
        short underlineValue = 0;
        uint fontNumber = 0;

        int checksumTotal, copyrightLength, blockLength;

        byte checksum;
        byte serifStyle = 0;
        byte formatCode, typeCode, spacingCode;
        sbyte widthType = 0;
        sbyte strokeWeight = 0;

        byte[] nameBytes = new byte[16];
        byte[] panoseNumbers = new byte[10];
        byte[] header = new byte[72];

        this.reader.GetHeaderValues(typoMetrics,
                                     ref fixedSpacing,
                                     ref reservedA,
                                     ref reservedB,
                                     ref cellWidth,
                                     ref cellHeight,
                                     ref textWidth,
                                     ref textHeight,
                                     ref style,
                                     ref pitch,
                                     ref xHeight,
                                     ref capHeight,
                                     ref underlineValue,
                                     ref underlineThickness,
                                     ref fontNumber,
                                     ref serifStyle,
                                     ref widthType,
                                     ref strokeWeight,
                                     ref nameBytes,
                                     ref panoseNumbers);

        // Reinterprets the signed underline value bit for bit, so -100 is written as 0xFF, 0x9C.
        underlinePosition = (ushort)underlineValue;

        if (format16) { formatCode = 16; } else { formatCode = 15; }

        if (fixedSpacing) { spacingCode = 0; } else { spacingCode = 1; }

        // Unbound output uses type code 11 and widens the code range to 0..rangeEnd. Otherwise
        // type code 2 keeps the reader's first and last codes.
        if (unbound) {
            typeCode = 11;
            firstCode = 0;
            lastCode = rangeEnd;
        } else {
            typeCode = 2;
        }

        copyrightLength = copyright.Length;

        // The block length is the 72 header bytes, plus the record set length from ExportWriter,
        // plus the 2 checksum bytes.
        blockLength = 72 + this.exportWriter.CalculateBlockLength(false, format16, hasDefaultEntry, unbound, panose, rotation, copyrightLength) + 2;

        // Only format 15 is limited to 65535 bytes, and when that limit is exceeded the error is
        // shown and nothing is written for the header. Format 16 passes the length on as a uint.
        if (blockLength > 65535 && !format16) {
            result = false;
            MessageBox.Show(StringTable.GetString(-207229605) + blockLength + StringTable.GetString(-207229632),
                            StringTable.GetString(-207229549),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
        } else {
            BinaryFormat.WriteFontHeader(this.binaryWriter, (uint)blockLength);

            // Most fields are big-endian, but the typeface at 25–26 goes low byte first, and style
            // is split with its high byte at 4 and its low byte at 23. The header size 72 resolves
            // to the ushort overload and is written as 0x00, 0x48.
            header[0] = GetHigherByte(72);
            header[1] = GetLowerByte(72);
            header[2] = formatCode;
            header[3] = typeCode;
            header[4] = GetHigherByte(style);
            header[5] = 0;
            header[6] = 0;
            header[7] = 0;
            header[8] = GetHigherByte(cellWidth);
            header[9] = GetLowerByte(cellWidth);
            header[10] = GetHigherByte(cellHeight);
            header[11] = GetLowerByte(cellHeight);
            header[12] = 0;
            header[13] = spacingCode;
            header[14] = GetHigherByte(symbolSet);
            header[15] = GetLowerByte(symbolSet);
            header[16] = GetHigherByte(pitch);
            header[17] = GetLowerByte(pitch);
            header[18] = 0;
            header[19] = 0;
            header[20] = GetHigherByte(xHeight);
            header[21] = GetLowerByte(xHeight);
            header[22] = (byte)widthType;
            header[23] = GetLowerByte(style);
            header[24] = (byte)strokeWeight;
            header[25] = GetLowerByte(typeface);
            header[26] = GetHigherByte(typeface);
            header[27] = serifStyle;
            header[28] = 2;
            header[29] = 0;
            header[30] = 0;
            header[31] = 0;
            header[32] = GetHigherByte(textHeight);
            header[33] = GetLowerByte(textHeight);
            header[34] = GetHigherByte(textWidth);
            header[35] = GetLowerByte(textWidth);
            header[36] = GetHigherByte(firstCode);
            header[37] = GetLowerByte(firstCode);
            header[38] = GetHigherByte(lastCode);
            header[39] = GetLowerByte(lastCode);
            header[40] = 0;
            header[41] = 0;
            header[42] = GetHigherByte(capHeight);
            header[43] = GetLowerByte(capHeight);
            // Splits the uint font number into 16-bit halves and each half into bytes, giving four
            // big-endian bytes: 0x12345678 becomes 0x12, 0x34, 0x56, 0x78.
            header[44] = GetHigherByte(GetHigherByte(fontNumber));
            header[45] = GetLowerByte(GetHigherByte(fontNumber));
            header[46] = GetHigherByte(GetLowerByte(fontNumber));
            header[47] = GetLowerByte(GetLowerByte(fontNumber));

            // Copies 16 name bytes, so the reader must supply at least 16.
            for (int i = 0; i < 16; i++) {
                header[48 + i] = nameBytes[i];
            }

            header[64] = GetHigherByte(scaleValue);
            header[65] = GetLowerByte(scaleValue);
            header[66] = GetHigherByte(underlinePosition);
            header[67] = GetLowerByte(underlinePosition);
            header[68] = GetHigherByte(underlineThickness);
            header[69] = GetLowerByte(underlineThickness);
            header[70] = 1;
            header[71] = 0;

            this.exportWriter.WriteBytes(72, header);

            // The checksum starts from header bytes 64–71 only and continues through the record
            // set written by WriteRecordSet. It is then complemented modulo 256 and written after
            // a zero byte.
            checksumTotal = 0;
            for (int i = 64; i < 72; i++) {
                checksumTotal = checksumTotal + header[i];
            }
            checksum = (byte)(checksumTotal % 0x100);

            result = this.exportWriter.WriteRecordSet(false,
                                                      format16,
                                                      hasDefaultEntry,
                                                      unbound,
                                                      panose,
                                                      rotation,
                                                      complement,
                                                      copyright,
                                                      panoseNumbers,
                                                      ref checksum);
            // If WriteRecordSet fails, no checksum is written and false reaches Export, which then
            // skips all entries.
            if (result) {
                checksum = (byte)((256 - checksum) % 0x100);
                byte[] checksumBytes = new byte[2];
                checksumBytes[0] = 0x00;
                checksumBytes[1] = checksum;
                this.exportWriter.WriteBytes(2, checksumBytes);
            }
        }
        return result;
    }
    #endregion
}
