#pragma warning disable
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Markup;


using System.Data;
using System.Text;
internal sealed partial class FontHeaderParser
{
	/// <summary>
	/// Stream state supplied by each call. It records whether a FontHeader token is pending, so a
	/// later call resumes instead of starting over. The global:: qualifier binds the name to the
	/// top-level type rather than to any same-named member of this partial class.
	/// </summary>
	private global::ParseState _state;
	
	private ParseOptions _options;
	
	/// <summary>
	/// Created once in the constructor and reused by every ParseFont call; GetGlyphBuilder returns
	/// this same instance.
	/// </summary>
	private BinaryLogDecoder _decoder;
	private DataTable _table;
	private ParseState _stage;
	
	private FontType _fontType;
	
	/// <summary>
	/// Buffer from the latest ParseFont call; every step method indexes it with the bufOffset it is
	/// given.
	/// </summary>
	private byte[] _buffer;
	
	/// <summary>
	/// File position of _buffer[0]. Adding a buffer offset to it gives the file offset printed in
	/// report rows.
	/// </summary>
	private int _fileOffset;
	private int _column;
	/// <summary>
	/// Cleared by any failed check and returned by ParseFont. Nothing sets it back to true until a
	/// fresh header starts.
	/// </summary>
	private bool _valid;
	/// <summary>
	/// True until the first DecodeRecords call for this header, then false, so later calls go to
	/// the decoder as continuations.
	/// </summary>
	private bool _firstSegment;
	/// <summary>
	/// These flags are set from the font type and, for TrueType and Universal headers, again from
	/// descriptor byte 70. They choose the units and formulas used when fields are reported, and
	/// more than one can be true for the same header.
	/// </summary>
	private bool _isBitmap;
	private bool _isIntellifont;
	private bool _isTrueType;
	/// <summary>
	/// False for type codes 10 and 11. For those codes, bytes 36 to 39 are reported in the
	/// alternative form.
	/// </summary>
	private bool _hasCodeRange;
	/// <summary>
	/// Both default to 300. Intellifont and BitmapResSpec descriptors replace them, and the bitmap
	/// pitch, height and cell conversions use them.
	/// </summary>
	private int _resolutionX;
	private int _resolutionY;
	private int _fontTypeCode;
	/// <summary>
	/// Stays 1 unless a non-bitmap descriptor longer than 65 bytes supplies bytes 64-65.
	/// </summary>
	private int _scaleFactor;
	private int _totalSize;
	/// <summary>
	/// Header bytes not yet consumed, starting at headerSize. Each stage subtracts what it reads,
	/// and the checksum and remainder stages depend on this count being exact.
	/// </summary>
	private int _remaining;
	/// <summary>
	/// File offset of the two size bytes. Every area offset that ProcessDescriptor computes is
	/// based on it.
	/// </summary>
	private int _startOffset;
	/// <summary>
	/// _checksumSize is 1 for Intellifont, TrueType and Universal headers and 0 for bitmap ones.
	/// </summary>
	private int _checksumSize;
	private int _checksumOffset;
	private int _checksum;
	private int _copyrightSize;
	private int _copyrightOffset;
	private int _copyrightRemaining;
	private int _segmentSize;
	private int _segmentOffset;
	/// <summary>
	/// Counts the segment bytes still to be read. It is passed by reference to the decoder for
	/// TrueType and Universal headers.
	/// </summary>
	private int _segmentRemaining;
	/// <summary>
	/// Big-endian value in the first two header bytes. It includes those two bytes, because the
	/// descriptor is read as one block of this length starting at the size bytes.
	/// </summary>
	private int _descriptorSize;
	private int _reservedSize;
	private int _reservedOffset;
	/// <summary>
	/// Option flag. When it is set, a raw hex dump goes with the decoded rows.
	/// </summary>
	private bool _showBinary;
	private Codes.CellStyle _cellStyle;
	
	/// <summary>
	/// Only the decoder is created here. Every other field is set at the start of a header by
	/// ParseFont and ProcessDescriptor.
	/// </summary>
	public FontHeaderParser()
	{
		_decoder = new BinaryLogDecoder();
	}
	
