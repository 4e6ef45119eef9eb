/*
 * Encodes printer-language commands as bytes and writes them to a BinaryWriter. The Append methods
 * write one tagged operand into a caller's byte array at a shared position that they advance, and
 * each operand ends with 0xF8 and an attribute code byte. The Write methods fill a local buffer
 * with operands followed by one command byte, then pass it to FlushBuffer or write it directly.
 * When inStream is true, FlushBuffer first writes a prefix that carries the data length, so the
 * bytes are embedded as stream data. WriteDocumentHeader emits the job header and session-opening
 * commands, and WriteStringTrailer emits the session-closing ones.
 */
using System;
using System.IO;
using System.Text;

internal static class OperatorEncoder
{
	/// <summary>
	/// Three zero bytes, shared read-only by reference.
	/// </summary>
	public static readonly byte[] ZeroPadding = new byte[3];

	public static readonly byte[] FillMarker = new byte[2] { 0xFF, 0x00 };

	/// <summary>
	/// Per-character width table with 95 entries, one for each character code from 32 through 126.
	/// WriteGlyphRun indexes it with the code minus 32 and scales the entry by point size.
	/// </summary>
	public static readonly short[] RegularGlyphWidths = new short[]
		{
			833,833,1064,1668,1668,2667,2000,572,999,999,1167,1751,833,999,833,833,1668,1668,1668,1668,1668,1668,1668,1668,1668,1668,833,833,1751,1751,1751,1668,3045,2000,2000,2166,2166,2000,1832,2333,2166,833,1500,2000,1668,2499,2166,2333,2000,2333,2166,2000,1832,2166,2000,2831,2000,2000,1832,833,833,833,1407,1668,999,1668,1668,1500,1668,1668,833,1668,1668,666,666,1500,666,2499,1668,1668,1668,1668,999,1500,833,1668,1500,2166,1500,1500,1500,1001,779,1001,1751
		};

	/// <summary>
	/// Width table with the same 95-entry layout and indexing as RegularGlyphWidths.
	/// </summary>
	public static readonly short[] BoldGlyphWidths = new short[]
		{
			833,999,1422,1668,1668,2667,2166,713,999,999,1167,1751,833,999,833,833,1668,1668,1668,1668,1668,1668,1668,1668,1668,1668,999,999,1751,1751,1751,1832,2925,2166,2166,2166,2166,2000,1832,2333,2166,833,1668,2166,1832,2499,2166,2333,2000,2333,2166,2000,1832,2166,2000,2831,2000,2000,1832,999,833,999,1751,1668,999,1668,1832,1668,1832,1668,999,1832,1832,833,833,1668,833,2667,1832,1832,1832,1832,1167,1668,999,1832,1668,2333,1668,1668,1500,1167,839,1167,1751
		};

	/// <summary>
	/// Every entry is 1800, so each character gets the same advance. At 12 points WriteGlyphRun
	/// gives 1800 * 12 / 360 = 60 per character.
	/// </summary>
	public static readonly short[] MonospaceGlyphWidths = new short[]
		{
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800,1800,1800,1800,1800,1800,
			1800,1800,1800,1800,1800
		};

