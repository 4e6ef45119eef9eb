/*
 * Parses and reports the payload of a font character-download command as a resumable state
 * machine. ProcessCommand may be called several times for one command, each time with the next
 * buffer. The stage, byte counters and running checksum are kept in fields, so the parse carries
 * on from one call to the next. A new command starts when the shared parse state holds no token.
 * The header gives the font class and a continuation flag, and the descriptor gives the sizes;
 * class-specific helpers then consume a metrics header, the glyph data and, for scalable classes,
 * a two-byte checksum trailer. When the buffer runs short, a helper records a token in the shared
 * parse state and leaves the stage unchanged for the next call; decoded fields go to the report
 * table as rows.
 */
using System.Data;

internal sealed partial class FontDataParser {
	/// <summary>
	/// Shared parse state passed in by the caller. A token of StreamCommand.None on entry means a
	/// new command starts; any other token means this call resumes the command in progress.
	/// </summary>
	private global::ParseState parseState;

	private ParseOptions options;

	private DataTable table;

	/// <summary>
	/// Own stage of the state machine. It persists between calls, so a command split over several
	/// buffers resumes where the previous buffer ran out.
	/// </summary>
	private ParseState stage;

	/// <summary>
	/// Taken from the first header byte and re-read from every header, continuations included; it
	/// selects which metrics and data helpers run.
	/// </summary>
	private FontClass fontClass;

	/// <summary>
	/// Taken from the second descriptor byte. A non-continuation header sets it to Unknown until
	/// the descriptor is read; a continuation header keeps the previous value.
	/// </summary>
	private GlyphFormat glyphFormat;

	private byte[] buffer;

	/// <summary>
	/// First descriptor byte, read by the DescriptorSize stage. It counts the whole descriptor,
	/// including itself and the glyph format byte after it.
	/// </summary>
	private byte descriptorSize;

	/// <summary>
	/// File offset of buffer index 0; adding bufOffset to it gives the absolute offset shown in
	/// report rows.
	/// </summary>
	private int baseOffset;

	private int column;

	/// <summary>
	/// Length of the whole command payload, used to check the descriptor size and the uncompressed
	/// raster size.
	/// </summary>
	private int totalLength;

	/// <summary>
	/// Payload bytes not yet consumed, counted down across calls. The metrics, data, checksum and
	/// discard stages only act while it is non-zero.
	/// </summary>
	private int remaining;

	private int startOffset;

	/// <summary>
	/// For raster glyphs, every byte left after the descriptor. For scalable glyphs, the data
	/// length derived from the metrics header.
	/// </summary>
	private int blockSize;

	/// <summary>
	/// Counts blockSize down as data is consumed. A continuation header copies it into
	/// chunkRemaining, so continued scalable data resumes with the count left from before.
	/// </summary>
	private int blockRemaining;

	/// <summary>
	/// Bytes the current Data stage still has to consume. It is capped to remaining when the
	/// metrics header claims more data than the payload holds.
	/// </summary>
	private int chunkRemaining;

	/// <summary>
	/// Glyph size in pixels from the raster descriptor, set to -1 at the start of each command;
	/// drawing compares it with maxHeight and maxWidth.
	/// </summary>
	private int rasterHeight;

	private int rasterWidth;

	/// <summary>
	/// Together with checksumLength, the two-byte trailer after scalable data: one byte added into
	/// the sum, then the checksum byte itself.
	/// </summary>
	private int reservedLength;

	/// <summary>
	/// Running byte sum, reset only by a non-continuation header. The metrics header, glyph data
	/// and reserved trailer byte feed it; header and descriptor bytes do not.
	/// </summary>
	private int checksum;

	private int checksumLength;

	/// <summary>
	/// Drawing limits loaded from the options together with showGlyph. A raster glyph larger than
	/// either limit is reported instead of drawn.
	/// </summary>
	private int maxHeight;

	private int maxWidth;

	private bool showBinary;

	/// <summary>
	/// Cleared by any size, layout or checksum error and returned by ProcessCommand.
	/// </summary>
	private bool valid;

	/// <summary>
	/// Set when the second header byte is non-zero. A continuation skips the descriptor and goes
	/// straight to data selection.
	/// </summary>
	private bool continuation;

	private bool showGlyph;

	private Codes.CellStyle cellStyle;

	public FontDataParser() {
	}

