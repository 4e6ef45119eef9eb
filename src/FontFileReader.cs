using System;
using System.IO;
using System.Windows;

/// <summary>
/// Static fields hold one open file at a time, so each public call opens, reads and closes before
/// returning. Two files cannot be processed at once or from several threads.
/// </summary>
static class FontFileReader
{
  static Stream fileStream;
  static BinaryReader binReader;

  static FontFileReader()
  {
  }

  /// <summary>
  /// The caller must pass 'codes' already sized to at least 256 entries, because ReadIndex fills
  /// indices 0 to 255. The reads run in file order, each continuing where the shared reader
  /// stopped.
  /// </summary>
  public static bool LoadFontFile(string fileName,
                                  ref UInt16 symbolSetId,
                                  ref UInt16[] codes)
  {
    // Returns 'true' if file initialized properly; if that is
    // false, 'codes' - derived return value - isn't valid

    bool result = true;
    bool opened = false;
    Int64 fileSize = 0;
    // Byte position from the start of the file, matching the reader's position right after
    // OpenFile.
    Int64 bytePos = 0;

    opened = OpenFile(fileName, ref fileSize);
    if (opened == false)
    {
      result = false;
      MessageBox.Show("The file '" + fileName + "' could not be read.",
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }
    else
    {
      UInt16 firstCode = 0;
      UInt16 lastCode = 0;

      // Must run first. It consumes the leading bytes and yields the set id that ReadDescriptor
      // compares with the record.
      result = ReadHeader(fileSize,
                          ref bytePos,
                          ref symbolSetId);

      if (result == false)
      {
        MessageBox.Show("Unable to read file header of '" + fileName + "'.",
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else
      {
        result = ReadDescriptor(fileName,
                                fileSize,
                                symbolSetId,
                                ref bytePos,
                                ref firstCode,
                                ref lastCode);

        if (result == false)
        {
          MessageBox.Show("Unable to read file header of '" + fileName + "'.",
                          "Problem",
                          MessageBoxButton.OK,
                          MessageBoxImage.Hand);
        }
        else
        {
          // Seeks to bytePos, which ReadDescriptor leaves just past the 18-byte record.
          result = ReadIndex(bytePos, firstCode, lastCode, ref codes);
          if (result == false)
          {
            MessageBox.Show("Unable to read file header of '" + fileName + "'.",
                            "Problem",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
          }
        }
      }

      // Reached only when the file opened, and runs whatever the three reads returned.
      CloseFile();
    }

    return result;
  }

  /// <summary>
  /// Parses three fixed bytes, then up to 12 ASCII decimal digits ended by 0x52. Example: digits
  /// '1','9' then 0x52 from offset 0 give id 19 and leave offset at 6.
  /// </summary>
  static bool ReadHeader(Int64 fileSize,
                         ref Int64 offset,
                         ref UInt16 symbolSetId)
  {
    bool result = true;

    int startPos = unchecked((int)offset);
    int counter = 0;
    byte[] bytes = new byte[3];

    // Sequence starts with 0x1B 0x2A 0x63; continue over that

    binReader.Read(bytes, 0, 3);
    if ((bytes[0] != 0x1B) ||
        (bytes[1] != 0x2A) ||
        (bytes[2] != 0x63))
      result = false;
    else
    {
      bool found = false;

      startPos += 3;

      int limit = startPos + 12;
      // Keeps the scan one byte short of end of file, so a short file fails on 'found' instead of
      // reading past the end.
      if (fileSize <= limit)
        limit = unchecked((int)(fileSize - 1));

      int n = startPos;
      while ((result == true) &&
             (found == false) &&
             (n < limit))
      {
        byte b = binReader.ReadByte();
        if (b == 0x52)
          found = true;
        else
        {
          // Any byte outside 0x30-0x39 that is not the terminator rejects the header.
          if (b < 0x30)
            result = false;
          else if (b > 0x39)
            result = false;
          else
            counter = (counter * 10) + unchecked(b - 0x30);
        }
        n += 1;
      }

      if (found == true)
      {
        // Only the low 16 bits of the parsed number are kept.
        symbolSetId = unchecked((UInt16)counter);
        // n now points just past the terminator.
        offset = n;
      }
      else
        result = false;
    }

    return result;
  }

  /// <summary>
  /// Same digit scan as ReadHeader, with a different escape and terminator 0x57. The number is the
  /// byte length of what follows the terminator: the 18-byte record plus two bytes per code.
  /// </summary>
  static bool ReadDescriptor(string fileName,
                             Int64 fileSize,
                             UInt16 symbolSetId,
                             ref Int64 byteOffset,
                             ref UInt16 firstCode,
                             ref UInt16 lastCode)
  {
    bool result = true;

    string messageStart = "The file '" + fileName + "' appears to be";
    string messageEnd = " and could not be read.";
    int pos = unchecked((int)byteOffset);
    int counter = 0;

    UInt16 recordLength = 0;
    UInt16 dataLength = 0;
    UInt16 dataStart = 0;

    byte[] bytes = new byte[(3 * 6) ];

    binReader.Read(bytes, 0, 3);
    if ((bytes[0] != 0x1B) ||
        (bytes[1] != 0x28) ||
        (bytes[2] != 0x66))
      result = false;
    else
    {
      bool found = false;

      pos += 3;

      int limit = pos + 12;
      if (fileSize <= limit)
        limit = unchecked((int)(fileSize - 1));

      int n = pos;
      while ((result == true) &&
             (found == false) &&
             (n < limit))
      {
        byte b = binReader.ReadByte();
        if (b == 0x57)
          found = true;
        else
        {
          if (b < 0x30)
            result = false;
          else if (b > 0x39)
            result = false;
          else
            counter = (counter * 10) + unchecked(b - 0x30);
        }
        n += 1;
      }

      if (found == true)
      {
        // dataStart is a file position, and the casts keep only 16 bits.
        dataStart = unchecked((UInt16)n);
        dataLength = unchecked((UInt16)counter);
      }
      else
        result = false;
    }

    if (result == false)
    {
      MessageBox.Show(messageStart + " damaged" + messageEnd,
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }
    else if ((dataLength + dataStart) > fileSize)
    {
      // Rejects data running past end of file, e.g. start 20 plus length 208 against a 200-byte
      // file.
      result = false;
      MessageBox.Show(messageStart + StringTable.GetString(-207294472) + dataStart +
                      StringTable.GetString(-207294495) + dataLength +
                      StringTable.GetString(-207294507) + fileSize +
                      StringTable.GetString(-207294937) + messageEnd,
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }

    if (result == true)
    {
      // The record is big-endian words. Bytes 0-1 hold its own length, which must fit inside
      // dataLength and be exactly 18.
      binReader.Read(bytes, 0, 18);
      recordLength = unchecked((UInt16) ((bytes[0] * 256) +
                                         (bytes[1])));
      if (recordLength > dataLength)
      {
        result = false;
        MessageBox.Show(messageStart + StringTable.GetString(-207298424) + recordLength +
                        StringTable.GetString(-207298308) + dataLength +
                        StringTable.GetString(-207294937) + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (recordLength != 18)
      {
        result = false;
        MessageBox.Show(messageStart + StringTable.GetString(-207298424) + recordLength +
                        StringTable.GetString(-207297759) + 18 +
                        StringTable.GetString(-207294937) + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
    }

    if (result == true)
    {
      // Byte 5 and bytes 10-17 are not checked on reading.
      UInt16 headerSymbolSetId = unchecked((UInt16) ((bytes[2] * 256) +
                                                  (bytes[3])));
      byte format = bytes[4];
      firstCode = unchecked((UInt16) ((bytes[6] * 256) +
                                            (bytes[7])));
      lastCode  = unchecked((UInt16) ((bytes[8] * 256) +
                                            (bytes[9])));
      // Negative when firstCode > lastCode, but used only after that case is rejected below.
      int codeCount = unchecked(lastCode - firstCode + 1);
      // Start of the index of two-byte entries.
      byteOffset = dataStart + recordLength;

      if (headerSymbolSetId != symbolSetId)
      {
        result = false;
        MessageBox.Show(messageStart + " damaged - expected starting " +
                        " byteindex " + headerSymbolSetId +
                        " does not match " + symbolSetId +
                        "." + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (format != 0x03)
      {
        result = false;
        MessageBox.Show(messageStart + " damaged - expected " +
                        " block type 0x03 " +
                        " but found " + format +
                        "." + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (firstCode > lastCode)
      {
        result = false;
        MessageBox.Show(messageStart + " damaged - block number " +
                        firstCode + StringTable.GetString(-207297566) +
                        lastCode +
                        "." + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (lastCode > 255)
      {
        // lastCode of at most 255 keeps every entry inside ReadIndex's 256-entry table.
        result = false;
        MessageBox.Show(messageStart + " incorrectly sized - expected " +
                        "fewer than 255 blocks " +
                        "but found " + lastCode +
                        "." + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (dataLength != (18 + (codeCount * 2)))
      {
        // Example: codes 32 to 126 give codeCount 95, so dataLength must be 18 + 190 = 208.
        result = false;
        MessageBox.Show(messageStart + " damaged - trailer record count of " + dataLength +
                        " does not correspond to the present block count of " +
                             codeCount + StringTable.GetString(-207297945) + messageEnd,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
    }

    return result;
  }

  static bool ReadIndex(Int64 pos,
                        UInt16 firstCode,
                        UInt16 lastCode,
                        ref UInt16[] codes)
  {
    bool result = true;

    // The descriptor checks guarantee firstCode <= lastCode <= 255, so count is at most 256 and
    // 512 bytes always suffice.
    byte[] bytes  = new byte[(256 * 2)];
    int count = (lastCode - firstCode + 1);
    int numToRead = count * 2;

    fileStream.Seek(pos,
                    SeekOrigin.Begin);
    binReader.Read(bytes, 0, numToRead);

    int offs;
    int bytesAsInt;

    // Codes outside firstCode..lastCode stay 0xffff.
    for (int i=0; i<256; i++)
    {
      codes[i] = 0xffff;     // not defined
    }

    int index = 0;
    for (int i=0; i<count; i++)
    {
      offs = i*2;

      // Big-endian pair. With firstCode 32, leading bytes 0x00 0x05 set codes[32] to 5.
      bytesAsInt = bytes[offs    ] * 256 +
                   bytes[offs + 1];

                // The value from the byte pair is stored in 'codes[]'
                // at index '(firstCode + i)'.

      index     = firstCode + i;
      codes[index] = unchecked((UInt16)bytesAsInt);
    }

    return result;
  }

  static void CloseFile()
  {
    binReader.Close();
    fileStream.Close();
  }

  /// <summary>
  /// Copies the whole file raw in 2048-byte chunks until Read returns 0. The writer is left open
  /// for the caller.
  /// </summary>
  public static bool ExportFontData(BinaryWriter writer,
                                    string            from)
  {
    bool result = true;
    bool opened = false;
    Int64 fileSize = 0;

    opened = OpenFile(from, 
                      ref fileSize);
    if (opened == false)
    {
      result = false;
    }
    else
    {
      // Copy the whole file to the writer
      int read = 0;
      bool done = false;
      byte[] buffer = new byte[ 2048 ];

      while (done == false)
      {
        read = binReader.Read(buffer,
                              0,
                              2048);

        if (read == 0)
          done = true;
        else
        {
          writer.Write(buffer,
                       0,
                       read);
        }
      }
      CloseFile();
    }

    return result;
  }

  /// <summary>
  /// Returns false with a message for an empty name or a missing file. Exceptions from File.Open
  /// are not caught here.
  /// </summary>
  static bool OpenFile(string fileName, ref Int64 fileSize)
  {
    bool opened = false;

    if ((fileName == null) || (fileName == string.Empty))
    {
      System.Windows.MessageBox.Show("No filename supplied",
                                     "Problem",
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Hand);

      return false;
    }

    if (File.Exists(fileName) == false)
    {
      System.Windows.MessageBox.Show("The file '" + fileName + "' does not exist",
                                     "Problem",
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Hand);

      return false;
    }

           // 'fileStream', 'binReader' are global to this class so that
           // they can be closed by a separate method; they encapsulate
           // the file IO passed in
    fileStream = File.Open(fileName,
                           FileMode.Open,
                           FileAccess.Read,
                           FileShare.None);
    // FileShare.None blocks other opens of the file until CloseFile runs.
    if (fileStream != null)
    {
      opened = true;
      FileInfo fileInfo = new FileInfo(fileName);
      fileSize = fileInfo.Length;

      binReader = new BinaryReader(fileStream);
    }
    return opened;
  }
}
