using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;

internal static partial class CodePageWriter
{
    private static OutputSink.OutputMode outputMode;

    public static void SetMode(OutputSink.OutputMode printerEmulation)
    {
        outputMode = printerEmulation;
    }

    static public void WriteBinaryData(System.Data.DataTable pcl, Codes.MessageKind tipo, byte[] buffer, int recNo, int tag, int totalCount, string shortDesc, bool split, bool isBitmap, bool isFont, Codes.CellStyle command, int recordLength)
    {

        if (!split)
        {
            if (isFont)
            {
                ReportWriter.AddRow(pcl, tipo, command, (recNo + tag), recordLength, shortDesc, string.Concat(StringTable.Get(-207257675), totalCount, StringTable.Get(-207257694)), System.String.Empty);
            }
            else
            {
                ReportWriter.AddRow(pcl, tipo, System.String.Empty, shortDesc, string.Concat(StringTable.Get(-207257675), totalCount, StringTable.Get(-207257694)), System.String.Empty);
            }
        }
        else
        {
            string filePrefix;
            if (isBitmap)
            {
                filePrefix = StringTable.Get(-207257699);
            }
            else
            {
                filePrefix = StringTable.Get(-207257675);
            }

            bool firstRecord = true;
            int recLength = tag;

            for (int records = 0; records < totalCount; records += 16)
            {
                int reclen;
                if (records + 16 > totalCount)
                {
                    reclen = totalCount - records;
                }
                else
                {
                    reclen = 16;
                }

                if (firstRecord)
                {
                    if (isFont)
                    {
                        ReportWriter.AddRow(pcl, tipo, command, (recNo + recLength), recordLength, shortDesc, string.Concat(StringTable.Get(-207257675), totalCount, StringTable.Get(-207257694)), filePrefix + ReportWriter.ToHex(buffer, recLength, reclen) + StringTable.Get(-207257714));
                    }
                    else
                    {
                        ReportWriter.AddRow(pcl, tipo, System.String.Empty, shortDesc, string.Concat(StringTable.Get(-207257675), totalCount, StringTable.Get(-207257694)), filePrefix + ReportWriter.ToHex(buffer, recLength, reclen) + StringTable.Get(-207257714));
                    }
                }
                else
                {
                    if (isFont)
                    {
                        ReportWriter.AddRow(pcl, tipo, command, (recNo + recLength), recordLength, System.String.Empty, System.String.Empty, filePrefix + ReportWriter.ToHex(buffer, recLength, reclen) + StringTable.Get(-207257714));
                    }
                    else
                    {
                        ReportWriter.AddRow(pcl, tipo, System.String.Empty, System.String.Empty, System.String.Empty, filePrefix + ReportWriter.ToHex(buffer, recLength, reclen) + StringTable.Get(-207257714));
                    }
                }

                firstRecord = false;

                recLength += reclen;
            }
        }
    }

    static public string DecodeByte(byte character, Codes.ByteKind type, byte follow, Codes.EncodingMap printer)
    {
        int c = character;
        return DecodeCharacter(c, type, follow, printer);
    }

    static public string DecodeDoubleByte(byte character, byte follow, bool swap, Codes.ByteKind type, byte followType, Codes.EncodingMap printer)
    {
        byte len1;
        byte len2;
        if (swap)
        {
            len1 = character;
            len2 = follow;
        }
        else
        {
            len1 = follow;
            len2 = character;
        }
        int c = len1 * 256 + len2;
        return DecodeCharacter(c, type, followType, printer);
    }