	/// <summary>
	/// Consumes as much of one font header as the buffer holds from bufOffset. It moves bufOffset
	/// forward, shrinks bufRem by the bytes used, and returns whether the header is still valid so
	/// far. headerSize is read only on a fresh start. Stages are tested one after another with
	/// plain ifs, so a stage that finishes falls straight into the next one within the same call.
	/// </summary>
	public bool ParseFont(int headerSize, int fileOffset, byte[] buffer, ref int bufRem, ref int bufOffset, global::ParseState state, ParseOptions options, DataTable table)
	{
		int dumpLength;
		bool isUniversal;
		
		// Both are outputs of DecodeRecords. They are used only in the TrueType and Universal
		// branch.
		bool segmentsValid = false;
		bool inProgress = false;
		Codes.StreamCommand command;
		
		_table = table;
		_buffer = buffer;
		_fileOffset = fileOffset;
		_state = state;
		_options = options;
		// A token other than None means an earlier call stopped partway through this header.
		command = _state.GetToken();
		_column = _state.GetColumn();
		_cellStyle = _options.GetOffsetFormat();
		_showBinary = _options.IsPclShowBinary();
		if (command == Codes.StreamCommand.None)
		{
			// Fresh header: start at the size bytes with a valid flag, a full remaining count and
			// an empty checksum.
			_stage = ParseState.DescriptorSize;
			_valid = true;
			_firstSegment = true;
			_totalSize = headerSize;
			_remaining = headerSize;
			_startOffset = fileOffset + bufOffset;
			_checksum = 0;
		}
		else
		{
			// Resuming: clear the pending token now. Any stage that still runs short sets it again
			// before returning.
			command = Codes.StreamCommand.None;
			state.Reset();
		}
		if (_stage == ParseState.DescriptorSize)
		{
			// Both size bytes must be in this buffer. If they are not, a FontHeader token is begun
			// with the negated count of bytes on hand, and the stage stays DescriptorSize.
			if (bufRem < 2)
			{
				command = Codes.StreamCommand.FontHeader;
				state.BeginToken(command, -bufRem);
			}
			else
			{
				// Big-endian read. For example, bytes 0x00 and 0x50 give 80.
				_descriptorSize = buffer[bufOffset] * 256 + buffer[bufOffset + 1];
				// A descriptor larger than the whole header ends parsing. The stage becomes
				// Invalid, and the whole header, size bytes included, is later dumped as the
				// remainder.
				if (_descriptorSize > _totalSize)
				{
					_valid = false;
					_stage = ParseState.Invalid;
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263513) + _descriptorSize + StringTable.GetString(-207263537) + _totalSize + StringTable.GetString(-207337482));
				}
				else
				{
					// ProcessDescriptor reads fixed fields up to byte 63, so a shorter descriptor
					// is rejected the same way.
					if (_descriptorSize < 64)
					{
						_valid = false;
						_stage = ParseState.Invalid;
						ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263513) + _descriptorSize + StringTable.GetString(-207262931) + 64 + StringTable.GetString(-207337482));
					}
					else
					{
						// The descriptor is decoded only when all of it is present, so
						// ProcessDescriptor can index into it directly. If it is not, the stage
						// stays DescriptorSize and the size is read again on resume.
						if (_descriptorSize > bufRem)
						{
							command = Codes.StreamCommand.FontHeader;
							state.BeginToken(command, -bufRem);
						}
						else
						{
							_stage = ParseState.Descriptor;
						}
					}
				}
			}
		}
		if (_stage == ParseState.Descriptor)
		{
			
			// ProcessDescriptor reads the descriptor in place and does not move bufOffset. The
			// advance comes right after, by the full descriptor length, whether or not the
			// descriptor was valid.
			ProcessDescriptor(ref bufRem, ref bufOffset);
			
			bufRem = bufRem - _descriptorSize;
			
			// _remaining drops by the whole descriptor, size bytes included, because it started at
			// headerSize.
			_remaining -= _descriptorSize;
			
			bufOffset = bufOffset + _descriptorSize;
			if (_valid)
			{
				_stage = ParseState.Segments;
			}
			else
			{
				_stage = ParseState.Invalid;
			}
		}
		if (_stage == ParseState.Segments)
		{
			// Intellifont segment data is copied and summed as one opaque block. TrueType and
			// Universal data goes through the decoder, which updates the offsets,
			// _segmentRemaining, _remaining and _checksum by reference. Bitmap headers have no
			// segment area.
			if (_fontType == FontType.IntellifontBound || _fontType == FontType.IntellifontUnbound)
			{
				ProcessSegments(ref bufRem, ref bufOffset);
			}
			else
			{
				if (_fontType == FontType.TrueType || _fontType == FontType.Universal)
				{
					if (_fontType == FontType.Universal)
					{
						isUniversal = true;
					}
					else
					{
						isUniversal = false;
					}
					// The decoder returns true while it still needs more data. The stage then
					// stays Segments, and the next call re-enters here with _firstSegment false.
					inProgress = _decoder.DecodeRecords(_buffer, _fileOffset, true, _firstSegment, isUniversal, ref bufRem, ref bufOffset, ref _segmentRemaining, ref _remaining, ref _checksum, ref segmentsValid, _state, _options, _table);
					
					_firstSegment = false;
					if (!inProgress)
					{
						if (segmentsValid)
						{
							_stage = ParseState.Copyright;
						}
						else
						{
							_stage = ParseState.Invalid;
						}
					}
				}
				else
				{
					_stage = ParseState.Copyright;
				}
			}
		}
		if (_stage == ParseState.Copyright)
		{
			if (_copyrightSize == 0)
			{
				_stage = ParseState.Checksum;
			}
			else
			{
				ProcessCopyright(ref bufRem, ref bufOffset);
			}
		}
		if (_stage == ParseState.Checksum)
		{
			
			ProcessChecksum(ref bufRem, ref bufOffset);
		}
		if (_stage == ParseState.Complete)
		{
			return _valid;
		}
		// Invalid is handled once. It switches to Remainder and writes a single row, so on resume
		// only the dump below runs.
		if (_stage == ParseState.Invalid)
		{
			_stage = ParseState.Remainder;
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207262967));
		}
		// Dumps whatever is left of the header as binary. If it runs past this buffer, the token
		// is kept with SetTokenOnly and the rest is dumped on later calls. Example: _remaining 300
		// with bufRem 120 dumps 120 bytes now and leaves 180.
		if (_stage == ParseState.Remainder && _remaining != 0)
		{
			if (_remaining > bufRem)
			{
				command = Codes.StreamCommand.FontHeader;
				dumpLength = bufRem;
				_remaining -= bufRem;
				state.SetTokenOnly(command);
			}
			else
			{
				command = Codes.StreamCommand.None;
				state.Reset();
				dumpLength = _remaining;
				_remaining = 0;
			}
			if (dumpLength != 0)
			{
				CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, buffer, fileOffset, bufOffset, dumpLength, StringTable.GetString(-207261681), _showBinary, false, true, _cellStyle, _column);
				
				bufRem = bufRem - dumpLength;
				
				bufOffset = bufOffset + dumpLength;
			}
		}
		return _valid;
	}
	
	/// <summary>
	/// Returns the decoder used by DecodeRecords and DescribeBits, together with whatever state
	/// those calls left in it.
	/// </summary>
	public BinaryLogDecoder GetGlyphBuilder()
	{
		return _decoder;
	}
	
	/// <summary>
	/// Checks the trailing reserved byte and checksum byte. A header without a checksum must have
	/// nothing left over. A header with one must have exactly those two bytes left, and both must
	/// be in this buffer; otherwise a token is begun and the stage stays Checksum. In the bitmap
	/// case with nothing left, neither Complete nor Invalid is set, so ParseFont returns _valid
	/// with the stage still at Checksum.
	/// </summary>
	private void ProcessChecksum(ref int bufRem, ref int bufOffset)
	{
		Codes.StreamCommand command;
		if (_checksumSize == 0)
		{
			if (_remaining != 0)
			{
				_valid = false;
				_stage = ParseState.Invalid;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207261493));
			}
		}
		else
		{
			if (_remaining != _reservedSize + _checksumSize)
			{
				_valid = false;
				_stage = ParseState.Invalid;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207261493));
			}
			else
			{
				if (_remaining > bufRem)
				{
					command = Codes.StreamCommand.FontHeader;
					_state.BeginToken(command, -_remaining);
				}
				else
				{
					command = Codes.StreamCommand.None;
					_state.Reset();
					// The reserved byte is reported and added to the sum. The checksum byte itself
					// is not added.
					byte value = _buffer[bufOffset];
					ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + bufOffset, _column, StringTable.GetString(-207260742), StringTable.GetString(-207260754), StringTable.GetString(-207295218) + ReportWriter.ToHex(value));
					
					_checksum += value;
					value = _buffer[bufOffset + 1];
					ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + bufOffset + 1, _column, StringTable.GetString(-207260769), StringTable.GetString(-207260754), StringTable.GetString(-207295218) + ReportWriter.ToHex(value));
					
					// The expected checksum is the two's complement of the sum's low byte, so sum
					// plus checksum is a multiple of 256. Example: a sum of 4660 leaves 52, and
					// (256 - 52) % 256 gives 204. A sum whose low byte is 0 gives 0, not 256.
					_checksum = (256 - _checksum % 256) % 256;
					if (_checksum != value)
					{
						// On a mismatch the row shows the computed value, not the stored one.
						value = (byte)_checksum;
						ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207260786) + ReportWriter.ToHex(value));
						_valid = false;
					}
					bufRem = bufRem - _remaining;
					
					bufOffset = bufOffset + _remaining;
					
					_remaining = 0;
					_stage = ParseState.Complete;
				}
			}
		}
	}
	
	private void ProcessCopyright(ref int bufRem, ref int bufOffset)
	{
		ASCIIEncoding ascii = new ASCIIEncoding();
		Codes.StreamCommand command;
		int chunkLength;
		string label;
		int remaining, dataLength;
		if (_copyrightRemaining > bufRem)
		{
			command = Codes.StreamCommand.FontHeader;
			dataLength = bufRem;
			
			_copyrightRemaining -= bufRem;
			
			_remaining -= bufRem;
			_state.SetTokenOnly(command);
		}
		else
		{
			command = Codes.StreamCommand.None;
			_state.Reset();
			dataLength = _copyrightRemaining;
			
			_copyrightRemaining = 0;
			
			_remaining -= dataLength;
			
			_stage = ParseState.Checksum;
		}
		int position;
		bool first = true;
		remaining = dataLength;
		position = bufOffset;
		if (_showBinary)
		{
			CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, _buffer, _fileOffset, bufOffset, dataLength, StringTable.GetString(-207262877), _showBinary, false, true, _cellStyle, _column);
		}
		// Every byte taken in this call joins the checksum, whether or not it was shown.
		for (int i = 0; i < dataLength; i++)
		{
			
			_checksum += _buffer[bufOffset + i];
		}
		while (remaining > 0)
		{
			if (remaining > 50)
			{
				chunkLength = 50;
			}
			else
			{
				chunkLength = remaining;
			}
			if (first)
			{
				label = StringTable.GetString(-207262877);
			}
			else
			{
				label = string.Empty;
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + position, _column, label, string.Empty, ascii.GetString(_buffer, position, chunkLength));
			remaining -= chunkLength;
			position += chunkLength;
			first = false;
		}
		bufRem = bufRem - dataLength;
		
		bufOffset = bufOffset + dataLength;
	}
	
	/// <summary>
	/// Works out the header's area layout from the font type, then reports the fixed descriptor
	/// fields. Offsets below are counted from the start of the descriptor, which begins with the
	/// two size bytes. Fields past byte 63 are read only when _descriptorSize shows they are
	/// present. It leaves bufOffset and bufRem unchanged; ParseFont advances them.
	/// </summary>
	private void ProcessDescriptor(ref int bufRem, ref int bufOffset)
	{
		ASCIIEncoding ascii = new ASCIIEncoding();
		ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + bufOffset, _column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + System.Convert.ToString(_descriptorSize) + StringTable.GetString(-207257694), StringTable.GetString(-207262892));
		if (_showBinary)
		{
			CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, _buffer, _fileOffset, bufOffset, _descriptorSize, string.Empty, _showBinary, false, true, _cellStyle, _column);
		}
		char letter;
		int value;
		int part;
		int extra;
		float number;
		bool pitchDefined;
		bool extendedUnderline;
		string text;
		int i;
		// Only descriptor bytes after the first 64 enter the checksum; bytes 0 to 63 never do.
		if (_descriptorSize > 64)
		{
			for (i = 64; i < _descriptorSize; i++)
			{
				
				_checksum += _buffer[bufOffset + i];
			}
		}
		// Every area size and counter is cleared first, so values from a previous header cannot
		// carry into this one.
		_segmentSize = 0;
		_copyrightSize = 0;
		_reservedSize = 0;
		_checksumSize = 0;
		_segmentOffset = 0;
		_copyrightOffset = 0;
		_reservedOffset = 0;
		_checksumOffset = 0;
		_segmentRemaining = 0;
		_copyrightRemaining = 0;
		// Any byte value can be cast. Values that match no named member reach the invalid-type
		// branch below.
		_fontType = (FontType)_buffer[bufOffset + 2];
		if (_fontType == FontType.Bitmap || _fontType == FontType.BitmapResSpec)
		{
			_copyrightSize = _totalSize - _descriptorSize;
			if (_copyrightSize != 0)
			{
				_copyrightOffset = _startOffset + _descriptorSize;
				
				_copyrightRemaining = _copyrightSize;
			}
		}
		else
		{
			if (_fontType == FontType.IntellifontBound || _fontType == FontType.IntellifontUnbound)
			{
				// The last two header bytes are the reserved byte and the checksum. The segment
				// size is stored in the last two bytes of the descriptor itself.
				_reservedSize = 1;
				_reservedOffset = _startOffset + _totalSize - 2;
				_checksumSize = 1;
				_checksumOffset = _startOffset + _totalSize - 1;
				value = bufOffset + _descriptorSize;
				_segmentSize = _buffer[value - 2] * 256 + _buffer[value - 1];
				if (_segmentSize < 1 || _segmentSize > _totalSize)
				{
					_valid = false;
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207262799) + _segmentSize + StringTable.GetString(-207262840));
				}
				else
				{
					
					_segmentRemaining = _segmentSize;
					_segmentOffset = _startOffset + _descriptorSize;
					_copyrightSize = _totalSize - (_descriptorSize + _segmentSize + 2);
					if (_copyrightSize != 0)
					{
						_copyrightOffset = _segmentOffset + _segmentSize;
						
						_copyrightRemaining = _copyrightSize;
					}
					if (_copyrightSize < 0)
					{
						_valid = false;
						ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207262754));
					}
				}
			}
			else
			{
				if (_fontType == FontType.TrueType || _fontType == FontType.Universal)
				{
					_reservedSize = 1;
					_reservedOffset = _startOffset + _totalSize - 2;
					_checksumSize = 1;
					_checksumOffset = _startOffset + _totalSize - 1;
					
					// Every byte between the descriptor and the two trailing bytes is segment
					// data. Example: header 500 with descriptor 72 gives 426 segment bytes.
					_segmentSize = _totalSize - (_descriptorSize + 2);
					
					_segmentRemaining = _segmentSize;
					_segmentOffset = _startOffset + _descriptorSize;
				}
				else
				{
					_valid = false;
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263178) + _fontType + StringTable.GetString(-207263208));
				}
			}
		}
		// On a layout failure no fields are reported, and ParseFont then sends the header down the
		// Invalid path.
		if (!_valid)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207263226));
			return;
		}
		
		_isBitmap = false;
		
		_isIntellifont = false;
		
		_isTrueType = false;
		
		_resolutionX = 300;
		
		_resolutionY = 300;
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260715), string.Empty, System.Convert.ToString(_descriptorSize));
		// Universal sets no flag here; its flags come from byte 70 further down.
		switch (_fontType)
		{
			case FontType.Bitmap:
				text = StringTable.GetString(-207263140);
				_isBitmap = true;
				break;
			case FontType.IntellifontBound:
				text = StringTable.GetString(-207263168);
				_isIntellifont = true;
				break;
			case FontType.IntellifontUnbound:
				text = StringTable.GetString(-207263077);
				_isIntellifont = true;
				break;
			case FontType.TrueType:
				text = StringTable.GetString(-207261523);
				_isTrueType = true;
				break;
			case FontType.Universal:
				text = StringTable.GetString(-207262992);
				break;
			case FontType.BitmapResSpec:
				text = StringTable.GetString(-207263004);
				_isBitmap = true;
				break;
			default:
				text = string.Empty + _fontType + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261447), string.Empty, text);
		// Intellifont resolution sits at bytes 66-69 and BitmapResSpec resolution at bytes 64-67.
		// Each field is read only when the descriptor is long enough to hold both of its bytes.
		if (_fontType == FontType.IntellifontBound || _fontType == FontType.IntellifontUnbound)
		{
			if (_descriptorSize > 67)
			{
				value = _buffer[bufOffset + 66] * 256 + _buffer[bufOffset + 67];
				_resolutionX = value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262402), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207262430));
			}
		}
		else
		{
			if (_fontType == FontType.BitmapResSpec && _descriptorSize > 65)
			{
				value = _buffer[bufOffset + 64] * 256 + _buffer[bufOffset + 65];
				_resolutionX = value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262402), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207262449));
			}
		}
		if (_fontType == FontType.IntellifontBound || _fontType == FontType.IntellifontUnbound)
		{
			if (_descriptorSize > 69)
			{
				value = _buffer[bufOffset + 68] * 256 + _buffer[bufOffset + 69];
				_resolutionY = value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262352), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207262430));
			}
		}
		else
		{
			if (_fontType == FontType.BitmapResSpec && _descriptorSize > 67)
			{
				value = _buffer[bufOffset + 66] * 256 + _buffer[bufOffset + 67];
				_resolutionY = value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262352), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207262449));
			}
		}
		// Byte 3 is the type code. It decides how bytes 36 to 39 are presented.
		_fontTypeCode = _buffer[bufOffset + 3];
		_hasCodeRange = true;
		switch (_fontTypeCode)
		{
			case 0:
				text = StringTable.GetString(-207262364);
				break;
			case 1:
				text = StringTable.GetString(-207262286);
				break;
			case 2:
				text = StringTable.GetString(-207262335);
				break;
			case 3:
				text = StringTable.GetString(-207262260);
				break;
			case 10:
				text = StringTable.GetString(-207262705);
				_hasCodeRange = false;
				break;
			case 11:
				text = StringTable.GetString(-207262618);
				_hasCodeRange = false;
				break;
			default:
				text = string.Empty + _fontTypeCode + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262542), string.Empty, text);
		// Bytes 36-37 and 38-39 are two big-endian values. For codes 10 and 11 the first one is
		// reported only when it is nonzero.
		value = _buffer[bufOffset + 36] * 256 + _buffer[bufOffset + 37];
		part = _buffer[bufOffset + 38] * 256 + _buffer[bufOffset + 39];
		if (_hasCodeRange)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262557), string.Empty, System.Convert.ToString(value));
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262575), string.Empty, System.Convert.ToString(part));
		}
		else
		{
			if (value != 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207262586) + System.Convert.ToString(value) + StringTable.GetString(-207262475));
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262499), string.Empty, System.Convert.ToString(part) + StringTable.GetString(-207262524));
		}
		// Bytes 14-15: the upper 11 bits are a number and the low 5 bits plus 64 give a character.
		// Example: 277 gives 277 >> 5 = 8 and 277 & 31 = 21, and 21 + 64 is 'U', so the text is
		// 8U.
		value = _buffer[bufOffset + 14] * 256 + _buffer[bufOffset + 15];
		part = value >> 5;
		extra = (value & 31) + 64;
		letter = (char)extra;
		string symbolSet = System.Convert.ToString(part) + letter;
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261899), StringTable.GetString(-207261925), System.Convert.ToString(value));
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261938), StringTable.GetString(-207261825), symbolSet);
		// Byte 13 has names for 0 and 1; any other value is shown as a number.
		value = _buffer[bufOffset + 13];
		switch (value)
		{
			case 0:
				text = StringTable.GetString(-207261843);
				break;
			case 1:
				text = StringTable.GetString(-207261866);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261768), string.Empty, text);
		// For TrueType and Universal descriptors longer than 71 bytes, byte 70 can set a flag. A
		// Universal header gets its unit handling from here, and a TrueType one may gain a second
		// flag. Byte 71 is reported only as a number.
		if (_fontType == FontType.TrueType || _fontType == FontType.Universal)
		{
			if (_descriptorSize > 71)
			{
				value = _buffer[bufOffset + 70];
				part = _buffer[bufOffset + 71];
				switch (value)
				{
					case 0:
						text = StringTable.GetString(-207261781);
						_isIntellifont = true;
						break;
					case 1:
						text = StringTable.GetString(-207261796);
						_isTrueType = true;
						break;
					case 254:
						text = StringTable.GetString(-207261822);
						_isBitmap = true;
						break;
					default:
						text = string.Empty + value + StringTable.GetString(-207261559);
						break;
				}
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261712), StringTable.GetString(-207261725), text);
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207261743), System.Convert.ToString(part));
			}
		}
		// Bytes 64-65 are a scale factor only for non-bitmap descriptors; for BitmapResSpec they
		// were already read as the X resolution. The test uses _isBitmap after byte 70 may have
		// set it.
		_scaleFactor = 1;
		if (!_isBitmap && _descriptorSize > 65)
		{
			value = _buffer[bufOffset + 64] * 256 + _buffer[bufOffset + 65];
			_scaleFactor = value;
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261760), string.Empty, System.Convert.ToString(_scaleFactor) + StringTable.GetString(-207262156));
		}
		// Bytes 16-17 and byte 40 together give the pitch. When both are zero the pitch counts as
		// undefined, which later changes how the Intellifont height row is written.
		value = _buffer[bufOffset + 16] * 256 + _buffer[bufOffset + 17];
		part = _buffer[bufOffset + 40];
		pitchDefined = true;
		if (value == 0 && part == 0)
		{
			pitchDefined = false;
		}
		// For bitmaps the two parts form value * 256 + part, so byte 40 acts as a fraction, and
		// the result is converted with the X resolution. Example: 30 and 0 give 7680, and 1024 *
		// 300 / 7680 = 40.
		if (_isBitmap)
		{
			extra = value * 256 + part;
			number = (1024 * _resolutionX) / (float)extra;
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262189), string.Empty, number.ToString(StringTable.GetString(-207262196)) + StringTable.GetString(-207262203));
			if (!pitchDefined)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207262112));
			}
		}
		else
		{
			// Other types report the raw value and add a remark row when it is zero or when byte
			// 40 is nonzero.
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262130), StringTable.GetString(-207262029), System.Convert.ToString(value) + StringTable.GetString(-207259649));
			if (value == 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207262042));
			}
			if (part != 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207261954));
			}
		}
		// Bytes 18-19 and byte 41 are reported only when either is nonzero. Bitmap example: 200
		// and 0 give 72 * 51200 / (1024 * 300) = 12. Intellifont height is value / 8, so 96 gives
		// 12. Headers with neither flag get no height row.
		value = _buffer[bufOffset + 18] * 256 + _buffer[bufOffset + 19];
		part = _buffer[bufOffset + 41];
		if (value != 0 || part != 0)
		{
			if (_isBitmap)
			{
				number = (72 * (value * 256 + part)) / (float)(1024 * _resolutionY);
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262016), string.Empty, number.ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207265486));
			}
			else
			{
				if (_isIntellifont)
				{
					number = value / 8f;
					if (pitchDefined)
					{
						ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207262016), string.Empty, number.ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207265508));
					}
					else
					{
						// With no defined pitch, the height row carries the pitch label in its
						// first text column.
						ReportWriter.AddRow(_table, Codes.MessageKind.None, StringTable.GetString(-207262130), StringTable.GetString(-207262016), string.Empty, number.ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207265508));
					}
				}
			}
		}
		// The style value takes byte 4 as its high byte and byte 23 as its low byte. It is then
		// cut into bits 5-9, bits 2-4 and bits 0-1. Example: byte 4 = 0 and byte 23 = 34 give 1, 0
		// and 2.
		value = _buffer[bufOffset + 4] * 256 + _buffer[bufOffset + 23];
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207265412), StringTable.GetString(-207265431), System.Convert.ToString(value));
		part = value >> 5 & 31;
		switch (part)
		{
			case 0:
				text = StringTable.GetString(-207265446);
				break;
			case 1:
				text = StringTable.GetString(-207265467);
				break;
			case 2:
				text = StringTable.GetString(-207265376);
				break;
			case 3:
				text = StringTable.GetString(-207265403);
				break;
			case 4:
				text = StringTable.GetString(-207265324);
				break;
			case 5:
				text = StringTable.GetString(-207265743);
				break;
			case 6:
				text = StringTable.GetString(-207265776);
				break;
			case 7:
				text = StringTable.GetString(-207265678);
				break;
			case 8:
				text = StringTable.GetString(-207265720);
				break;
			case 9:
				text = StringTable.GetString(-207265610);
				break;
			case 10:
				text = StringTable.GetString(-207265646);
				break;
			case 11:
				text = StringTable.GetString(-207265538);
				break;
			case 12:
				text = StringTable.GetString(-207265574);
				break;
			case 13:
				text = StringTable.GetString(-207264964);
				break;
			case 14:
				text = StringTable.GetString(-207265004);
				break;
			case 15:
				text = StringTable.GetString(-207264916);
				break;
			case 16:
				text = StringTable.GetString(-207264956);
				break;
			case 17:
				text = StringTable.GetString(-207264853);
				break;
			default:
				text = StringTable.GetString(-207264886);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207264790), text);
		// Three bits give 0 to 7, so every value has a named case.
		part = value >> 2 & 7;
		switch (part)
		{
			case 0:
				text = StringTable.GetString(-207264805);
				break;
			case 1:
				text = StringTable.GetString(-207264821);
				break;
			case 2:
				text = StringTable.GetString(-207265218);
				break;
			case 3:
				text = StringTable.GetString(-207265264);
				break;
			case 4:
				text = StringTable.GetString(-207265153);
				break;
			case 5:
				text = StringTable.GetString(-207265190);
				break;
			case 6:
				text = StringTable.GetString(-207265209);
				break;
			case 7:
				text = StringTable.GetString(-207265119);
				break;
			default:
				text = StringTable.GetString(-207265025);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207265049), text);
		// Two bits give 0 to 3, so every value has a named case.
		part = value & 3;
		switch (part)
		{
			case 0:
				text = StringTable.GetString(-207265072);
				break;
			case 1:
				text = StringTable.GetString(-207265087);
				break;
			case 2:
				text = StringTable.GetString(-207264466);
				break;
			case 3:
				text = StringTable.GetString(-207264394);
				break;
			default:
				text = StringTable.GetString(-207264430);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207264443), text);
		// Byte 24 is read as signed: values above 127 wrap to negatives, so 250 becomes -6. The
		// values -7 to 7 are named.
		value = _buffer[bufOffset + 24];
		if (value > 127)
		{
			value -= 256;
		}
		switch (value)
		{
			case -7:
				text = StringTable.GetString(-207264332);
				break;
			case -6:
				text = StringTable.GetString(-207264359);
				break;
			case -5:
				text = StringTable.GetString(-207264382);
				break;
			case -4:
				text = StringTable.GetString(-207264259);
				break;
			case -3:
				text = StringTable.GetString(-207264281);
				break;
			case -2:
				text = StringTable.GetString(-207264297);
				break;
			case -1:
				text = StringTable.GetString(-207264712);
				break;
			case 0:
				text = StringTable.GetString(-207264723);
				break;
			case 1:
				text = StringTable.GetString(-207264756);
				break;
			case 2:
				text = StringTable.GetString(-207264653);
				break;
			case 3:
				text = StringTable.GetString(-207264666);
				break;
			case 4:
				text = StringTable.GetString(-207264688);
				break;
			case 5:
				text = StringTable.GetString(-207264700);
				break;
			case 6:
				text = StringTable.GetString(-207264585);
				break;
			case 7:
				text = StringTable.GetString(-207264616);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207264627), string.Empty, text);
		// Byte 26 is the high byte and byte 25 the low byte. The low 12 bits are reported as a
		// number. When the top 4 bits are nonzero, they are named and the full value is reported
		// as well. Example: 0x1234 gives 564 and 1.
		value = _buffer[bufOffset + 26] * 256 + _buffer[bufOffset + 25];
		part = value & 4095;
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207264522), StringTable.GetString(-207264538), System.Convert.ToString(part));
		part = value >> 12 & 15;
		if (part != 0)
		{
			switch (part)
			{
				case 0:
					text = StringTable.GetString(-207264555);
					break;
				case 1:
					text = StringTable.GetString(-207263941);
					break;
				case 2:
					text = StringTable.GetString(-207263967);
					break;
				case 3:
					text = StringTable.GetString(-207263991);
					break;
				case 4:
					text = StringTable.GetString(-207263881);
					break;
				case 5:
					text = StringTable.GetString(-207263919);
					break;
				case 6:
					text = StringTable.GetString(-207263816);
					break;
				default:
					text = string.Empty + part + StringTable.GetString(-207263834);
					break;
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207263859), text);
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207261825), System.Convert.ToString(value));
		}
		// Byte 44 is split into its top bit and its low 7 bits, and bytes 45-47 form a 24-bit
		// big-endian number. The group is reported only when some part is nonzero.
		value = _buffer[bufOffset + 44];
		part = value >> 7;
		extra = value & 127;
		value = _buffer[bufOffset + 45] * 256 * 256 + _buffer[bufOffset + 46] * 256 + _buffer[bufOffset + 47];
		if (value != 0 || part != 0 || extra != 0)
		{
			switch (part)
			{
				case 0:
					text = StringTable.GetString(-207263760);
					break;
				case 1:
					text = StringTable.GetString(-207263776);
					break;
				default:
					text = string.Empty + part + StringTable.GetString(-207263785);
					break;
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207264197), StringTable.GetString(-207263314), text);
			switch (extra)
			{
				case 65:
					text = StringTable.GetString(-207264210);
					break;
				case 66:
					text = StringTable.GetString(-207264246);
					break;
				case 67:
					text = StringTable.GetString(-207264142);
					break;
				case 72:
					text = StringTable.GetString(-207264175);
					break;
				case 76:
					text = StringTable.GetString(-207264065);
					break;
				case 77:
					text = StringTable.GetString(-207264091);
					break;
				default:
					text = string.Empty + extra + StringTable.GetString(-207261559);
					break;
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207263859), text);
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207264005), System.Convert.ToString(value));
		}
		// Bytes 48-63 are shown as 16 ASCII characters. They are always present, because the
		// descriptor is at least 64 bytes long.
		text = ascii.GetString(_buffer, bufOffset + 48, 16);
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207264030), string.Empty, text);
		// Byte 12 has names for 0 to 3; any other value is shown as a number.
		value = _buffer[bufOffset + 12];
		switch (value)
		{
			case 0:
				text = StringTable.GetString(-207261009);
				break;
			case 1:
				text = StringTable.GetString(-207261027);
				break;
			case 2:
				text = StringTable.GetString(-207261056);
				break;
			case 3:
				text = StringTable.GetString(-207260946);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260971), string.Empty, text);
		// Byte 27: the top two bits get their own row when nonzero. The low six bits are named for
		// 0 to 12, and whether the top bits are zero picks the label of that row.
		value = _buffer[bufOffset + 27];
		part = value & 63;
		extra = value >> 6;
		if (extra != 0)
		{
			switch (extra)
			{
				case 0:
					text = StringTable.GetString(-207264555);
					break;
				case 1:
					text = StringTable.GetString(-207264045);
					break;
				case 2:
					text = StringTable.GetString(-207283918);
					break;
				case 3:
					text = StringTable.GetString(-207283937);
					break;
				default:
					text = string.Empty + extra + StringTable.GetString(-207263785);
					break;
			}
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283955), string.Empty, text);
		}
		switch (part)
		{
			case 0:
				text = StringTable.GetString(-207283853);
				break;
			case 1:
				text = StringTable.GetString(-207283874);
				break;
			case 2:
				text = StringTable.GetString(-207283900);
				break;
			case 3:
				text = StringTable.GetString(-207283800);
				break;
			case 4:
				text = StringTable.GetString(-207283824);
				break;
			case 5:
				text = StringTable.GetString(-207283835);
				break;
			case 6:
				text = StringTable.GetString(-207283730);
				break;
			case 7:
				text = StringTable.GetString(-207283759);
				break;
			case 8:
				text = StringTable.GetString(-207284162);
				break;
			case 9:
				text = StringTable.GetString(-207284206);
				break;
			case 10:
				text = StringTable.GetString(-207284099);
				break;
			case 11:
				text = StringTable.GetString(-207284134);
				break;
			case 12:
				text = StringTable.GetString(-207284156);
				break;
			default:
				text = string.Empty + part + StringTable.GetString(-207261559);
				break;
		}
		if (extra == 0)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207284057), string.Empty, text);
		}
		else
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207284086), string.Empty, text);
		}
		// Byte 22 is signed the same way as byte 24; -5 to 5 are named.
		value = _buffer[bufOffset + 22];
		if (value > 127)
		{
			value -= 256;
		}
		switch (value)
		{
			case -5:
				text = StringTable.GetString(-207283975);
				break;
			case -4:
				text = StringTable.GetString(-207283996);
				break;
			case -3:
				text = StringTable.GetString(-207284029);
				break;
			case -2:
				text = StringTable.GetString(-207283430);
				break;
			case -1:
				text = StringTable.GetString(-207283447);
				break;
			case 0:
				text = StringTable.GetString(-207264805);
				break;
			case 1:
				text = StringTable.GetString(-207283447);
				break;
			case 2:
				text = StringTable.GetString(-207283339);
				break;
			case 3:
				text = StringTable.GetString(-207283365);
				break;
			case 4:
				text = StringTable.GetString(-207283389);
				break;
			case 5:
				text = StringTable.GetString(-207283281);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283317), string.Empty, text);
		// Byte 28 is unsigned; 0 to 2 are named.
		value = _buffer[bufOffset + 28];
		switch (value)
		{
			case 0:
				text = StringTable.GetString(-207283207);
				break;
			case 1:
				text = StringTable.GetString(-207283234);
				break;
			case 2:
				text = StringTable.GetString(-207283653);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283677), string.Empty, text);
		// Byte 29 is signed; -1, 0 and 1 are named.
		value = _buffer[bufOffset + 29];
		if (value > 127)
		{
			value -= 256;
		}
		switch (value)
		{
			case -1:
				text = StringTable.GetString(-207283694);
				break;
			case 0:
				text = StringTable.GetString(-207264805);
				break;
			case 1:
				text = StringTable.GetString(-207283711);
				break;
			default:
				text = string.Empty + value + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283593), string.Empty, text);
		// Bytes 8-9 and bytes 10-11 are always reported, with a unit suffix chosen by _isBitmap.
		value = _buffer[bufOffset + 8] * 256 + _buffer[bufOffset + 9];
		if (_isBitmap)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283612), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207260369));
		}
		else
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283612), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
		}
		// Bytes 34-35 are reported raw when nonzero. For bitmaps a derived figure, 4 * X
		// resolution / value, is also shown: 120 at 300 gives 10.
		value = _buffer[bufOffset + 34] * 256 + _buffer[bufOffset + 35];
		if (value != 0)
		{
			if (_isBitmap)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283638), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207283528));
				number = (4 * _resolutionX) / (float)value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261938), StringTable.GetString(-207283540), number.ToString(StringTable.GetString(-207283561)) + StringTable.GetString(-207262203));
			}
			else
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283638), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
			}
		}
		value = _buffer[bufOffset + 10] * 256 + _buffer[bufOffset + 11];
		if (_isBitmap)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283572), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207260369));
		}
		else
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283572), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
		}
		// Same handling as bytes 34-35, but using the Y resolution. Example: 240 at 300 gives 5.
		value = _buffer[bufOffset + 32] * 256 + _buffer[bufOffset + 33];
		if (value != 0)
		{
			if (_isBitmap)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283469), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207283528));
				number = (4 * _resolutionY) / (float)value;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261938), StringTable.GetString(-207283482), number.ToString(StringTable.GetString(-207283561)) + StringTable.GetString(-207283511));
			}
			else
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283469), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
			}
		}
		value = _buffer[bufOffset + 20] * 256 + _buffer[bufOffset + 21];
		if (value != 0)
		{
			if (_isBitmap)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282893), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207283528));
			}
			else
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282893), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
			}
		}
		// For bitmaps, a zero in bytes 42-43 gets its own text, and other values are scaled to a
		// percentage of 65535, so 32768 gives about 50.0. Other types report only a nonzero raw
		// value.
		value = _buffer[bufOffset + 42] * 256 + _buffer[bufOffset + 43];
		if (_isBitmap)
		{
			if (value == 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282909), string.Empty, StringTable.GetString(-207282927));
			}
			else
			{
				number = value * 100 / 65535f;
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282909), string.Empty, number.ToString(StringTable.GetString(-207297030)) + StringTable.GetString(-207282830));
			}
		}
		else
		{
			if (value != 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282909), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
			}
		}
		// Bytes 6-7 get a suffix chosen by type. A TrueType value is shown only when nonzero, and
		// a header with no flag set gets no row.
		value = _buffer[bufOffset + 6] * 256 + _buffer[bufOffset + 7];
		if (_isBitmap)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282836), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207282852));
		}
		else
		{
			if (_isIntellifont)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282836), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207282754));
			}
			else
			{
				if (_isTrueType && value != 0)
				{
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282836), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207282791));
				}
			}
		}
		// Byte 31 is reported when nonzero, and byte 30 follows it. The label on the byte 30 row
		// appears only when byte 31 gave no row of its own.
		value = _buffer[bufOffset + 31];
		part = _buffer[bufOffset + 30];
		if (value != 0)
		{
			if (_isBitmap)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282815), StringTable.GetString(-207282698), System.Convert.ToString(value) + StringTable.GetString(-207260369));
			}
			else
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282815), StringTable.GetString(-207282698), System.Convert.ToString(value) + StringTable.GetString(-207282791));
			}
		}
		if (part != 0)
		{
			if (_isBitmap)
			{
				// For bitmaps byte 30 is signed, and its sign picks the suffix. When byte 31 is
				// zero, fixed text replaces the number.
				if (part > 127)
				{
					part -= 256;
				}
				
				string underlineLabel;
				if (value == 0)
				{
					underlineLabel = StringTable.GetString(-207282815);
				}
				else
				{
					underlineLabel = string.Empty;
				}
				string underlineText;
				if (value == 0)
				{
					underlineText = StringTable.GetString(-207282713);
				}
				else
				{
					if (part < 0)
					{
						part = -part;
						underlineText = string.Empty + part + StringTable.GetString(-207282731);
					}
					else
					{
						underlineText = string.Empty + part + StringTable.GetString(-207283152);
					}
				}
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, underlineLabel, StringTable.GetString(-207283169), underlineText);
			}
			else
			{
				if (value == 0)
				{
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282815), StringTable.GetString(-207283169), System.Convert.ToString(part) + StringTable.GetString(-207282791));
				}
				else
				{
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207283169), System.Convert.ToString(part) + StringTable.GetString(-207282791));
				}
			}
		}
		// A longer descriptor carries a 16-bit pair, at bytes 70-73 for Intellifont and at 66-69
		// for TrueType. The flags decide which, so a header whose byte 70 set _isIntellifont uses
		// the Intellifont offsets. Rows appear only when the first value is nonzero.
		extendedUnderline = false;
		if (_isIntellifont && _descriptorSize > 73)
		{
			extendedUnderline = true;
			value = _buffer[bufOffset + 72] * 256 + _buffer[bufOffset + 73];
			part = _buffer[bufOffset + 70] * 256 + _buffer[bufOffset + 71];
		}
		else
		{
			if (_isTrueType && _descriptorSize > 69)
			{
				extendedUnderline = true;
				value = _buffer[bufOffset + 68] * 256 + _buffer[bufOffset + 69];
				part = _buffer[bufOffset + 66] * 256 + _buffer[bufOffset + 67];
			}
		}
		if (extendedUnderline && value != 0)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207282815), StringTable.GetString(-207282698), System.Convert.ToString(value) + StringTable.GetString(-207259649));
			// The second value is a signed 16-bit number, so 65534 becomes -2. Its sign chooses
			// the suffix, and zero has its own text.
			if (part > 32767)
			{
				part -= 65536;
			}
			if (part == 0)
			{
				ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207283169), StringTable.GetString(-207282713));
			}
			else
			{
				if (part < 0)
				{
					part = -part;
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207283169), string.Empty + part + StringTable.GetString(-207283185));
				}
				else
				{
					ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207283169), string.Empty + part + StringTable.GetString(-207283102));
				}
			}
		}
		if (_isIntellifont && _descriptorSize > 74)
		{
			value = _buffer[bufOffset + 74];
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283135), string.Empty, System.Convert.ToString(value) + StringTable.GetString(-207259649));
		}
		// Bytes 76-77 are a signed 16-bit fraction scaled by 32768, so 16384 gives 0.5 and 0xC000
		// gives -0.5.
		if (_isIntellifont && _descriptorSize > 76)
		{
			value = (short)(_buffer[bufOffset + 76] * 256 + _buffer[bufOffset + 77]);
			number = value / 32768f;
			ReportWriter.AddRow(_table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207283019), StringTable.GetString(-207283047), number.ToString(StringTable.GetString(-207283064)));
		}
		// Unbound Intellifont descriptors longer than 85 bytes pass the bytes from 78 onward to
		// the decoder's DescribeBits.
		if (_fontType == FontType.IntellifontUnbound && _descriptorSize > 85)
		{
			_decoder.DescribeBits(true, true, _fileOffset, _buffer, bufOffset + 78, _state, _options, _table);
		}
	}
	
	private void ProcessSegments(ref int bufRem, ref int bufOffset)
	{
		Codes.StreamCommand command;
		int dataLength;
		if (_segmentRemaining > bufRem)
		{
			command = Codes.StreamCommand.FontHeader;
			dataLength = bufRem;
			
			_segmentRemaining -= bufRem;
			
			_remaining -= bufRem;
			_state.SetTokenOnly(command);
		}
		else
		{
			command = Codes.StreamCommand.None;
			_state.Reset();
			dataLength = _segmentRemaining;
			
			_segmentRemaining = 0;
			
			_remaining -= dataLength;
			
			_stage = ParseState.Copyright;
		}
		// Nothing is written when this buffer holds none of the data.
		if (dataLength != 0)
		{
			ReportWriter.AddRow(_table, Codes.MessageKind.None, _cellStyle, _fileOffset + bufOffset, _column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + System.Convert.ToString(dataLength) + StringTable.GetString(-207257694), StringTable.GetString(-207283071));
			if (_showBinary)
			{
				CodePageWriter.WriteBinaryData(_table, Codes.MessageKind.None, _buffer, _fileOffset, bufOffset, dataLength, string.Empty, _showBinary, false, true, _cellStyle, _column);
			}
			for (int i = 0; i < dataLength; i++)
			{
				
				_checksum += _buffer[bufOffset + i];
			}
			bufRem = bufRem - dataLength;
			
			bufOffset = bufOffset + dataLength;
		}
	}
	
	/// <summary>
	/// The values of descriptor byte 2 that this parser can lay out. Any other value takes the
	/// invalid-type branch in ProcessDescriptor.
	/// </summary>
	private enum FontType : byte
	{
		Bitmap = 0,
		IntellifontBound = 10,
		IntellifontUnbound = 11,
		TrueType = 15,
		Universal = 16,
		BitmapResSpec = 20
	}
}
