using System;
using System.IO;
using System.Windows;

static class FontFileReader2
{
  static Stream fileStream;
  static BinaryReader binReader;

  static FontFileReader2()
  {
  }

  public static bool LoadFontFile(string s,
                                  ref UInt16 bytenum,
                                  ref UInt16[] blocks)
  {
    // Returns 'true' if file initialized properly; if that is
    // false, 'blocks' - derived return value - isn't valid

    bool result = true;
    bool opened = false;
    Int64 fiSize = 0;
    Int64 bytePos = 0;

    opened = OpenFile(s, ref fiSize);
    if (opened == false)
    {
      result = false;
      MessageBox.Show("The file '" + s + "' could not be read.",
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }
    else
    {
      UInt16 firstBlock = 0;
      UInt16 lastBlock = 0;

      result = ReadHeader(fiSize,
                          ref bytePos,
                          ref bytenum);

      if (result == false)
      {
        MessageBox.Show("Unable to read file header of '" + s + "'.",
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else
      {
        result = ReadDescriptor(s,
                                fiSize,
                                bytenum,
                                ref bytePos,
                                ref firstBlock,
                                ref lastBlock);

        if (result == false)
        {
          MessageBox.Show("Unable to read file header of '" + s + "'.",
                          "Problem",
                          MessageBoxButton.OK,
                          MessageBoxImage.Hand);
        }
        else
        {
          result = ReadIndex(bytePos, firstBlock, lastBlock, ref blocks);
          if (result == false)
          {
            MessageBox.Show("Unable to read file header of '" + s + "'.",
                            "Problem",
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
          }
        }
      }

      CloseFile();
    }

    return result;
  }

  static bool ReadHeader(Int64 flen,
                         ref Int64 offset,
                         ref UInt16 bynum)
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

      int n0 = startPos + 12;
      if (flen <= n0)
        n0 = unchecked((int)(flen - 1));

      int n = startPos;
      while ((result == true) &&
             (found == false) &&
             (n < n0))
      {
        byte b = binReader.ReadByte();
        if (b == 0x52)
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
        bynum = unchecked((UInt16)counter);
        offset = n;
      }
      else
        result = false;
    }

    return result;
  }

  static bool ReadDescriptor(string s,
                             Int64 fileSize,
                             UInt16 byteIndex,
                             ref Int64 byteOffset,
                             ref UInt16 firstBlockIndex,
                             ref UInt16 lastBlockIndex)
  {
    bool result = true;

    string se = "The file '" + s + "' appears to be";
    string ap = " and could not be read.";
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

      int n0 = pos + 12;
      if (fileSize <= n0)
        n0 = unchecked((int)(fileSize - 1));

      int n = pos;
      while ((result == true) &&
             (found == false) &&
             (n < n0))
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
        dataStart = unchecked((UInt16)n);
        dataLength = unchecked((UInt16)counter);
      }
      else
        result = false;
    }

    if (result == false)
    {
      MessageBox.Show(se + " damaged" + ap,
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }
    else if ((dataLength + dataStart) > fileSize)
    {
      result = false;
      MessageBox.Show(se + StringTable.zy(-207294472) + dataStart +
                      StringTable.zy(-207294495) + dataLength +
                      StringTable.zy(-207294507) + fileSize +
                      StringTable.zy(-207294937) + ap,
                      "Problem",
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand);
    }

    if (result == true)
    {
      binReader.Read(bytes, 0, 18);
      recordLength = unchecked((UInt16) ((bytes[0] * 256) +
                                         (bytes[1])));
      if (recordLength > dataLength)
      {
        result = false;
        MessageBox.Show(se + StringTable.zy(-207298424) + recordLength +
                        StringTable.zy(-207298308) + dataLength +
                        StringTable.zy(-207294937) + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (recordLength != 18)
      {
        result = false;
        MessageBox.Show(se + StringTable.zy(-207298424) + recordLength +
                        StringTable.zy(-207297759) + 18 +
                        StringTable.zy(-207294937) + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
    }

    if (result == true)
    {
      UInt16 blockByteIndex = unchecked((UInt16) ((bytes[2] * 256) +
                                                  (bytes[3])));
      byte dev = bytes[4];
      firstBlockIndex = unchecked((UInt16) ((bytes[6] * 256) +
                                            (bytes[7])));
      lastBlockIndex  = unchecked((UInt16) ((bytes[8] * 256) +
                                            (bytes[9])));
      int block_count = unchecked(lastBlockIndex - firstBlockIndex + 1);
      byteOffset = dataStart + recordLength;

      if (blockByteIndex != byteIndex)
      {
        result = false;
        MessageBox.Show(se + " damaged - expected starting " +
                        " byteindex " + blockByteIndex +
                        " does not match " + byteIndex +
                        "." + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (dev != 0x03)
      {
        result = false;
        MessageBox.Show(se + " damaged - expected " +
                        " block type 0x03 " +
                        " but found " + dev +
                        "." + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (firstBlockIndex > lastBlockIndex)
      {
        result = false;
        MessageBox.Show(se + " damaged - block number " +
                        firstBlockIndex + StringTable.zy(-207297566) +
                        lastBlockIndex +
                        "." + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (lastBlockIndex > 255)
      {
        result = false;
        MessageBox.Show(se + " incorrectly sized - expected " +
                        "fewer than 255 blocks " +
                        "but found " + lastBlockIndex +
                        "." + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
      else if (dataLength != (18 + (block_count * 2)))
      {
        result = false;
        MessageBox.Show(se + " damaged - trailer record count of " + dataLength +
                        " does not correspond to the present block count of " +
                             block_count + StringTable.zy(-207297945) + ap,
                        "Problem",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
    }

    return result;
  }

  static bool ReadIndex(Int64 pos,
                        UInt16 firstBlockIndex,
                        UInt16 lastBlockIndex,
                        ref UInt16[] list)
  {
    bool result = true;

    byte[] bytes  = new byte[(256 * 2)];
    int count = (lastBlockIndex - firstBlockIndex + 1);
    int numToRead = count * 2;

    fileStream.Seek(pos,
                    SeekOrigin.Begin);
    binReader.Read(bytes, 0, numToRead);

    int offs;
    int bytesAsInt;

    for (int i=0; i<256; i++)
    {
      list[i] = 0xffff;     // not defined
    }

    int relInt = 0;
    for (int i=0; i<count; i++)
    {
      offs = i*2;

      bytesAsInt = bytes[offs    ] * 256 +
                   bytes[offs + 1];

                // The value from the byte pair is stored in 'list[]'
                // at index '(firstBlockIndex + i)'.

      relInt     = firstBlockIndex + i;
      list[relInt] = unchecked((UInt16)bytesAsInt);
    }

    return result;
  }

  static void CloseFile()
  {
    binReader.Close();
    fileStream.Close();
  }

  public static bool ExportFontData(BinaryWriter writer,
                                    string            from)
  {
    bool result = true;
    bool opened = false;
    Int64 fiSize = 0;

    opened = OpenFile(from, 
                      ref fiSize);
    if (opened == false)
    {
      result = false;
    }
    else
    {
      // Copy the whole file to the writer
      int read = 0;
      bool test = false;
      byte[] buffer = new byte[ 2048 ];

      while (test == false)
      {
        read = binReader.Read(buffer,
                              0,
                              2048);

        if (read == 0)
          test = true;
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

  static bool OpenFile(string s, ref Int64 fi)
  {
    bool opened = false;

    if ((s == null) || (s == string.Empty))
    {
      System.Windows.MessageBox.Show("No filename supplied",
                                     "Problem",
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Hand);

      return false;
    }

    if (File.Exists(s) == false)
    {
      System.Windows.MessageBox.Show("The file '" + s + "' does not exist",
                                     "Problem",
                                     MessageBoxButton.OK,
                                     MessageBoxImage.Hand);

      return false;
    }

           // 'fileStream', 'binReader' are global to this class so that
           // they can be closed by a separate method; they encapsulate
           // the file IO passed in
    fileStream = File.Open(s,
                           FileMode.Open,
                           FileAccess.Read,
                           FileShare.None);
    if (fileStream != null)
    {
      opened = true;
      FileInfo fi2 = new FileInfo(s);
      fi = fi2.Length;

      binReader = new BinaryReader(fileStream);
    }
    return opened;
  }
}