    static public bool WriteSequenceRun(System.Data.DataTable pcl, Codes.MessageKind tipo, ParseState pclBuffer, Codes.LanguageKind printerType, byte[] buffer, int end, int recStart, ref int pclPos, ref int contRecStart, ref bool contAdded, bool split, bool em, bool lineFeeds, byte escape, string escChar, int fontStartPos, Codes.ByteKind switchFontChar, byte followFontChar, Codes.EncodingMap printer, Codes.CellStyle command, int recordLength)
    {
        bool escapeFound = false;
        string esc = System.String.Empty;
        string curLine = System.String.Empty;
        int dbPos, leftover, curPos, curStart;
        bool isEsc = false;
        bool isLineFeed = false;
        bool isFirst = true;
        bool continued = false;
        bool codeFound = false;
        bool codeFlag = false;
        Codes.ActionKind action = Codes.ActionKind.None;
        string codeDesc = System.String.Empty;
        string codeName = System.String.Empty;

        contAdded = false;
        curPos = contRecStart;
        curStart = curPos;
        leftover = pclPos - recStart;
        if (leftover > 0)
        {
            dbPos = recStart;
        }
        else
        {
            dbPos = pclPos;
            leftover = 0;
        }

        while (!isEsc && !escapeFound && !contAdded && dbPos > 0)
        {
            bool skipEscape = isFirst && em;

            byte thisByte = buffer[curPos];
            bool isLeadByte = false;
            bool isMultiByte = false;

            if (fontStartPos == 21)
            {
                if (thisByte >= 33)
                {
                    isLeadByte = true;
                }
            }
            else if (fontStartPos == 31)
            {
                if (thisByte >= 129 && thisByte <= 159)
                {
                    isLeadByte = true;
                }
                else if (thisByte >= 224 && thisByte <= 252)
                {
                    isLeadByte = true;
                }
            }
            else if (fontStartPos == 38)
            {
                if (thisByte >= 128)
                {
                    isLeadByte = true;
                }
            }
            else if (fontStartPos == 83 && thisByte >= 128)
            {
                isMultiByte = true;
            }

            if (isLeadByte)
            {
                if (dbPos == 1)  //End Of record
                {
                    contAdded = true;
                }
                else
                {
                    curPos += 1;
                    dbPos -= 1;
                    byte nextByte = buffer[curPos];
                    esc = DecodeDoubleByte(thisByte, nextByte, true, switchFontChar, followFontChar, printer);
                    curLine += esc;
                }
            }
            else if (isMultiByte)
            {
                int len = MultiByteTable.TrailByteCounts[thisByte] + 1; //length needed.

                if (len > dbPos)
                {
                    contAdded = true;	//End of var length record.
                }
                else
                {
                    int len2 = 0;
                    MultiByteTable.DecodeStatus status;
                    byte[] sa = new byte[len];

                    for (int i = 0; i < len; i++)
                    {
                        sa[i] = buffer[curPos + i];
                    }
                    status = MultiByteTable.Decode(sa, len, ref len2);

                    if (status == MultiByteTable.DecodeStatus.Ok)
                    {
                        esc = string.Concat(StringTable.Get(-207257722), len2.ToString(StringTable.Get(-207257604)), StringTable.Get(-207257714));
                    }
                    else
                    {
                        esc = StringTable.Get(-207257611);
                    }

                    curLine += esc;
                    curPos += len - 1;
                    dbPos -= len - 1;
                }
            }
            else
            {
                if (thisByte == escape && !skipEscape)
                {
                    escapeFound = true;
                }

                if (!lineFeeds)
                {
                    if (thisByte == 27 && !skipEscape)
                    {
                        isEsc = true;
                    }
                    else if (printerType == Codes.LanguageKind.PCL)
                    {
                        codeFound = ControlCodeTable.LookupCode(recordLength, thisByte, ref codeFlag, ref codeName, ref action, ref codeDesc);
                    }
                    else if (printerType == Codes.LanguageKind.HPGL2)
                    {
                        codeFound = ControlCodeTable.LookupCode(recordLength, thisByte, ref codeFlag, ref codeName, ref action, ref codeDesc);
                        if (codeFound)
                        {
                            escapeFound = true;
                        }
                    }

                    if (thisByte == 10)
                    {
                        isLineFeed = true;
                    }
                }

                if (!codeFound && !isEsc && !isLineFeed)
                {
                    esc = DecodeByte(thisByte, switchFontChar, followFontChar, printer);
                    curLine += esc;
                }
            }

            if (!contAdded)
            {
                if (isLineFeed || codeFound || isEsc)
                {
                    if (curLine != System.String.Empty)
                    {
                        if (!continued)
                        {
                            if (split)
                            {
                                ReportWriter.AddRow(pcl, Codes.MessageKind.None, command, end + curStart, recordLength, escChar, System.String.Empty, curLine);
                            }
                            else
                            {
                                ReportWriter.AddRow(pcl, Codes.MessageKind.None, System.String.Empty, escChar, System.String.Empty, curLine);
                            }
                        }
                        else
                        {
                            if (split)
                            {
                                ReportWriter.AddRow(pcl, Codes.MessageKind.None, command, end + curStart, recordLength, System.String.Empty, System.String.Empty, curLine);
                            }
                            else
                            {
                                ReportWriter.AddRow(pcl, Codes.MessageKind.None, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                            }
                        }
                        continued = false;
                    }

                    if (codeFound)
                    {
                        if (outputMode == OutputSink.OutputMode.Interpret && action != Codes.ActionKind.None)
                        {
                            pclBuffer.SetEscape(action);
                            escapeFound = RecordSerializer.ApplyRowChanges(false, true, -1, curPos, 1, end, pclBuffer, pcl, command);
                            action = pclBuffer.GetEscape();
                            tipo = pclBuffer.GetTerminator();
                            if (action == Codes.ActionKind.Handled)
                            {
                                tipo = Codes.MessageKind.None;
                            }
                            pclBuffer.SetEscape(action);
                        }
                        codeFound = false;
                        isLineFeed = false;
                        if (split)
                        {
                            ReportWriter.AddRow(pcl, tipo, command, end + curPos, recordLength, StringTable.Get(-207257633), codeName, codeDesc);
                        }
                        else
                        {
                            ReportWriter.AddRow(pcl, tipo, System.String.Empty, StringTable.Get(-207257633), codeName, codeDesc);
                        }
                        continued = false;
                    }

                    curLine = System.String.Empty;
                    curStart = curPos + 1;
                    isLineFeed = false;
                }
                else if (curLine.Length >= 52)	//Line too long.. Split it to be able to read it.
                {
                    if (!continued)
                    {
                        if (split)
                        {
                            ReportWriter.AddRow(pcl, tipo, command, end + curStart, recordLength, escChar, System.String.Empty, curLine);
                        }
                        else
                        {
                            ReportWriter.AddRow(pcl, Codes.MessageKind.None, System.String.Empty, escChar, System.String.Empty, curLine);
                        }
                        continued = true;
                    }
                    else
                    {
                        if (split)
                        {
                            ReportWriter.AddRow(pcl, tipo, command, end + curStart, recordLength, System.String.Empty, System.String.Empty, curLine);
                        }
                        else
                        {
                            ReportWriter.AddRow(pcl, tipo, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                        }
                    }

                    curLine = System.String.Empty;
                    curStart = curPos + 1;
                }

                if (!isEsc)
                {
                    curPos += 1;
                    dbPos -= 1;
                }

                isFirst = false;
            }
        }

        if (curLine != System.String.Empty)
        {
            if (!continued)
            {
                if (split)
                {
                    ReportWriter.AddRow(pcl, tipo, command, end + curStart, recordLength, escChar, System.String.Empty, curLine);
                }
                else
                {
                    ReportWriter.AddRow(pcl, tipo, System.String.Empty, escChar, System.String.Empty, curLine);
                }
            }
            else
            {
                if (split)
                {
                    ReportWriter.AddRow(pcl, tipo, command, end + curStart, recordLength, System.String.Empty, System.String.Empty, curLine);
                }
                else
                {
                    ReportWriter.AddRow(pcl, tipo, System.String.Empty, System.String.Empty, System.String.Empty, curLine);
                }
            }
        }
        contRecStart = curPos;
        pclPos = dbPos + leftover;
        return escapeFound;
    }

    static string DecodeCharacter(int character, Codes.ByteKind type, byte follow, Codes.EncodingMap printer)
    {
        string result = System.String.Empty;
        byte len1 = (byte)((character >> 8) & 0xFF); //first char
        byte len2 = (byte)((character & 0xFF));	//sec char

        CharClass charCode;

        if (character > 0xff)
        {
            charCode = CharClass.DoubleByte;
        }
        else if (character == 32)
        {
            charCode = CharClass.Space;
        }
        else if (character == 127)
        {
            charCode = CharClass.Delete;
        }
        else if (character < 33)
        {
            charCode = CharClass.Control;
        }
        else if (printer == Codes.EncodingMap.SevenBit && character >= 128)
        {
            charCode = CharClass.Undefined;
        }
        else if (printer == Codes.EncodingMap.EightBit && character >= 160)
        {
            charCode = CharClass.Printable;
        }
        else if (printer == Codes.EncodingMap.EightBit && character >= 128)
        {
            charCode = CharClass.HighControl;
        }
        else
        {
            charCode = CharClass.Printable;
        }

        string charDesc;
        switch (type)
        {
            case Codes.ByteKind.Mnemonic:
                if (charCode == CharClass.DoubleByte)
                {
                    result = (StringTable.Get(-207257658));
                }
                else if (charCode == CharClass.Delete)
                {
                    result = (StringTable.Get(-207258062));
                }
                else if (charCode == CharClass.Control)
                {
                    charDesc = StringTable.Get(-207258066).Substring(character * 5, 5);
                    if (charDesc.Substring(4, 1) == StringTable.Get(-207320673))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else if (charCode == CharClass.Undefined)
                {
                    result = (StringTable.Get(-207257862));
                }
                else if (charCode == CharClass.HighControl)
                {
                    charDesc = StringTable.Get(-207257866).Substring((character - 128) * 6, 6);
                    if (charDesc.Substring(4, 2) == StringTable.Get(-207321916))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else if (charDesc.Substring(5, 1) == StringTable.Get(-207320673))
                    {
                        result = charDesc.Substring(0, 5);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else
                {
                    result = ReportWriter.ToChar(len2);
                }
                break;

            case Codes.ByteKind.MnemonicWithSpace:
                if (charCode == CharClass.DoubleByte)
                {
                    result = (StringTable.Get(-207257658));
                }
                else if (charCode == CharClass.Delete)
                {
                    result = (StringTable.Get(-207258062));
                }
                else if (charCode == CharClass.Control || charCode == CharClass.Space)
                {
                    charDesc = StringTable.Get(-207258066).Substring(character * 5, 5);
                    if (charDesc.Substring(4, 1) == StringTable.Get(-207320673))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else if (charCode == CharClass.Undefined)
                {
                    result = (StringTable.Get(-207257862));
                }
                else if (charCode == CharClass.HighControl)
                {
                    charDesc = StringTable.Get(-207257866).Substring((character - 128) * 6, 6);
                    if (charDesc.Substring(4, 2) == StringTable.Get(-207321916))
                    {
                        result = charDesc.Substring(0, 4);
                    }
                    else if (charDesc.Substring(5, 1) == StringTable.Get(-207320673))
                    {
                        result = charDesc.Substring(0, 5);
                    }
                    else
                    {
                        result = charDesc;
                    }
                }
                else
                {
                    result = ReportWriter.ToChar(len2);
                }
                break;

            case Codes.ByteKind.Hex:
                if (charCode == CharClass.DoubleByte)
                {
                    result = (StringTable.Get(-207261271) + ReportWriter.ToHex(len1) + ReportWriter.ToHex(len2) + StringTable.Get(-207257714));
                }
                else if (charCode == CharClass.Space || charCode == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(len2);
                }
                else
                {
                    result = (StringTable.Get(-207261271) + ReportWriter.ToHex(len2) + StringTable.Get(-207257714));
                }
                break;

            case Codes.ByteKind.Substitute:
                if (charCode == CharClass.Space || charCode == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(len2);
                }
                else
                {
                    result = (StringTable.Get(-207261279));
                }
                break;

            case Codes.ByteKind.Blank:
                if (charCode == CharClass.Space || charCode == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(len2);
                }
                else
                {
                    result = (StringTable.Get(-207320673));
                }
                break;

            case Codes.ByteKind.Replace:
                if (charCode == CharClass.Space || charCode == CharClass.Printable)
                {
                    result = ReportWriter.ToChar(len2);
                }
                else
                {
                    result = ReportWriter.ToChar(follow);
                }
                break;
        }
        return result;
    }
}