	/// <summary>
	/// Runs the stages as a fixed sequence of if blocks rather than a loop. One call can pass
	/// through several stages when the buffer holds enough bytes, and it stops at the first stage
	/// that has to wait. bufRem and bufOffset move by exactly the bytes consumed, so the caller can
	/// continue from where this call stopped. The return value is valid, which stays true from the
	/// start of a command until some check clears it.
	/// </summary>
	public bool ProcessCommand(int dataLength, int fileOffset, byte[] buffer, ref int bufRem, ref int bufOffset, global::ParseState state, ParseOptions parseOptions, DataTable reportTable) {
		this.table = reportTable;
		this.buffer = buffer;
		this.baseOffset = fileOffset;
		this.parseState = state;
		this.options = parseOptions;
		// The token read first is what tells a new command from a resumed one; options, column and
		// offset format are reloaded on every call.
		Codes.StreamCommand command = this.parseState.GetToken();
		this.column = this.parseState.GetColumn();
		this.cellStyle = this.options.GetOffsetFormat();
		this.showBinary = this.options.IsPclShowBinary();
		this.options.LoadPclFontDraw(ref this.showGlyph, ref this.maxHeight, ref this.maxWidth);
		int chunkLength;
		// Nothing pending, so every per-command counter is initialised. The command's start is
		// fileOffset plus the current buffer position.
		if (command == Codes.StreamCommand.None) {
			this.stage = ParseState.Header;
			this.valid = true;
			this.totalLength = dataLength;
			this.remaining = dataLength;
			this.startOffset = fileOffset + bufOffset;
			this.rasterHeight = -1;
			this.rasterWidth = -1;
		} else {
			// Resuming, so the token is cleared and the saved stage decides what runs next. Any
			// stage that has to wait again sets a new token.
			command = Codes.StreamCommand.None;
			this.parseState.Reset();
		}
		if (this.stage == ParseState.Header) {
			// Needs at least three bytes: the two header bytes plus the descriptor size byte that
			// the next block reads straight away on the non-continuation path.
			if (bufRem > 2) {
				this.ProcessHeader(ref bufRem, ref bufOffset);
				if (this.continuation) {
					this.stage = ParseState.SelectData;
					this.chunkRemaining = this.blockRemaining;
				} else {
					this.stage = ParseState.DescriptorSize;
					this.checksum = 0;
				}
			} else {
				// Too few bytes, so the token is recorded with the negated count. The stage stays
				// Header, so no later block runs in this call.
				command = Codes.StreamCommand.CharDownload;
				this.parseState.BeginToken(command, -bufRem);
			}
		}
		if (this.stage == ParseState.DescriptorSize) {
			this.descriptorSize = buffer[bufOffset];
			// The payload must hold the two header bytes plus the descriptor. For example,
			// totalLength 20 with descriptorSize 19 fails, because 21 > 20.
			if (this.descriptorSize + 2 > this.totalLength) {
				this.valid = false;
				this.stage = ParseState.Halt;
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207261287) + this.descriptorSize + StringTable.GetString(-207261311));
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261215) + this.totalLength + StringTable.GetString(-207261240) + 2 + StringTable.GetString(-207258242));
			} else if (this.descriptorSize > bufRem) {
				command = Codes.StreamCommand.CharDownload;
				this.parseState.BeginToken(command, -bufRem);
			} else {
				this.stage = ParseState.Descriptor;
			}
		}
		if (this.stage == ParseState.Descriptor) {
			this.ProcessDescriptor(ref bufRem, ref bufOffset);
			// ProcessDescriptor does not move the position. The descriptor is skipped here even
			// when it was invalid, so Discard starts right after it.
			bufRem -= this.descriptorSize;
			this.remaining -= this.descriptorSize;
			bufOffset += this.descriptorSize;
			if (this.valid) {
				this.stage = ParseState.SelectData;
			} else {
				this.stage = ParseState.Halt;
			}
		}
		// Raster data is everything left after the descriptor and has no metrics header. Scalable
		// data starts with a metrics header, except on a continuation, where it resumes directly
		// with the chunkRemaining set from the header.
		if (this.stage == ParseState.SelectData) {
			if (this.fontClass == FontClass.Raster) {
				this.blockSize = this.remaining;
				this.blockRemaining = this.blockSize;
				if (this.continuation) {
					this.stage = ParseState.ContinuationData;
				} else {
					this.stage = ParseState.Data;
				}
			} else if (this.continuation) {
				this.stage = ParseState.Data;
			} else {
				this.stage = ParseState.MetricsHeader;
			}
		}
		if (this.stage == ParseState.MetricsHeader && this.remaining != 0) {
			if (this.fontClass == FontClass.Intellifont) {
				this.ProcessIntellifontMetrics(ref bufRem, ref bufOffset);
			} else if (this.fontClass == FontClass.TrueType) {
				this.ProcessTrueTypeHeader(ref bufRem, ref bufOffset);
			} else {
				// Font classes other than the three known ones cannot be parsed further, so the
				// rest of the payload is discarded.
				this.stage = ParseState.Halt;
			}
		}
		if (this.stage == ParseState.Data && this.remaining != 0) {
			if (this.fontClass == FontClass.Raster) {
				this.ProcessRasterData(ref bufRem, ref bufOffset);
			} else if (this.fontClass == FontClass.Intellifont) {
				this.ProcessIntellifontData(ref bufRem, ref bufOffset);
			} else if (this.fontClass == FontClass.TrueType) {
				this.ProcessTrueTypeData(ref bufRem, ref bufOffset);
			} else {
				this.stage = ParseState.Halt;
			}
		}
		// Only raster glyphs have a continuation data stage; any other class halts here.
		if (this.stage == ParseState.ContinuationData && this.remaining != 0) {
			if (this.fontClass == FontClass.Raster) {
				this.ProcessRasterContinuation(ref bufRem, ref bufOffset);
			} else {
				this.stage = ParseState.Halt;
			}
		}
		if (this.stage == ParseState.Checksum && this.remaining != 0) {
			this.ProcessChecksum(ref bufRem, ref bufOffset);
		}
		// Complete returns at once, so none of the halt or discard handling runs for a finished
		// command.
		if (this.stage == ParseState.Complete) {
			return this.valid;
		}
		// Halt writes its message once and turns into Discard. Discard may then span several calls
		// without repeating the message.
		if (this.stage == ParseState.Halt) {
			this.stage = ParseState.Discard;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261641));
		}
		// Skips the rest of the payload, reporting each skipped chunk. If the payload runs past
		// this buffer, only the token is set and the stage stays Discard. For example, remaining
		// 300 with bufRem 120 skips 120 bytes now and 180 on later calls.
		if (this.stage == ParseState.Discard && this.remaining != 0) {
			if (this.remaining > bufRem) {
				command = Codes.StreamCommand.CharDownload;
				chunkLength = bufRem;
				this.remaining -= bufRem;
				this.parseState.SetTokenOnly(command);
			} else {
				command = Codes.StreamCommand.None;
				this.parseState.Reset();
				chunkLength = this.remaining;
				this.remaining = 0;
			}
			if (chunkLength != 0) {
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, fileOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + chunkLength + StringTable.GetString(-207257694), string.Empty);
				bufRem -= chunkLength;
				bufOffset += chunkLength;
			}
		}
		return this.valid;
	}

	/// <summary>
	/// Consumes exactly two bytes: the font class, then the continuation flag. The caller has
	/// already checked that more than two bytes are available.
	/// </summary>
	private void ProcessHeader(ref int bufRem, ref int bufOffset) {
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + 2 + StringTable.GetString(-207257694), StringTable.GetString(-207261572));
		if (this.showBinary) {
			CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, 2, string.Empty, true, false, true, this.cellStyle, this.column);
		}
		this.fontClass = (FontClass)this.buffer[bufOffset];
		string text;
		switch (this.fontClass) {
			case FontClass.Raster:
				text = StringTable.GetString(-207261614);
				break;
			case FontClass.Intellifont:
				text = StringTable.GetString(-207261630);
				break;
			case FontClass.TrueType:
				text = StringTable.GetString(-207261523);
				break;
			default:
				text = this.fontClass.ToString() + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261447), string.Empty, text);
		// A zero flag starts a new glyph, and its format is unknown until the descriptor is read.
		// A non-zero flag keeps the glyph format from before.
		if (this.buffer[bufOffset + 1] == 0) {
			this.continuation = false;
			this.glyphFormat = GlyphFormat.Unknown;
		} else {
			this.continuation = true;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261470));
		}
		bufRem -= 2;
		this.remaining -= 2;
		bufOffset += 2;
	}

	/// <summary>
	/// Checks the trailer after scalable glyph data. Exactly two bytes must remain: a reserved byte
	/// that is added to the running sum, then the checksum byte.
	/// </summary>
	private void ProcessChecksum(ref int bufRem, ref int bufOffset) {
		this.reservedLength = 1;
		this.checksumLength = 1;
		// Any other count means the data length from the metrics header and the payload length
		// disagree. For example, 5 remaining bytes halt the parse.
		if (this.remaining != this.checksumLength + this.reservedLength) {
			this.valid = false;
			this.stage = ParseState.Halt;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207260896));
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207260815));
			return;
		}
		Codes.StreamCommand command;
		// Both trailer bytes must be in one buffer; otherwise the stage stays Checksum and waits.
		if (this.remaining > bufRem) {
			command = Codes.StreamCommand.CharDownload;
			this.parseState.BeginToken(command, -bufRem);
			return;
		}
		command = Codes.StreamCommand.None;
		this.parseState.Reset();
		byte value = this.buffer[bufOffset];
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207260742), StringTable.GetString(-207260754), StringTable.GetString(-207295218) + ReportWriter.ToHex(value));
		this.checksum += value;
		value = this.buffer[bufOffset + 1];
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset + 1, this.column, StringTable.GetString(-207260769), StringTable.GetString(-207260754), StringTable.GetString(-207295218) + ReportWriter.ToHex(value));
		// The expected value brings the byte sum to a multiple of 256. For a sum of 499: 499 % 256
		// = 243 and 256 − 243 = 13, so 13 is expected. The outer % 256 turns a sum already
		// divisible by 256 into 0 rather than 256.
		this.checksum = (256 - this.checksum % 256) % 256;
		// On a mismatch the computed value is reported and valid is cleared. The trailer is still
		// consumed and the stage still becomes Complete.
		if (this.checksum != value) {
			value = (byte)this.checksum;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207260786) + ReportWriter.ToHex(value));
			this.valid = false;
		}
		bufRem -= this.remaining;
		bufOffset += this.remaining;
		this.remaining = 0;
		this.stage = ParseState.Complete;
	}

	/// <summary>
	/// Decodes the descriptor in place at bufOffset without advancing; the caller skips
	/// descriptorSize bytes afterwards. Byte 1 is the glyph format, and the remaining fields depend
	/// on the font class. Layout errors clear valid and set the stage to Halt.
	/// </summary>
	private void ProcessDescriptor(ref int bufRem, ref int bufOffset) {
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + this.descriptorSize + StringTable.GetString(-207257694), StringTable.GetString(-207260690));
		if (this.showBinary) {
			CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, this.descriptorSize, string.Empty, true, false, true, this.cellStyle, this.column);
		}
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260715), string.Empty, this.descriptorSize.ToString());
		this.glyphFormat = (GlyphFormat)this.buffer[bufOffset + 1];
		uint rasterSize;
		ushort orientation;
		short offset;
		string text;
		switch (this.glyphFormat) {
			case GlyphFormat.Bitmap:
				text = StringTable.GetString(-207261124);
				break;
			case GlyphFormat.BitmapCompressed:
				text = StringTable.GetString(-207261140);
				break;
			case GlyphFormat.Intellifont:
				text = StringTable.GetString(-207261173);
				break;
			case GlyphFormat.IntellifontCompound:
				text = StringTable.GetString(-207261086);
				break;
			case GlyphFormat.TrueType:
				text = StringTable.GetString(-207261523);
				break;
			default:
				text = this.glyphFormat.ToString() + StringTable.GetString(-207261559);
				break;
		}
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207261006), string.Empty, text);
		ushort rowBytes;
		int extraLength;
		int nameLength;
		// Raster fields are 16-bit big-endian, read as high byte × 256 + low byte. short casts
		// make a value signed and ushort casts keep it unsigned; byte 3 is not read.
		if (this.fontClass == FontClass.Raster) {
			orientation = this.buffer[bufOffset + 2];
			switch (orientation) {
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
					text = orientation.ToString() + StringTable.GetString(-207261559);
					break;
			}
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260971), string.Empty, text);
			// For example, bytes FF FE give 65534, which the short cast turns into -2.
			offset = (short)(this.buffer[bufOffset + 4] * 256 + this.buffer[bufOffset + 5]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260360), string.Empty, offset.ToString() + StringTable.GetString(-207260369));
			offset = (short)(this.buffer[bufOffset + 6] * 256 + this.buffer[bufOffset + 7]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260389), string.Empty, offset.ToString() + StringTable.GetString(-207260369));
			this.rasterWidth = (ushort)(this.buffer[bufOffset + 8] * 256 + this.buffer[bufOffset + 9]);
			// Bytes per row round up. For width 13, 13 / 8 = 1 with a remainder of 5, so each row
			// takes 2 bytes.
			rowBytes = (ushort)(this.rasterWidth / 8);
			if (this.rasterWidth % 8 != 0) {
				rowBytes++;
			}
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260407), string.Empty, this.rasterWidth.ToString() + StringTable.GetString(-207260304) + rowBytes + StringTable.GetString(-207260325));
			this.rasterHeight = (ushort)(this.buffer[bufOffset + 10] * 256 + this.buffer[bufOffset + 11]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260348), string.Empty, this.rasterHeight.ToString() + StringTable.GetString(-207260369));
			offset = (short)(this.buffer[bufOffset + 12] * 256 + this.buffer[bufOffset + 13]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260244), string.Empty, offset.ToString() + StringTable.GetString(-207260257));
			// For example, 2 bytes per row × 20 rows = 40 bytes.
			rasterSize = (uint)(rowBytes * this.rasterHeight);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260285), string.Empty, rasterSize.ToString() + StringTable.GetString(-207260181) + this.rasterHeight + StringTable.GetString(-207260205) + rowBytes + StringTable.GetString(-207260221));
			// Only uncompressed bitmaps have a fixed size. They must fill exactly the payload
			// after the two header bytes and the descriptor: 40 bytes with a 16-byte descriptor
			// needs totalLength 58. Compressed data is not checked here.
			if (this.glyphFormat == GlyphFormat.Bitmap && rasterSize != this.totalLength - 2 - this.descriptorSize) {
				this.valid = false;
				this.stage = ParseState.Halt;
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207260611) + rasterSize + StringTable.GetString(-207261311));
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207261215) + this.totalLength + StringTable.GetString(-207260647) + 2 + StringTable.GetString(-207260671));
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, StringTable.GetString(-207260547) + this.descriptorSize + StringTable.GetString(-207258242));
				return;
			}
		} else if (this.fontClass == FontClass.Intellifont) {
			// An Intellifont descriptor holds only the size and format bytes. Any extra bytes are
			// dumped and make the character invalid.
			extraLength = this.descriptorSize - 2;
			if (extraLength > 0) {
				this.valid = false;
				this.stage = ParseState.Halt;
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260575), string.Empty, StringTable.GetString(-207261287) + this.descriptorSize + StringTable.GetString(-207260587));
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset + 2, extraLength, StringTable.GetString(-207260506), this.showBinary, false, true, this.cellStyle, this.column);
				return;
			}
		} else if (this.fontClass == FontClass.TrueType) {
			// Extra TrueType descriptor bytes are dumped but accepted.
			nameLength = this.descriptorSize - 2;
			if (nameLength > 0) {
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset + 2, nameLength, StringTable.GetString(-207260506), this.showBinary, false, true, this.cellStyle, this.column);
			}
		}
	}

	/// <summary>
	/// Consumes the glyph data counted by chunkRemaining, possibly over several calls, adding each
	/// byte to the checksum. If the buffer ends first, only the token is set and the stage stays
	/// Data. For example, chunkRemaining 246 with bufRem 100 takes 100 bytes now and 146 later; at
	/// zero the stage moves to Checksum.
	/// </summary>
	private void ProcessIntellifontData(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int chunkLength;
		if (this.chunkRemaining > bufRem) {
			command = Codes.StreamCommand.CharDownload;
			chunkLength = bufRem;
			this.remaining -= bufRem;
			this.blockRemaining -= bufRem;
			this.chunkRemaining -= bufRem;
			this.parseState.SetTokenOnly(command);
		} else {
			command = Codes.StreamCommand.None;
			this.parseState.Reset();
			chunkLength = this.chunkRemaining;
			this.remaining -= this.chunkRemaining;
			this.blockRemaining -= this.chunkRemaining;
			this.chunkRemaining = 0;
			this.stage = ParseState.Checksum;
		}
		if (chunkLength != 0) {
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + chunkLength + StringTable.GetString(-207257694), StringTable.GetString(-207260535));
			if (this.showBinary) {
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, chunkLength, string.Empty, true, false, true, this.cellStyle, this.column);
			}
			for (int i = 0; i < chunkLength; i++) {
				this.checksum += this.buffer[bufOffset + i];
			}
			bufRem -= chunkLength;
			bufOffset += chunkLength;
		}
	}

	/// <summary>
	/// Reads the metrics header in front of Intellifont data: 10 bytes for the Intellifont format,
	/// 4 for any other format. If the header is not all in this buffer, the stage stays
	/// MetricsHeader and waits. All header bytes are added to the checksum.
	/// </summary>
	private void ProcessIntellifontMetrics(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int headerLength;
		if (this.glyphFormat == GlyphFormat.Intellifont) {
			headerLength = 10;
		} else {
			headerLength = 4;
		}
		if (bufRem < headerLength) {
			command = Codes.StreamCommand.CharDownload;
			this.parseState.BeginToken(command, -bufRem);
			return;
		}
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + headerLength + StringTable.GetString(-207257694), StringTable.GetString(-207260434));
		if (this.showBinary) {
			CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, headerLength, string.Empty, true, false, true, this.cellStyle, this.column);
		}
		for (int i = 0; i < headerLength; i++) {
			this.checksum += this.buffer[bufOffset + i];
		}
		if (this.glyphFormat == GlyphFormat.Intellifont) {
			// The first word is the total size including this header, so the data length is total
			// minus 10; a total of 256 gives 246.
			ushort totalSize = (ushort)(this.buffer[bufOffset] * 256 + this.buffer[bufOffset + 1]);
			this.blockSize = (ushort)(totalSize - headerLength);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260474), string.Empty, totalSize.ToString() + StringTable.GetString(-207259857) + headerLength + StringTable.GetString(-207259882) + this.blockSize + StringTable.GetString(-207337482));
			short value = (short)(this.buffer[bufOffset + 2] * 256 + this.buffer[bufOffset + 3]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259784), string.Empty, value.ToString() + StringTable.GetString(-207258242));
			value = (short)(this.buffer[bufOffset + 4] * 256 + this.buffer[bufOffset + 5]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259802), string.Empty, value.ToString() + StringTable.GetString(-207258242));
			value = (short)(this.buffer[bufOffset + 6] * 256 + this.buffer[bufOffset + 7]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259837), string.Empty, value.ToString() + StringTable.GetString(-207258242));
			value = (short)(this.buffer[bufOffset + 8] * 256 + this.buffer[bufOffset + 9]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259730), string.Empty, value.ToString() + StringTable.GetString(-207258242));
		} else {
			// Byte 2 is an entry count and each entry is six bytes, so 3 gives 18. Byte 3 only
			// enters the checksum.
			short count = (short)(this.buffer[bufOffset] * 256 + this.buffer[bufOffset + 1]);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259760), string.Empty, count.ToString() + StringTable.GetString(-207259649));
			byte value = this.buffer[bufOffset + 2];
			this.blockSize = (ushort)(value * 6);
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259677), string.Empty, value.ToString());
		}
		command = Codes.StreamCommand.None;
		this.parseState.Reset();
		this.remaining -= headerLength;
		bufRem -= headerLength;
		bufOffset += headerLength;
		this.blockRemaining = this.blockSize;
		this.chunkRemaining = this.blockSize;
		// The data plus the two trailer bytes must fit in what is left. If not, the data stage is
		// capped to the remaining bytes and a warning is written. For example, blockSize 246 with
		// remaining 200 gives chunkRemaining 200.
		if (this.blockSize + 2 > this.remaining) {
			this.chunkRemaining = this.remaining;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207259697));
		}
		this.stage = ParseState.Data;
	}

	/// <summary>
	/// Consumes the bitmap after a raster descriptor. There is no checksum trailer, so the stage
	/// becomes Complete once remaining reaches zero. When drawing is on, overflow decides whether
	/// the glyph is drawn or only reported as too large.
	/// </summary>
	private void ProcessRasterData(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int chunkLength;
		bool overflow = false;
		if (this.showGlyph) {
			// The 2048 limit is compared with blockSize, which for raster data is every byte after
			// the descriptor.
			if (this.rasterHeight > this.maxHeight || this.rasterWidth > this.maxWidth || this.blockSize > 2048) {
				overflow = true;
			} else {
				overflow = false;
			}
		}
		if (this.remaining > bufRem) {
			// ShowRasterData only sees the bytes consumed in one call. So nothing is reported
			// here: the token is recorded with the negated count, the position moves to the end of
			// the buffer, and the stage stays Data.
			if (this.showGlyph && !overflow) {
				command = Codes.StreamCommand.CharDownload;
				this.parseState.BeginToken(command, -bufRem);
				bufOffset += bufRem;
				bufRem = 0;
				chunkLength = 0;
			} else {
				// The available bytes are reported now and the stage moves to ContinuationData,
				// which reports the rest without drawing. With drawing on and overflow set, the
				// overflow messages are still written for this chunk.
				this.stage = ParseState.ContinuationData;
				command = Codes.StreamCommand.CharDownload;
				chunkLength = bufRem;
				this.remaining -= bufRem;
				this.parseState.SetTokenOnly(command);
			}
		} else {
			command = Codes.StreamCommand.None;
			this.parseState.Reset();
			chunkLength = this.remaining;
			this.remaining = 0;
			this.stage = ParseState.Complete;
		}
		if (chunkLength != 0) {
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + chunkLength + StringTable.GetString(-207257694), StringTable.GetString(-207260115));
			if (this.showBinary) {
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, chunkLength, string.Empty, true, false, true, this.cellStyle, this.column);
			}
			if (this.showGlyph) {
				this.ShowRasterData(bufOffset, chunkLength, overflow);
			}
			bufRem -= chunkLength;
			bufOffset += chunkLength;
		}
	}

	/// <summary>
	/// Reports raster bytes without drawing, in chunks across calls, setting only the token while
	/// more remain. It finishes at Complete.
	/// </summary>
	private void ProcessRasterContinuation(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int chunkLength;
		if (this.remaining > bufRem) {
			command = Codes.StreamCommand.CharDownload;
			chunkLength = bufRem;
			this.remaining -= bufRem;
			this.parseState.SetTokenOnly(command);
		} else {
			command = Codes.StreamCommand.None;
			this.parseState.Reset();
			chunkLength = this.remaining;
			this.remaining = 0;
			this.stage = ParseState.Complete;
		}
		if (chunkLength != 0) {
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + chunkLength + StringTable.GetString(-207257694), StringTable.GetString(-207260115));
			if (this.showBinary) {
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, chunkLength, string.Empty, true, false, true, this.cellStyle, this.column);
			}
			bufRem -= chunkLength;
			bufOffset += chunkLength;
		}
	}

	/// <summary>
	/// Uses the same chunk counting as the Intellifont data, also summing into the checksum, and
	/// ends at Checksum.
	/// </summary>
	private void ProcessTrueTypeData(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int chunkLength;
		if (this.chunkRemaining > bufRem) {
			command = Codes.StreamCommand.CharDownload;
			chunkLength = bufRem;
			this.remaining -= bufRem;
			this.blockRemaining -= bufRem;
			this.chunkRemaining -= bufRem;
			this.parseState.SetTokenOnly(command);
		} else {
			command = Codes.StreamCommand.None;
			this.parseState.Reset();
			chunkLength = this.chunkRemaining;
			this.remaining -= this.chunkRemaining;
			this.blockRemaining -= this.chunkRemaining;
			this.chunkRemaining = 0;
			this.stage = ParseState.Checksum;
		}
		if (chunkLength != 0) {
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + chunkLength + StringTable.GetString(-207257694), StringTable.GetString(-207260151));
			if (this.showBinary) {
				CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, chunkLength, string.Empty, true, false, true, this.cellStyle, this.column);
			}
			for (int i = 0; i < chunkLength; i++) {
				this.checksum += this.buffer[bufOffset + i];
			}
			bufRem -= chunkLength;
			bufOffset += chunkLength;
		}
	}

	/// <summary>
	/// Reads a four-byte header. The first word is the total size including the header, so the data
	/// length is total minus 4 (104 gives 100); the second word is reported as a signed value.
	/// Header bytes enter the checksum, and the stage waits if the header is not all in this
	/// buffer.
	/// </summary>
	private void ProcessTrueTypeHeader(ref int bufRem, ref int bufOffset) {
		Codes.StreamCommand command;
		int headerLength = 4;
		if (bufRem < headerLength) {
			command = Codes.StreamCommand.CharDownload;
			this.parseState.BeginToken(command, -bufRem);
			return;
		}
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, this.cellStyle, this.baseOffset + bufOffset, this.column, StringTable.GetString(-207261681), StringTable.GetString(-207257675) + headerLength + StringTable.GetString(-207257694), StringTable.GetString(-207260041));
		if (this.showBinary) {
			CodePageWriter.WriteBinaryData(this.table, Codes.MessageKind.None, this.buffer, this.baseOffset, bufOffset, headerLength, string.Empty, true, false, true, this.cellStyle, this.column);
		}
		for (int i = 0; i < headerLength; i++) {
			this.checksum += this.buffer[bufOffset + i];
		}
		ushort totalSize = (ushort)(this.buffer[bufOffset] * 256 + this.buffer[bufOffset + 1]);
		this.blockSize = (ushort)(totalSize - headerLength);
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260088), string.Empty, totalSize.ToString() + StringTable.GetString(-207259977) + headerLength + StringTable.GetString(-207259882) + this.blockSize + StringTable.GetString(-207337482));
		short value = (short)(this.buffer[bufOffset + 2] * 256 + this.buffer[bufOffset + 3]);
		ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207260001), string.Empty, value.ToString());
		command = Codes.StreamCommand.None;
		this.parseState.Reset();
		this.remaining -= headerLength;
		bufRem -= headerLength;
		bufOffset += headerLength;
		this.blockRemaining = this.blockSize;
		this.chunkRemaining = this.blockSize;
		// Same cap rule as in the Intellifont metrics header: data plus the two trailer bytes must
		// fit in what is left.
		if (this.blockSize + 2 > this.remaining) {
			this.chunkRemaining = this.remaining;
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207259697));
		}
		this.stage = ParseState.Data;
	}

	/// <summary>
	/// Draws a raster glyph as text rows, one string-table entry per pixel, from the length bytes
	/// at offset. With overflow set, it reports which limits were exceeded instead.
	/// </summary>
	private void ShowRasterData(int offset, int length, bool overflow) {
		if (overflow) {
			ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207259909));
			if (this.rasterHeight > this.maxHeight) {
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207259950) + this.rasterHeight + StringTable.GetString(-207259955) + this.maxHeight + StringTable.GetString(-207260369));
			}
			if (this.rasterWidth > this.maxWidth) {
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), StringTable.GetString(-207260017), StringTable.GetString(-207263432) + this.rasterWidth + StringTable.GetString(-207259955) + this.maxWidth + StringTable.GetString(-207260369));
			}
			if (this.blockSize > 2048) {
				ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207263446) + this.blockSize + StringTable.GetString(-207259955) + 2048 + StringTable.GetString(-207258242));
				return;
			}
		} else {
			if (this.glyphFormat == GlyphFormat.Bitmap) {
				// Each row takes the rounded-up byte count and is read most significant bit first.
				// Padding bits are drawn too, so width 13 gives 16 characters per row. If length
				// is not a multiple of the row size, the last row is shorter.
				int rowBytes = this.rasterWidth / 8;
				if (this.rasterWidth - rowBytes * 8 != 0) {
					rowBytes++;
				}
				bool firstRow = true;
				int position = offset;
				int done = 0;
				while (done < length) {
					int count;
					if (done + rowBytes > length) {
						count = length - done;
					} else {
						count = rowBytes;
					}
					string row = string.Empty;
					for (int i = position; i < position + count; i++) {
						int bits = this.buffer[i];
						for (int bit = 0; bit < 8; bit++) {
							if ((bits & 128) != 0) {
								row += StringTable.GetString(-207263451);
							} else {
								row += StringTable.GetString(-207320673);
							}
							bits <<= 1;
						}
					}
					// Only the first row carries the label in the fourth column.
					if (firstRow) {
						ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207260017), row);
					} else {
						ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, row);
					}
					firstRow = false;
					position += count;
					done += rowBytes;
				}
				return;
			}
			if (this.glyphFormat == GlyphFormat.BitmapCompressed) {
				// Each row is a repeat byte followed by run lengths that alternate, starting with
				// black false. The row is written repeat + 1 times. For width 10, the bytes 1, 3,
				// 4, 3 give runs of 3, 4 and 3 pixels, written twice.
				bool firstRow = true;
				int start = offset;
				int index = 0;
				while (index < length) {
					int pixels = 0;
					string row = string.Empty;
					int repeat = this.buffer[start + index];
					index++;
					bool black = false;
					// Runs are read until their total reaches rasterWidth or the data ends, so a
					// run that overshoots makes the row longer than the width.
					for (; index < length && pixels < this.rasterWidth; index++) {
						int run = this.buffer[start + index];
						pixels += run;
						for (int i = 0; i < run; i++) {
							if (black) {
								row += StringTable.GetString(-207263451);
							} else {
								row += StringTable.GetString(-207320673);
							}
						}
						black = !black;
					}
					for (int i = 0; i <= repeat; i++) {
						if (firstRow) {
							ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, StringTable.GetString(-207260017), row);
						} else {
							ReportWriter.AddRow(this.table, Codes.MessageKind.None, string.Empty, string.Empty, string.Empty, row);
						}
						firstRow = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Values of the first header byte. Any other value is reported with its number and leads to
	/// Halt once a metrics or data stage runs.
	/// </summary>
	private enum FontClass {
		Raster = 4,
		Intellifont = 10,
		TrueType = 15
	}

	/// <summary>
	/// Values of the second descriptor byte. Unknown is assigned only by a non-continuation header,
	/// before the descriptor is read.
	/// </summary>
	private enum GlyphFormat {
		Bitmap = 1,
		BitmapCompressed = 2,
		Intellifont = 3,
		IntellifontCompound = 4,
		TrueType = 15,
		Unknown = 16
	}
}