	/// <summary>
	/// Writes 7 bytes: tag 0xC5, the four BitConverter bytes of the float, 0xF8 and the attribute.
	/// Like every Append method it does no bounds check, so a buffer with too little room throws
	/// IndexOutOfRangeException after earlier bytes are already stored.
	/// </summary>
	public static void AppendFloatOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, float value)
	{
		buffer[pos++] = 0xC5;
		byte[] bytes = BitConverter.GetBytes(value);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = bytes[2];
		buffer[pos++] = bytes[3];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 11 bytes: tag 0xD5, two 4-byte floats in BitConverter byte order (little-endian on
	/// usual platforms), then 0xF8 and the attribute.
	/// </summary>
	public static void AppendFloatPairOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, float first, float second)
	{
		buffer[pos++] = 0xD5;

		byte[] bytes = BitConverter.GetBytes(first);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = bytes[2];
		buffer[pos++] = bytes[3];

		bytes = BitConverter.GetBytes(second);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = bytes[2];
		buffer[pos++] = bytes[3];
		
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 5 bytes: tag 0xC3, the two bytes of the signed value, 0xF8 and the attribute.
	/// </summary>
	public static void AppendShortOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short value)
	{
		buffer[pos++] = 0xC3;
		byte[] bytes = BitConverter.GetBytes(value);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 6 + 2 * count bytes: tag 0xCB, 0xC1, the 16-bit count, each value as two bytes, then
	/// 0xF8 and the attribute. values must hold at least count entries, and a count of zero or less
	/// writes no elements.
	/// </summary>
	public static void AppendShortArrayOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short count, short[] values)
	{
		buffer[pos++] = 0xCB;
		buffer[pos++] = 0xC1;
		byte[] bytes = BitConverter.GetBytes(count);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		for (int i = 0; i < count; i++) {
			bytes = BitConverter.GetBytes(values[i]);
			buffer[pos++] = bytes[0];
			buffer[pos++] = bytes[1];
		}
		
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 11 bytes: tag 0xE3, four signed 16-bit values in argument order, 0xF8 and the
	/// attribute.
	/// </summary>
	public static void AppendFourShortOperands(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short first, short second, short third, short fourth)
	{
		buffer[pos++] = 0xE3;
		byte[] bytes = BitConverter.GetBytes(first);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(second);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(third);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(fourth);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 7 bytes: tag 0xD3, two signed 16-bit values, 0xF8 and the attribute. WriteGlyphRun
	/// uses it for the cursor point.
	/// </summary>
	public static void AppendShortPairOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short first, short second)
	{
		buffer[pos++] = 0xD3;
		byte[] bytes = BitConverter.GetBytes(first);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		bytes = BitConverter.GetBytes(second);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 4 bytes: tag 0xC0, the raw byte, 0xF8 and the attribute.
	/// </summary>
	public static void AppendByteOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, byte value)
	{
		buffer[pos++] = 0xC0;
		buffer[pos++] = value;
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Uses the same 0xC8 0xC1 header as the byte-array form, but from each short only bytes[0] is
	/// written. The result is 6 + count bytes, and a value such as 300 is stored as 44.
	/// </summary>
	public static void AppendTaggedShortArray(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short count, short[] values)
	{
		buffer[pos++] = 0xC8;
		buffer[pos++] = 0xC1;
		byte[] bytes = BitConverter.GetBytes(count);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		// Only the low byte of each element goes out, which keeps the data one byte per entry to
		// match the header.
		for (int i = 0; i < count; i++) {
			bytes = BitConverter.GetBytes(values[i]);
			buffer[pos++] = bytes[0];
		}
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 6 + count bytes: the 0xC8 0xC1 header, the 16-bit count, count raw bytes, then 0xF8
	/// and the attribute. WriteByteArrayCommand sizes its buffer on exactly this length.
	/// </summary>
	public static void AppendByteArrayOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short count, byte[] values)
	{
		buffer[pos++] = 0xC8;
		buffer[pos++] = 0xC1;
		byte[] bytes = BitConverter.GetBytes(count);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		for (int i = 0; i < count; i++) {
			buffer[pos++] = values[i];
		}
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 6 + text.Length bytes with the same header as AppendByteArrayOperand. Each char is
	/// cast to byte, so only its low 8 bits are kept and characters above 255 change value. A null
	/// text throws before anything is written.
	/// </summary>
	public static void AppendStringOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, string text)
	{
		buffer[pos++] = 0xC8;
		buffer[pos++] = 0xC1;
		byte[] bytes;
		// The length is narrowed to short. A string longer than 32767 characters wraps negative,
		// and the loop then writes no characters.
		short length = (short)text.Length;
		bytes = BitConverter.GetBytes(length);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		for (int i = 0; i < length; i++) {
			buffer[pos++] = (byte)text[i];
		}
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 5 bytes: tag 0xC1, the two bytes of the unsigned value, 0xF8 and the attribute.
	/// </summary>
	public static void AppendUShortOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, ushort value)
	{
		buffer[pos++] = 0xC1;
		byte[] bytes = BitConverter.GetBytes(value);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 6 + 2 * count bytes, like AppendShortArrayOperand but with tag 0xC9 and unsigned
	/// elements.
	/// </summary>
	public static void AppendUShortArrayOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, short count, ushort[] values)
	{
		buffer[pos++] = 0xC9;
		buffer[pos++] = 0xC1;
		byte[] bytes = BitConverter.GetBytes(count);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		for (int i = 0; i < count; i++) {
			bytes = BitConverter.GetBytes(values[i]);
			buffer[pos++] = bytes[0];
			buffer[pos++] = bytes[1];
		}
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 11 bytes: tag 0xE1, four unsigned 16-bit values in argument order, 0xF8 and the
	/// attribute.
	/// </summary>
	public static void AppendFourUShortOperands(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, ushort first, ushort second, ushort third, ushort fourth)
	{
		buffer[pos++] = 0xE1;
		byte[] bytes = BitConverter.GetBytes(first);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(second);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(third);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];

		bytes = BitConverter.GetBytes(fourth);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 7 bytes: tag 0xD1, two unsigned 16-bit values, 0xF8 and the attribute. The
	/// page-origin and units-per-measure operands use this form.
	/// </summary>
	public static void AppendUShortPairOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, ushort first, ushort second)
	{
		buffer[pos++] = 0xD1;
		byte[] bytes = BitConverter.GetBytes(first);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		bytes = BitConverter.GetBytes(second);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes 7 bytes: tag 0xC2, four bytes of the unsigned value, 0xF8 and the attribute.
	/// FlushBuffer uses it for the stream data length.
	/// </summary>
	public static void AppendUIntOperand(ref byte[] buffer, ref int pos, FontEncoder.OperandCode attribute, uint value)
	{
		buffer[pos++] = 0xC2;
		byte[] bytes = BitConverter.GetBytes(value);
		buffer[pos++] = bytes[0];
		buffer[pos++] = bytes[1];
		buffer[pos++] = bytes[2];
		buffer[pos++] = bytes[3];
		buffer[pos++] = 0xF8;
		buffer[pos++] = (byte)attribute;
	}

	/// <summary>
	/// Writes a bare value with no attribute trailer. It takes the short form when the value is
	/// below 256: 200 becomes FB C8 (2 bytes), while 300 takes the long form FA 2C 01 00 00 (5
	/// bytes).
	/// </summary>
	public static void AppendIntOperand(ref byte[] buffer, ref int pos, int value)
	{
		byte[] bytes = BitConverter.GetBytes(value);
		// The comparison is signed, so a negative value also takes the 1-byte form and keeps only
		// its low byte.
		if (value < 256) {
			buffer[pos++] = 0xFB;
			buffer[pos++] = bytes[0];
		} else {
			buffer[pos++] = 0xFA;
			buffer[pos++] = bytes[0];
			buffer[pos++] = bytes[1];
			buffer[pos++] = bytes[2];
			buffer[pos++] = bytes[3];
		}
	}

	/// <summary>
	/// A command is a single byte that follows its operands. The encoders here always append
	/// operands first and the command last.
	/// </summary>
	public static void AppendCommand(ref byte[] buffer, ref int pos, Command.CommandChar command)
	{
		buffer[pos++] = (byte)command;
	}

	/// <summary>
	/// The buffer of 6 bytes covers the larger 5-byte form of AppendIntOperand for any ushort. A
	/// value of 300 therefore fills 5 bytes and 100 fills 2.
	/// </summary>
	public static void WriteIntegerOperator(BinaryWriter writer, bool inStream, ushort value)
	{
		int size, pos = 0;
		size = 6;
		byte[] buffer = new byte[size];
		AppendIntOperand(ref buffer, ref pos, value);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Selects a font. It sends the padded name, the symbol set and a character size, then the
	/// SetFont command.
	/// </summary>
	public static void WriteFontLine(BinaryWriter writer, bool inStream, float pointSize, ushort symbolSet, string fontName)
	{
		byte[] buffer = new byte[256];
		int pos = 0;

		// Converts points with 600/72, so 12 points gives 100.
		float charSize = pointSize * 600f / 72f;
		int length = fontName.Length;
		// Names shorter than 16 characters are padded with spaces to exactly 16, so "Arial" gets
		// 11 spaces. Longer names are sent unchanged, and the 256-byte buffer holds names of up to
		// 237 characters.
		if (length < 16) {
			string padding = new string(' ', 16 - length);
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, fontName + padding);
		} else {
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, fontName);
		}
		AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.SymbolSet, symbolSet);
		AppendFloatOperand(ref buffer, ref pos, FontEncoder.OperandCode.CharSize, charSize); // Font size
		AppendCommand(ref buffer, ref pos, Command.CommandChar.SetFont);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Emits a byte-array operand and then BeginChar, in 6 + count + 1 bytes. data must hold at
	/// least count bytes.
	/// </summary>
	public static void WriteByteArrayCommand(BinaryWriter writer, bool inStream, short count, byte[] data)
	{ 
		int size, pos = 0;
		size = 6 + count + 1;
		byte[] buffer = new byte[size];
		AppendByteArrayOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, count, data);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginChar);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Emits the single EndChar command byte, optionally wrapped as stream data.
	/// </summary>
	public static void WriteSimpleCommand(BinaryWriter writer, bool inStream)
	{
		int size, pos = 0;
		size = 1;
		byte[] buffer = new byte[size];
		AppendCommand(ref buffer, ref pos, Command.CommandChar.EndChar);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Eleven bytes hold two 5-byte unsigned operands, for the character code and the data size,
	/// plus the ReadChar command.
	/// </summary>
	public static void WriteUShortPairCommand(BinaryWriter writer, bool inStream, ushort charCode, ushort charDataSize)
	{ 
		int size, pos = 0;
		size = 11;
		byte[] buffer = new byte[size];
		AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.CharCode, charCode);
		AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.CharDataSize, charDataSize);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.ReadChar);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// The size 6 + count + 4 + 1 covers the byte array, the 4-byte FontFormat operand and the
	/// BeginFontHeader command.
	/// </summary>
	public static void WriteByteArrayWithFlagCommand(BinaryWriter writer, bool inStream, short count, byte[] data, byte fontFormat)
	{ 
		int size, pos = 0;
		size = 6 + count + 4 + 1;
		byte[] buffer = new byte[size];
		AppendByteArrayOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, count, data);
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontFormat, fontFormat);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginFontHeader);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Emits the single EndFontHeader command byte.
	/// </summary>
	public static void WriteClosePathCommand(BinaryWriter writer, bool inStream)
	{
		int size, pos = 0;
		size = 1;
		byte[] buffer = new byte[size];
		AppendCommand(ref buffer, ref pos, Command.CommandChar.EndFontHeader);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Six bytes hold the 5-byte header-length operand plus ReadFontHeader.
	/// </summary>
	public static void WriteUShortCommand(BinaryWriter writer, bool inStream, ushort headerLength)
	{
		int size, pos = 0;
		size = 6;
		byte[] buffer = new byte[size];
		AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontHeaderLength, headerLength);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.ReadFontHeader);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Pads the font name to 16 characters the same way WriteFontLine does, then appends
	/// RemoveFont. A font is therefore only matched if the same padded name is used.
	/// </summary>
	public static void WriteTextCommand(BinaryWriter writer, bool inStream, string fontName)
	{
		byte[] buffer = new byte[256];
		int pos = 0;
		int length = fontName.Length;

		if (length < 16) {
			string padding = new string(' ', 16 - length);
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, fontName + padding);
		} else {
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.FontName, fontName);
		}
		AppendCommand(ref buffer, ref pos, Command.CommandChar.RemoveFont);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Uses the same 600/72 factor as WriteFontLine, so 36 points gives 300.
	/// </summary>
	public static float ToDeviceUnits(float points)
	{
		return points * 600 / 72;
	}

	/// <summary>
	/// Page Setup Commands
	/// </summary>
	public static void WritePageContent(
		System.IO.BinaryWriter writer,
		int paperIndex, int kindIndex, int orientIndex, int formatIndex,
		bool setMediaAttributes, bool frontSide
	)
	{
		// Everything is written straight to the writer, never through FlushBuffer, so page setup
		// is never wrapped as stream data.
		byte[] buffer = new byte[1024];
		int pos;

		bool isDefault = FormatTable.IsDefault(formatIndex);
		pos = 0;

		// An index outside its table's count leaves that attribute out instead of failing, so
		// out-of-range indices still produce a page.
		if (orientIndex < FontMetrics.GetCount()) {
			AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.Orientation, FontMetrics.GetCode(orientIndex));
		}
		if (paperIndex < PaperTable.GetCount()) {
			AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.MediaSize, PaperTable.GetSlot(paperIndex));
		}
		// The media type and simplex attributes are sent only when setMediaAttributes is set. The
		// media type is also skipped when the kind is NotSet.
		if (setMediaAttributes) {
			if (kindIndex < KindTable.GetCount() && KindTable.GetKind(kindIndex) != KindTable.EntryKind.NotSet) {
				AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.MediaType, KindTable.GetName(kindIndex));
			}
			if (isDefault) {
				AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.SimplexPageMode, 0);
			}
		}

		// The non-default duplex branch runs whether or not setMediaAttributes is set. It picks
		// the duplex code from the orientation and sends page side 0 for the front and 1
		// otherwise.
		if (!isDefault) {
			bool isLandscape = FontMetrics.IsLandscape(orientIndex);
			byte duplexMode = FormatTable.GetCode(formatIndex, isLandscape);
			AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.DuplexPageMode, duplexMode);
			if (frontSide) {
				AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.DuplexPageSide, 0);
			} else {
				AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.DuplexPageSide, 1);
			}
		}

		// BeginPage must follow all the page attributes above. The origin operand of 0,0 comes
		// after it and is consumed by SetPageOrigin.
		AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginPage);

		AppendUShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageOrigin, 0, 0);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPageOrigin);

		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// Sends the copy count with EndPage, which closes the page opened by WritePageContent.
	/// </summary>
	public static void WriteSingleUShortCommand(BinaryWriter writer, ushort copies)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		AppendUShortOperand(ref buffer, ref pos, FontEncoder.OperandCode.PageCopies, copies);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.EndPage);
		writer.Write(buffer, 0, pos);
	}

	public static void WriteDocumentHeader(BinaryWriter writer, string jobName)
	{
		byte[] buffer = new byte[32];
		// The strings go through BinaryWriter.Write(char[]), which encodes chars with the writer's
		// encoding. Characters outside ASCII in jobName may therefore take more than one byte
		// each.
		string text = "\x1B" + "%-12345X@PJL JOB NAME = \"";
		writer.Write(text.ToCharArray(), 0, text.Length);

		text = jobName + "\"\x0A"; // Newline
		writer.Write(text.ToCharArray(), 0, text.Length);

		text = "\x1B" + "%-12345X@PJL ENTER LANGUAGE = PCLXL\x0A"; // Newline
		writer.Write(text.ToCharArray(), 0, text.Length);

		text = ") HP-PCL XL;2;0;PCL Paraphernalia\x0A";
		writer.Write(text.ToCharArray(), 0, text.Length);

		// The 25 operand and command bytes fit in the 32-byte buffer. Units per measure are set to
		// 600 by 600 before BeginSession, and the data source is then opened.
		int pos = 0;
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.Measure, 0);
		AppendUShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.UnitsPerMeasure, 600, 600); // Units of Measure
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.ErrorReport, 2);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginSession);
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.SourceType, 0);
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.DataOrg, 1);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.OpenDataSource);
		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// Closes the output. It optionally removes a named stream, then closes the data source and
	/// ends the session, followed by a fixed 9-byte sequence. With removeStream set, streamName
	/// must be at most 46 characters to fit the 64-byte buffer.
	/// </summary>
	public static void WriteStringTrailer(BinaryWriter writer, bool removeStream, string streamName)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		
		if (removeStream) {
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, streamName);
			AppendCommand(ref buffer, ref pos, Command.CommandChar.RemoveStream);
		}
		
		AppendCommand(ref buffer, ref pos, Command.CommandChar.CloseDataSource);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.EndSession);
		buffer[pos++] = 27;
		buffer[pos++] = 37;
		buffer[pos++] = 45;
		buffer[pos++] = 49;
		buffer[pos++] = 50;
		buffer[pos++] = 51;
		buffer[pos++] = 52;
		buffer[pos++] = 53;
		buffer[pos++] = 88;
		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// Starts a named stream definition. Later Write calls with inStream set wrap their bytes as
	/// stream data until WriteEmptyCommand ends the stream.
	/// </summary>
	public static void WriteLiteralTextCommand(BinaryWriter writer, string streamName)
	{
		byte[] buffer = new byte[256];
		int pos = 0;
		AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, streamName);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginStream);
		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// Writes only the EndStream command byte, never wrapped.
	/// </summary>
	public static void WriteEmptyCommand(BinaryWriter writer)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		AppendCommand(ref buffer, ref pos, Command.CommandChar.EndStream);
		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// Replays a previously defined stream by name with ExecStream.
	/// </summary>
	public static void WriteTextOperatorCommand(BinaryWriter writer, string streamName)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, streamName);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.ExecStream);
		writer.Write(buffer, 0, pos);
	}

	/// <summary>
	/// When inStream is set, the BeginStream command is written unwrapped first and pos is reset.
	/// The header bytes and the scale operands that follow are then wrapped by FlushBuffer as the
	/// stream's first data.
	/// </summary>
	public static void WriteHeaderBlock(BinaryWriter writer, bool inStream, string streamName)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		if (inStream) {
			AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, streamName);
			AppendCommand(ref buffer, ref pos, Command.CommandChar.BeginStream);
			writer.Write(buffer, 0, pos);
			pos = 0;
		}

		// A fixed 24-byte sequence written as it is, before the scale operands.
		buffer[pos++] = 0x29;
		buffer[pos++] = 0x20;
		buffer[pos++] = 0x48;
		buffer[pos++] = 0x50;
		buffer[pos++] = 0x2D;
		buffer[pos++] = 0x50;
		buffer[pos++] = 0x43;
		buffer[pos++] = 0x4C;
		buffer[pos++] = 0x20;
		buffer[pos++] = 0x58;
		buffer[pos++] = 0x4C;
		buffer[pos++] = 0x3B;
		buffer[pos++] = 0x32;
		buffer[pos++] = 0x3B;
		buffer[pos++] = 0x30;
		buffer[pos++] = 0x3B;
		buffer[pos++] = 0x63;
		buffer[pos++] = 0x6F;
		buffer[pos++] = 0x6D;
		buffer[pos++] = 0x6D;
		buffer[pos++] = 0x65;
		buffer[pos++] = 0x6E;
		buffer[pos++] = 0x74;
		buffer[pos++] = 10;

		AppendUShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.UnitsPerMeasure, 600, 600); // Units of Measure
		AppendByteOperand(ref buffer, ref pos, FontEncoder.OperandCode.Measure, 0);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.SetPageScale);

		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// Always unwrapped because inStream is passed as false, since removing a stream cannot itself
	/// be stream data.
	/// </summary>
	public static void WriteNamedTextCommand(BinaryWriter writer, string streamName)
	{
		byte[] buffer = new byte[256];
		int pos = 0;
		AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.StreamName, streamName);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.RemoveStream);
		FlushBuffer(writer, false, buffer, ref pos);
	}

	/// <summary>
	/// Draws text at (x, y). Each character's advance is its table width times pointSize / 360,
	/// truncated toward zero. For example, width 833 at 12 points gives 833 * 0.0333 = 27.77, so
	/// 27. Every character code must lie in 32 through 126 to index the 95-entry table. The
	/// 1024-byte buffer needs 21 + 3 * length bytes, so the text can be at most 334 characters.
	/// </summary>
	public static void WriteGlyphRun(BinaryWriter writer, bool inStream, short[] widths, float pointSize, short x, short y, string text)
	{
		byte[] buffer = new byte[1024];
		int pos = 0;

		short length;
		float scale = pointSize / 360;

		length = (short)text.Length;
		float width;
		short[] advances = new short[length];
		for (int i = 0; i < length; i++) {
			width = widths[(byte)text[i] - 32];
			advances[i] = (short)(width * scale);
		}

		// The cursor is set before the text, and the text and spacing operands must both come
		// before the Text command.
		AppendShortPairOperand(ref buffer, ref pos, FontEncoder.OperandCode.Point, x, y);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.SetCursor);
		AppendStringOperand(ref buffer, ref pos, FontEncoder.OperandCode.TextData, text);
		AppendShortArrayOperand(ref buffer, ref pos, FontEncoder.OperandCode.XSpacingData, length, advances);
		AppendCommand(ref buffer, ref pos, Command.CommandChar.Text);

		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	public static void WriteFlaggedCommand(System.IO.BinaryWriter writer, Command.CommandChar command, bool inStream)
	{
		byte[] buffer = new byte[64];
		int pos = 0;
		AppendCommand(ref buffer, ref pos, command);
		FlushBuffer(writer, inStream, buffer, ref pos);
	}

	/// <summary>
	/// With inStream set, it writes a prefix first: an 8-byte length attribute and ReadStream, then
	/// the length again as a bare int of 2 or 5 bytes. A length of 40 gives a 10-byte prefix, and
	/// 300 gives 13. It then writes the data and sets the caller's position to zero so the buffer
	/// can be refilled.
	/// </summary>
	public static void FlushBuffer(BinaryWriter writer, bool inStream, byte[] data, ref int length)
	{
		if (inStream) {
			int size;
			int pos = 0;
			size = 8;
			// The 256 cutoff matches the form choice in AppendIntOperand, so the prefix array is
			// exactly as long as what is written into it.
			if (length >= 256) {
				size += 5;
			} else {
				size += 2;
			}
			byte[] prefix = new byte[size];
			AppendUIntOperand(ref prefix, ref pos, FontEncoder.OperandCode.StreamDataLength, (uint)length);
			AppendCommand(ref prefix, ref pos, Command.CommandChar.ReadStream);
			AppendIntOperand(ref prefix, ref pos, length);
			writer.Write(prefix, 0, pos);
		}

		writer.Write(data, 0, length);
		length = 0;
	}
}
