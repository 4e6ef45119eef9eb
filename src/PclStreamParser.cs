/*
 * Walks a byte buffer of a PCL print stream and writes report rows into a DataTable for each
 * escape sequence, text run and binary block. Work left unfinished at the end of a buffer is
 * carried to the next one in a ParseState. Parse loads per-call settings, then either resumes the
 * saved token through ParseContinuation or scans fresh bytes with ParseSequences. ParseSequences
 * hands escapes to ParseSimpleSequence or ParseComplexSequence; the latter splits a parameterized
 * sequence into value and terminator tokens, looks each up in SequenceTable, prints it with
 * WriteLines and passes any binary payload to ProcessBinaryData. Helpers consume bytes by
 * advancing bufOffset and lowering bufRem, and set bufRem to zero when the rest is saved in the
 * state; macro depth and the text parsing method live in fields and persist between calls.
 */
using System;
using System.Data;
using System.Text;

internal sealed class PclStreamParser
{
	/// <summary>
	/// Shared with the caller across buffers; holds the pending token, resumption offsets, flags
	/// and analysis marks that let a sequence or data block split over two buffers be finished on
	/// the next call.
	/// </summary>
	private ParseState parseState;

	private ParseOptions options;

	/// <summary>
	/// Analysis mode routes sequences through RecordSerializer and tracks charset and marks;
	/// Compatibility mode is the only one in which binary payloads are decoded field by field.
	/// </summary>
	private OutputSink.OutputMode mode;

	/// <summary>
	/// Reset to its defaults whenever a known sequence carries the reset-text flag from the table.
	/// </summary>
	private TextStreamDecoder textDecoder;

	private FontHeaderParser fontHeaderParser;

	private FontDataParser fontDataParser;

	private CommandDecoder commandDecoder;

	private DataTable reportTable;

	/// <summary>
	/// Replaced on every Parse call; every index used by the helpers is relative to this array, and
	/// fileOffset plus such an index gives the stream position shown in rows.
	/// </summary>
	private byte[] buffer;

	/// <summary>
	/// Stream position of buffer[0], copied from the caller on each Parse call.
	/// </summary>
	private int fileOffset;

	/// <summary>
	/// Stream position past which scanning stops and endReached is set; -1 turns the check off.
	/// </summary>
	private int endOffset;

	private Codes.CellStyle cellStyle;

	private Codes.ByteKind byteKind;

	private Codes.EncodingMap encodingMap;

	private int codeByte;

	/// <summary>
	/// Value of the last known sequence whose table mode is TextParsing; it chooses the label for
	/// printable text runs and is passed to the text writer, with 83 picking the alternative label.
	/// </summary>
	private int textParsingMethod;

	/// <summary>
	/// Nesting level read from the state's column on each Parse call; added to macroLevel for table
	/// lookups and used as the level of report rows.
	/// </summary>
	private int baseLevel;

	/// <summary>
	/// Depth of open macro definitions, raised by MacroPush and lowered, not below zero, by
	/// MacroPop; it is kept between Parse calls.
	/// </summary>
	private int macroLevel;

	/// <summary>
	/// Options that let a binary payload of the matching table mode be decoded field by field
	/// instead of dumped; all are reloaded on each Parse call.
	/// </summary>
	private bool interpFontHeader;

	private bool interpFontData;

	private bool interpBitFields;

	private bool interpTypedField;

	private bool interpColorTable;

	private bool interpCommandLine;

	private bool interpHeaderBytes;

	private bool interpBySubtype;

	private bool interpStatusRecord;

	private bool interpExtendedHeader;

	private bool interpTwoByteRecord;

	private bool interpSmallRecord;

	private bool interpTripleRecord;

	private bool interpCalibrationRecord;

	private bool interpVariableRecord;

	private bool interpEightByteRecord;

	/// <summary>
	/// Passed to the binary dump writer to choose whether a text column accompanies the bytes.
	/// </summary>
	private bool showBinaryText;

	/// <summary>
	/// Controls whether rows inside a macro definition are shown; when it is off, a note row is
	/// added as each macro starts.
	/// </summary>
	private bool showMacroData;

	/// <summary>
	/// Allows a command-line payload whose first four bytes read "PML " to go to the embedded PML
	/// decoder when the command-line decoder itself is not enabled.
	/// </summary>
	private bool interpEmbeddedPml;

	/// <summary>
	/// Turns raw sequence bytes into display strings; bytes above 127 come out as '?' replacement
	/// characters.
	/// </summary>
	private ASCIIEncoding ascii = new ASCIIEncoding();

	/// <summary>
	/// Builds the decoders once per instance; the command decoder is given the same
	/// FontHeaderParser instance that handles font header payloads.
	/// </summary>
	public PclStreamParser(OutputSink.OutputMode mode, TextStreamDecoder textDecoder)
	{
		this.mode = mode;
		this.textDecoder = textDecoder;
		textParsingMethod = 0;
		fontHeaderParser = new FontHeaderParser();
		fontDataParser = new FontDataParser();
		commandDecoder = new CommandDecoder(fontHeaderParser);
	}

	/// <summary>
	/// Entry point for one buffer: bufOffset is the first unread index and bufRem the count of
	/// unread bytes, and both come back past what was consumed. language changes when a sequence
	/// switches to HPGL2 or PJL, and the return value is true when an invalid or badly formed
	/// sequence was reported during the call.
	/// </summary>
	public bool Parse(byte[] buf, ref int fileOffset, ref int bufRem, ref int bufOffset, ref Codes.LanguageKind language, ref bool endReached, ParseState state, ParseOptions parseOptions, DataTable table)
	{
		buffer = buf;
		parseState = state;
		options = parseOptions;
		reportTable = table;
		// Helpers read the field copy; the ref parameter itself is not changed here.
		this.fileOffset = fileOffset;
		baseLevel = state.GetColumn();
		bool invalidSeqFound = false;
		cellStyle = parseOptions.GetOffsetFormat();
		// Display and interpretation settings are reloaded on every call, so an option change
		// between buffers takes effect at the next buffer.
		options.LoadCharDisplay(ref encodingMap, ref byteKind, ref codeByte);
		options.LoadPclFlags(ref interpFontHeader, ref interpFontData, ref showMacroData, ref interpBitFields, ref showBinaryText, ref interpTypedField, ref interpColorTable, ref interpCommandLine, ref interpHeaderBytes, ref interpBySubtype, ref interpStatusRecord, ref interpExtendedHeader, ref interpTwoByteRecord, ref interpSmallRecord, ref interpTripleRecord, ref interpCalibrationRecord, ref interpVariableRecord, ref interpEightByteRecord);
		endOffset = options.GetEndOffset();
		interpEmbeddedPml = options.IsPmlWithinPcl();
		// A saved token means the previous buffer ended inside an item, and that item must be
		// finished before any new sequence is scanned.
		if (state.HasToken())
		{
			invalidSeqFound = ParseContinuation(ref bufRem, ref bufOffset, ref language, ref endReached);
		}
		else
		{
			invalidSeqFound = ParseSequences(ref bufRem, ref bufOffset, ref language, ref endReached);
		}
		return invalidSeqFound;
	}

	/// <summary>
	/// Finishes the single item described by the saved token and returns true if it was reported as
	/// bad. Most branches clear the state afterwards so the next Parse call scans fresh sequences,
	/// while branches whose data can span further buffers store an updated token instead. It does
	/// not loop; bytes still in bufRem after the item go back to the caller.
	/// </summary>
	private bool ParseContinuation(ref int bufRem, ref int bufOffset, ref Codes.LanguageKind language, ref bool endReached)
	{
		Codes.StreamCommand contType;
		int prefixLen = 0;
		int contOffset = 0;
		int dataRem = 0;
		int count;
		bool fontHeaderOK;
		bool fontDataOK;
		bool decodeOK;
		bool complexBad = false;
		bool continuation = false;
		bool stopAnalysis = false;
		bool printable = false;
		bool dummy = false;
		bool badSeq = false;
		byte paramChar = 0;
		byte groupChar = 0;
		contType = Codes.StreamCommand.None;
		// Restores the type plus the saved prefix length, offset, remaining data count, printable
		// flag and the parameter and group characters of the interrupted sequence.
		parseState.ReadToken(ref contType, ref prefixLen, ref contOffset, ref dataRem, ref printable, ref paramChar, ref groupChar);
		switch (contType)
		{
		// Abort discards both the token and the analysis marks.
		case Codes.StreamCommand.Abort:
			parseState.Reset();
			parseState.ResetMarks();
			break;
		case Codes.StreamCommand.BinaryData:
		case Codes.StreamCommand.BinaryDataInSequence:
			// Dump as much of the outstanding block as this buffer holds. For example, 1000 bytes
			// outstanding with 300 in the buffer gives count 300 and a saved remainder of 700; 200
			// outstanding gives count 200 and dataRem 0.
			if (dataRem > bufRem)
			{
				count = bufRem;
				dataRem -= bufRem;
			}
			else
			{
				count = dataRem;
				dataRem = 0;
			}
			CodePageWriter.WriteBinaryData(reportTable, Codes.MessageKind.None, buffer, fileOffset, bufOffset, count, StringTable.GetString(-207261681), showBinaryText, false, true, cellStyle, baseLevel);
			if (dataRem == 0)
			{
				// Binary data that sat inside a combined sequence goes back to PclComplex with no
				// data left, so the next call resumes scanning that sequence's remaining
				// parameters with the same parameter and group characters.
				if (contType == Codes.StreamCommand.BinaryDataInSequence)
				{
					parseState.SetToken(Codes.StreamCommand.PclComplex, prefixLen, 0, 0, false, paramChar, groupChar);
				}
				else
				{
					continuation = false;
					parseState.Reset();
				}
			}
			else
			{
				// Save the shrunken remainder under the same token type for the next buffer.
				parseState.SetToken(contType, prefixLen, contOffset, dataRem, printable, paramChar, groupChar);
			}
			bufRem -= count;
			bufOffset += count;
			break;
		case Codes.StreamCommand.FontHeader:
			// The font parsers get -1 where ProcessBinaryData passes the payload length. They are
			// handed the state, and this branch does not reset it.
			fontHeaderOK = fontHeaderParser.ParseFont(-1, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!fontHeaderOK)
			{
				badSeq = true;
			}
			break;
		case Codes.StreamCommand.FontData:
			fontDataOK = fontDataParser.ProcessCommand(-1, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!fontDataOK)
			{
				badSeq = true;
			}
			break;
		case Codes.StreamCommand.TypedField:
			// Each command decoder continues with the stored remaining count dataRem, and the
			// state is cleared whether or not decoding succeeded.
			decodeOK = commandDecoder.DecodeTypedField(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.ColorTable:
			decodeOK = commandDecoder.DecodeColorTable(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.CommandLine:
			decodeOK = commandDecoder.DecodeCommandLine(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.HeaderBytes:
			decodeOK = commandDecoder.DecodeHeaderBytes(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.BySubtype:
			decodeOK = commandDecoder.DecodeBySubtype(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.StatusRecord:
			decodeOK = commandDecoder.DecodeStatusRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.ExtendedHeader:
			decodeOK = commandDecoder.DecodeExtendedHeader(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.RasterRows:
			decodeOK = commandDecoder.DecodeRasterRows(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.TwoByteRecord:
			// These record decoders may store a new token when their data runs past the buffer, so
			// the state is cleared only when the decoder left none.
			decodeOK = commandDecoder.DecodeTwoByteRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			if (parseState.GetToken() == Codes.StreamCommand.None)
			{
				continuation = false;
				parseState.Reset();
			}
			break;
		case Codes.StreamCommand.FourByteRecord:
			decodeOK = commandDecoder.DecodeFourByteRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			if (parseState.GetToken() == Codes.StreamCommand.None)
			{
				continuation = false;
				parseState.Reset();
			}
			break;
		case Codes.StreamCommand.RepeatBlock:
			decodeOK = commandDecoder.DecodeRepeatBlock(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			if (parseState.GetToken() == Codes.StreamCommand.None)
			{
				continuation = false;
				parseState.Reset();
			}
			break;
		case Codes.StreamCommand.SmallRecord:
			decodeOK = commandDecoder.DecodeSmallRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.TripleRecord:
			decodeOK = commandDecoder.DecodeTripleRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.Triplets:
			decodeOK = commandDecoder.DecodeTriplets(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.CalibrationRecord:
			decodeOK = commandDecoder.DecodeCalibrationRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.VariableRecord:
			decodeOK = commandDecoder.DecodeVariableRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.EightByteRecord:
			decodeOK = commandDecoder.DecodeEightByteRecord(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.EmbeddedPml:
			decodeOK = commandDecoder.DecodeEmbeddedPml(dataRem, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
			if (!decodeOK)
			{
				badSeq = true;
			}
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.PrintableData:
		{
			string text;
			// The label is chosen the same way as for fresh text in ParseSequences.
			if (textParsingMethod == 83)
			{
				text = StringTable.GetString(-207288176);
			}
			else
			{
				text = StringTable.GetString(-207284407);
			}
			CodePageWriter.WriteSequenceRun(reportTable, Codes.MessageKind.None, parseState, Codes.LanguageKind.PCL, buffer, fileOffset, bufRem, ref bufRem, ref bufOffset, ref continuation, true, false, false, 27, text, textParsingMethod, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
			// If the writer reports that the run continues, a PrintableData token is begun with
			// the negated remaining count so the next buffer extends the same run.
			if (continuation)
			{
				contType = Codes.StreamCommand.PrintableData;
				parseState.BeginToken(contType, -bufRem);
			}
			else
			{
				contType = Codes.StreamCommand.None;
				parseState.Reset();
			}
			break;
		}
		case Codes.StreamCommand.UnknownData:
			// Outstanding unknown binary bytes are written as one run of dataRem bytes, then the
			// state is cleared.
			CodePageWriter.WriteSequenceRun(reportTable, Codes.MessageKind.None, parseState, Codes.LanguageKind.Unknown, buffer, fileOffset, dataRem, ref bufRem, ref bufOffset, ref dummy, true, false, false, 27, StringTable.GetString(-207288191), 0, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
			continuation = false;
			parseState.Reset();
			break;
		case Codes.StreamCommand.PclComplex:
			// Resume a parameterized sequence; the Unchecked variant skips the table lookup, so
			// its tokens are printed with the unrecognised description.
			complexBad = ParseComplexSequence(ref bufRem, ref bufOffset, ref continuation, ref stopAnalysis, ref language, true);
			if (complexBad)
			{
				badSeq = true;
			}
			break;
		case Codes.StreamCommand.PclComplexUnchecked:
			complexBad = ParseComplexSequence(ref bufRem, ref bufOffset, ref continuation, ref stopAnalysis, ref language, false);
			if (complexBad)
			{
				badSeq = true;
			}
			break;
		// Token types with no case here are cleared.
		default:
			continuation = false;
			parseState.Reset();
			break;
		}
		// Checked after the item, so a block that crosses the end offset is still finished before
		// endReached stops further scanning.
		if (endOffset != -1 && fileOffset + bufOffset > endOffset)
		{
			endReached = true;
		}
		return badSeq;
	}

	/// <summary>
	/// Scans fresh bytes until the buffer is used up, a continuation is saved, analysis asks to
	/// stop, a sequence switched language, or the end offset is passed. Each pass handles one item:
	/// a text run, a two-byte escape, a parameterized escape or an invalid escape. Returns true
	/// once any pass reported a bad sequence.
	/// </summary>
	private bool ParseSequences(ref int bufRem, ref int bufOffset, ref Codes.LanguageKind language, ref bool endReached)
	{
		bool stopAnalysis = false;
		bool continuation = false;
		bool langSwitch = false;
		bool badSeq = false;
		bool result = false;
		bool simpleFound = false;
		bool dummy = false;
		while (!continuation && !stopAnalysis && !langSwitch && !endReached && bufRem > 0)
		{
			// The continue lets the loop condition see endReached and exit.
			if (endOffset != -1 && fileOffset + bufOffset > endOffset)
			{
				endReached = true;
				continue;
			}
			if (buffer[bufOffset] != 27)
			{
				// In analysis mode the first text run sets the charset to Single, Single stays
				// Single, and any other earlier value becomes Mixed.
				if (mode == OutputSink.OutputMode.Analysis)
				{
					Codes.CharsetKind charset = parseState.GetCharset();
					if (charset == Codes.CharsetKind.None)
					{
						charset = Codes.CharsetKind.Single;
					}
					else if (charset != Codes.CharsetKind.Single)
					{
						charset = Codes.CharsetKind.Mixed;
					}
					parseState.SetCharset(charset);
				}
				string text = ((textParsingMethod != 83) ? StringTable.GetString(-207284407) : StringTable.GetString(-207288176));
				CodePageWriter.WriteSequenceRun(reportTable, Codes.MessageKind.None, parseState, Codes.LanguageKind.PCL, buffer, fileOffset, bufRem, ref bufRem, ref bufOffset, ref continuation, true, false, false, 27, text, textParsingMethod, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
				// A non-None escape action left in the state by the writer ends this call with
				// stopAnalysis set.
				if (parseState.GetEscape() != Codes.ActionKind.None)
				{
					stopAnalysis = true;
				}
				else if (continuation)
				{
					parseState.BeginToken(Codes.StreamCommand.PrintableData, -bufRem);
				}
				else
				{
					parseState.Reset();
				}
				continue;
			}
			// Each escape sequence starts with fresh analysis marks.
			parseState.ResetMarks();
			// An escape followed by a byte from '0' to '~' is a two-byte sequence. The exception
			// is '|', which is parsed as a parameterized sequence without the table check.
			if (bufRem >= 2 && buffer[bufOffset + 1] >= 48 && buffer[bufOffset + 1] <= 126)
			{
				if (buffer[bufOffset + 1] == 124)
				{
					badSeq = ParseComplexSequence(ref bufRem, ref bufOffset, ref continuation, ref stopAnalysis, ref language, false);
					if (language != Codes.LanguageKind.PCL)
					{
						langSwitch = true;
					}
					if (badSeq)
					{
						result = true;
					}
				}
				else
				{
					// For a sequence the table does not know, a flagged run is written from the
					// offset after its two bytes, much as on the invalid-escape path below.
					simpleFound = ParseSimpleSequence(ref bufRem, ref bufOffset, ref stopAnalysis);
					if (!simpleFound)
					{
						CodePageWriter.WriteSequenceRun(reportTable, Codes.MessageKind.None, parseState, Codes.LanguageKind.PCL, buffer, fileOffset, bufRem, ref bufRem, ref bufOffset, ref dummy, true, true, false, 27, StringTable.GetString(-207284407), 0, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
					}
				}
				continue;
			}
			// An escape followed by '!' to '/', with at least two more bytes present, is a
			// parameterized sequence and is checked against the table.
			if (bufRem >= 3 && buffer[bufOffset + 1] >= 33 && buffer[bufOffset + 1] <= 47)
			{
				badSeq = ParseComplexSequence(ref bufRem, ref bufOffset, ref continuation, ref stopAnalysis, ref language, true);
				// A language switch ends the loop, and the new language is returned through
				// language.
				if (language != Codes.LanguageKind.PCL)
				{
					langSwitch = true;
				}
				if (badSeq)
				{
					result = true;
				}
				continue;
			}
			// Fewer than four bytes that fit neither form may be a sequence cut by the buffer end,
			// so they are saved whole as a PartialSequence. Examples are a lone escape as the last
			// byte, or an escape plus '&' with nothing after it.
			if (bufRem < 4)
			{
				continuation = true;
				parseState.BeginToken(Codes.StreamCommand.PartialSequence, -bufRem);
				continue;
			}
			// Anything else after an escape is reported as invalid and written as a flagged run.
			result = true;
			ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207288075));
			CodePageWriter.WriteSequenceRun(reportTable, Codes.MessageKind.None, parseState, Codes.LanguageKind.PCL, buffer, fileOffset, bufRem, ref bufRem, ref bufOffset, ref continuation, true, true, false, 27, StringTable.GetString(-207284407), 0, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
		}
		return result;
	}

	/// <summary>
	/// Parses one parameterized escape sequence, or the rest of one resumed from the state, as
	/// tokens made of an optional value and a terminator byte. A lowercase terminator ends a token
	/// but keeps the sequence going with the same parameter and group characters; an uppercase one
	/// ends the sequence. With checkTable false the table is not consulted. On exit bufOffset and
	/// bufRem cover only fully handled tokens, and an unfinished tail is saved in the state with
	/// bufRem set to zero.
	/// </summary>
	private bool ParseComplexSequence(ref int bufRem, ref int bufOffset, ref bool continuation, ref bool stopAnalysis, ref Codes.LanguageKind language, bool checkTable)
	{
		bool result = true;
		Codes.StreamCommand contType = Codes.StreamCommand.None;
		Codes.LineMode seqMode = Codes.LineMode.None;
		Codes.ActionKind action = Codes.ActionKind.None;
		Codes.MessageKind msgKind = Codes.MessageKind.None;
		byte groupChar = 32;
		byte paramChar = 32;
		byte termChar;
		byte crntByte;
		int prefixLen = 0;
		int prefixUsed;
		int contOffset = 0;
		int dataRem = 0;
		int endPos;
		int value;
		int binLen;
		int consumedPos;
		int paramStart;
		int tokenStart;
		int usedLen;
		long seqPos = 0L;
		bool seqKnown;
		bool seqComplete;
		bool unknownValue = false;
		bool combined = false;
		bool firstToken = false;
		bool seqEnd = false;
		bool stateFlag = false;
		bool printable = false;
		bool tokenEnd = false;
		bool flagWarn = false;
		bool flagResetText = false;
		bool flagSingleGroup = false;
		bool flagNoValue = false;
		bool flagBinary = false;
		bool valueValid;
		bool invalidChar;
		bool charError;
		bool negative;
		bool decimalPoint;
		bool signSeen;
		bool valuePresent;
		bool inBracket;
		bool bracketClosed;
		bool digitsSeen;
		string description = string.Empty;
		result = false;
		seqComplete = false;
		continuation = false;
		invalidChar = false;
		negative = false;
		decimalPoint = false;
		signSeen = false;
		valuePresent = false;
		inBracket = false;
		bracketClosed = false;
		digitsSeen = false;
		value = 0;
		binLen = 0;
		termChar = 32;
		// A resumed sequence reads its saved characters and flags. prefixUsed is 0 because the
		// escape and prefix were consumed in an earlier buffer, and firstToken is cleared so the
		// prefix is not shown again.
		if (parseState.HasToken())
		{
			contType = Codes.StreamCommand.None;
			parseState.ReadToken(ref contType, ref prefixLen, ref contOffset, ref dataRem, ref printable, ref paramChar, ref groupChar);
			parseState.ReadFlags(ref combined, ref firstToken, ref seqEnd, ref stateFlag, ref seqPos);
			firstToken = false;
			seqEnd = false;
			prefixUsed = 0;
		}
		else
		{
			// A fresh sequence has bufOffset at the escape. A group character outside '`'..'~'
			// means there is no group, so the parameter character alone is the prefix and the
			// group is recorded as a space. For example, escape '&' 'l' '1' 'O' gives prefixLen 2
			// and prefixUsed 3, so scanning starts at '1'.
			paramChar = buffer[bufOffset + 1];
			groupChar = buffer[bufOffset + 2];
			if (groupChar < 96 || groupChar > 126)
			{
				groupChar = 32;
				prefixLen = 1;
			}
			else
			{
				prefixLen = 2;
			}
			prefixUsed = prefixLen + 1;
			combined = false;
			firstToken = true;
			seqEnd = false;
			stateFlag = false;
		}
		// consumedPos is the first byte not yet committed to bufOffset. paramStart is where the
		// current parameter begins, where '<' may open a bracket. tokenStart is the first byte of
		// the current token.
		consumedPos = bufOffset + prefixUsed;
		paramStart = consumedPos;
		tokenStart = consumedPos;
		int i;
		// One byte per iteration; the loop also stops when binary data had to be continued,
		// analysis asked to stop, or the sequence ended.
		for (endPos = bufOffset + bufRem, i = consumedPos; i < endPos && !continuation && !stopAnalysis && !seqComplete; i++)
		{
			crntByte = buffer[i];
			// An escape inside the sequence ends it early with an error row. If the previous byte
			// closed a token, nothing more is printed; otherwise the bytes so far become a token
			// with terminator 31, which lies outside both terminator ranges. Stepping i back makes
			// that token end before the escape and leaves the escape unconsumed.
			if (crntByte == 27)
			{
				string fragment;
				seqComplete = true;
				result = true;
				if (tokenEnd)
				{
					tokenEnd = false;
					fragment = StringTable.GetString(-207288118);
				}
				else
				{
					tokenEnd = true;
					if (combined)
					{
						fragment = StringTable.GetString(-207287502);
					}
					else
					{
						fragment = StringTable.GetString(-207287524);
					}
				}
				termChar = 31;
				i--;
				ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207287552) + fragment);
			}
			else
			{
				tokenEnd = false;
			}
			if (!seqComplete)
			{
				// A '<' as the first byte of a parameter starts a bracketed value; bytes up to '>'
				// are passed over without value parsing, though the value counts as present.
				if (i == paramStart && crntByte == 60)
				{
					valuePresent = true;
					inBracket = true;
					bracketClosed = false;
				}
				else if (inBracket && !bracketClosed)
				{
					if (crntByte == 62)
					{
						bracketClosed = true;
					}
				}
				else if (crntByte >= 64 && crntByte <= 94)
				{
					seqComplete = true;
					tokenEnd = true;
					termChar = crntByte;
					seqEnd = true;
					if (combined)
					{
						firstToken = false;
					}
				}
				else if (crntByte >= 96 && crntByte <= 126)
				{
					tokenEnd = true;
					termChar = (byte)(crntByte - 32);
					seqEnd = false;
					if (combined)
					{
						firstToken = false;
					}
					else
					{
						firstToken = true;
					}
					combined = true;
				}
				else
				{
					// Value grammar: spaces, an optional sign, spaces, digits, then an optional
					// decimal point followed only by digits; any other byte is an error. Digits
					// after the point are checked but not added. For example, "-12" leaves value
					// 12 with negative set, which becomes -12 when the token closes; "1 2" reports
					// an error at the space.
					valuePresent = true;
					charError = false;
					inBracket = false;
					bracketClosed = false;
					if (decimalPoint)
					{
						if (crntByte < 48 || crntByte > 57)
						{
							charError = true;
						}
					}
					else if (digitsSeen)
					{
						if (crntByte == 46)
						{
							decimalPoint = true;
						}
						else if (crntByte >= 48 && crntByte <= 57)
						{
							value = value * 10 + (crntByte - 48);
						}
						else
						{
							charError = true;
						}
					}
					else if (signSeen)
					{
						if (crntByte != 32)
						{
							if (crntByte == 46)
							{
								decimalPoint = true;
							}
							else if (crntByte >= 48 && crntByte <= 57)
							{
								digitsSeen = true;
								value = crntByte - 48;
							}
							else
							{
								charError = true;
							}
						}
					}
					else if (crntByte != 32)
					{
						if (crntByte == 43)
						{
							signSeen = true;
						}
						else if (crntByte == 45)
						{
							signSeen = true;
							negative = true;
						}
						else if (crntByte == 46)
						{
							decimalPoint = true;
						}
						else if (crntByte >= 48 && crntByte <= 57)
						{
							digitsSeen = true;
							value = crntByte - 48;
						}
						else
						{
							charError = true;
						}
					}
					// Each bad byte gets its own row showing the character, and the whole token is
					// marked invalid.
					if (charError)
					{
						invalidChar = true;
						result = true;
						ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), ((char)crntByte).ToString(), StringTable.GetString(-207287463));
					}
				}
			}
			// A byte that did not close a token only updates the value state.
			if (!tokenEnd)
			{
				continue;
			}
			seqKnown = false;
			unknownValue = false;
			if (negative)
			{
				value = -value;
			}
			// seqLen counts the value bytes before the terminator and tokenLen adds the
			// terminator, so "12a" gives 2 and 3.
			int seqLen = i - tokenStart;
			int tokenLen = seqLen + 1;
			if (invalidChar || decimalPoint)
			{
				valueValid = false;
			}
			else
			{
				valueValid = true;
			}
			if (!unknownValue)
			{
				if (checkTable)
				{
					// The lookup uses the combined nesting level and returns the flags, line mode,
					// action and description for this parameter, group and terminator.
					seqKnown = SequenceTable.CheckComplexSequence(baseLevel + macroLevel, paramChar, groupChar, termChar, valueValid, value, ref flagWarn, ref flagResetText, ref flagSingleGroup, ref flagNoValue, ref flagBinary, ref seqMode, ref action, ref description);
				}
			}
			if (seqKnown)
			{
				// An entry flagged as taking no value reports an error if any value byte was seen,
				// including an opening '<'.
				if (flagNoValue)
				{
					if (valuePresent)
					{
						result = true;
						ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207287374));
					}
				}
				// The table also says whether the sequence takes one prefix character or two, and
				// a mismatch with prefixLen is reported.
				if (flagSingleGroup && prefixLen != 1)
				{
					result = true;
					ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259609), string.Empty, StringTable.GetString(-207287412));
				}
				else if (!flagSingleGroup && prefixLen != 2)
				{
					result = true;
					ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259609), string.Empty, StringTable.GetString(-207287322));
				}
				if (flagResetText)
				{
					textDecoder.ResetDefaults();
				}
				// A language switch ends the sequence at once; bytes after this token are left for
				// the caller.
				if (seqMode == Codes.LineMode.SwitchToHpgl2)
				{
					language = Codes.LanguageKind.HPGL2;
					seqComplete = true;
				}
				else if (seqMode == Codes.LineMode.SwitchToPjl)
				{
					language = Codes.LanguageKind.PJL;
					seqComplete = true;
				}
				else if (seqMode == Codes.LineMode.TextParsing)
				{
					// The value becomes the text parsing method for later text runs; 83 selects
					// the alternative label.
					textParsingMethod = value;
				}
				if (flagWarn)
				{
					ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207287354));
				}
			}
			// MacroPop lowers the depth before rows are written and MacroPush raises it
			// afterwards, so both the opening and the closing sequence appear at the outer level.
			if (seqMode == Codes.LineMode.MacroPop)
			{
				if (macroLevel > 0)
				{
					macroLevel--;
				}
				ReportWriter.SetMacroLevel(showMacroData, macroLevel);
			}
			int dispStart;
			int dispLen;
			int seqOffset;
			string prefixText;
			string seqText;
			string dispText;
			// The first token is shown with its parameter and group characters at the escape's
			// offset, and seqPos keeps the sequence start for the saved flags. Later tokens of a
			// combined sequence are shown alone at their own offsets.
			if (firstToken)
			{
				dispStart = tokenStart - prefixLen;
				dispLen = tokenLen + prefixLen;
				seqOffset = bufOffset;
				seqPos = fileOffset + seqOffset;
				prefixText = ((!unknownValue) ? StringTable.GetString(-207288254) : StringTable.GetString(-207287795));
			}
			else
			{
				dispStart = tokenStart;
				dispLen = tokenLen;
				seqOffset = tokenStart;
				prefixText = string.Empty;
			}
			if (mode == OutputSink.OutputMode.Analysis)
			{
				// The analysis length also covers the escape and prefix on the first token. If
				// RecordSerializer asks to stop, the current flags are saved so a later call can
				// resume mid-sequence.
				int analysisLen = ((!firstToken) ? tokenLen : (tokenLen + prefixLen + 1));
				parseState.SetEscape(action);
				parseState.SetStrikeout(stateFlag);
				parseState.SetMetrics(prefixLen, paramChar, groupChar);
				stopAnalysis = RecordSerializer.ApplyRowChanges(combined, seqComplete, value, seqOffset, analysisLen, fileOffset, parseState, reportTable, cellStyle);
				action = parseState.GetEscape();
				msgKind = parseState.GetTerminator();
				// A Transient action is dropped once RecordSerializer has applied it.
				if (action == Codes.ActionKind.Transient)
				{
					action = Codes.ActionKind.None;
				}
				if (stopAnalysis)
				{
					contType = parseState.GetToken();
					stateFlag = parseState.IsStrikeout();
					parseState.SetFlags(combined, firstToken, seqEnd, stateFlag, seqPos);
				}
			}
			if (unknownValue)
			{
				string msgText = StringTable.GetString(-207259185);
				ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207287695) + msgText + StringTable.GetString(-207337531));
			}
			// seqText holds only the value bytes and fills the description's placeholder, while
			// dispText is what the row shows.
			if (seqLen > 0)
			{
				seqText = ascii.GetString(buffer, tokenStart, seqLen);
			}
			else
			{
				seqText = string.Empty;
			}
			if (dispLen > 0)
			{
				dispText = ascii.GetString(buffer, dispStart, dispLen);
			}
			else
			{
				dispText = string.Empty;
			}
			if (unknownValue)
			{
				WriteLines(fileOffset + seqOffset, prefixLen, firstToken, msgKind, prefixText, dispText, description, seqText);
			}
			else if (seqKnown)
			{
				// A CodeMatch action is kept only when the value equals the code held in the
				// state.
				if (action == Codes.ActionKind.CodeMatch && value != parseState.GetCode())
				{
					action = Codes.ActionKind.None;
				}
				WriteLines(fileOffset + seqOffset, prefixLen, firstToken, msgKind, prefixText, dispText, description, seqText);
				if (seqMode == Codes.LineMode.BitFields && interpBitFields)
				{
					DescribeBitFields(value);
				}
			}
			else
			{
				WriteLines(fileOffset + seqOffset, prefixLen, firstToken, msgKind, prefixText, dispText, StringTable.GetString(-207287743), seqText);
			}
			// Step past this token. In a combined sequence the next parameter starts here, so a
			// '<' at this position opens a bracket.
			tokenStart += tokenLen;
			if (combined)
			{
				paramStart = tokenStart;
			}
			// Once a token has closed without ending the sequence, the sequence counts as
			// combined.
			if (!seqComplete)
			{
				combined = true;
			}
			if (seqMode == Codes.LineMode.MacroPush)
			{
				if (!showMacroData)
				{
					ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207287644));
				}
				macroLevel++;
				ReportWriter.SetMacroLevel(showMacroData, macroLevel);
			}
			if (seqKnown)
			{
				if (flagBinary)
				{
					// A binary-length parameter must be a plain non-negative integer. Otherwise
					// two error rows are added and no bytes are treated as data.
					if (invalidChar || decimalPoint || negative)
					{
						result = true;
						ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207287581));
						ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207259271), string.Empty, StringTable.GetString(-207286980));
					}
					else
					{
						// Commit everything up to and including the terminator so bufOffset sits
						// on the first data byte when the payload handler runs. For example, a
						// fresh escape '(' 's' '6' '4' 'W' gives prefixUsed 3 plus a token length
						// of 3, so bufOffset advances by 6 and binLen is 64.
						int consumedLen = prefixUsed + (tokenStart - consumedPos);
						bufRem -= consumedLen;
						bufOffset += consumedLen;
						prefixUsed = 0;
						consumedPos = tokenStart;
						binLen = value;
						// In analysis mode an Advance action extends the end and repeat marks by
						// the payload length.
						if (mode == OutputSink.OutputMode.Analysis && action == Codes.ActionKind.Advance)
						{
							parseState.SetEnd(parseState.GetEnd() + value);
							parseState.SetRepeat(parseState.GetRepeat() + value);
						}
						// binLen comes back as the payload bytes still to step over in this
						// buffer, and is zero when a decoder already moved bufOffset itself. The
						// scan index and token start jump by the same amount so scanning resumes
						// after the payload.
						continuation = ProcessBinaryData(ref bufRem, ref bufOffset, ref binLen, seqMode, consumedPos, endPos, prefixLen, paramChar, groupChar, seqComplete, ref result);
						bufRem -= binLen;
						bufOffset += binLen;
						i += binLen;
						tokenStart += binLen;
						consumedPos = tokenStart;
					}
				}
			}
			// Value state is cleared after each token of a combined sequence so the next parameter
			// starts fresh.
			if (combined)
			{
				invalidChar = false;
				negative = false;
				decimalPoint = false;
				signSeen = false;
				valuePresent = false;
				digitsSeen = false;
				value = 0;
				binLen = 0;
			}
		}
		// Commit the fully handled tokens; bytes of an unfinished token stay unconsumed.
		usedLen = prefixUsed + (tokenStart - consumedPos);
		bufRem -= usedLen;
		bufOffset += usedLen;
		if (!continuation && !stopAnalysis)
		{
			if (seqComplete)
			{
				parseState.Reset();
			}
			else
			{
				int contRem;
				// Save how to resume. After a closed lowercase token, resume as PclComplex.
				// Mid-way through the first parameter of a sequence that is not yet combined,
				// usedLen is added back so the whole sequence, escape included, is rescanned as a
				// PartialSequence. Mid-way through a later parameter, resume as PclComplex from
				// its first byte. The count is stored negated and bufRem is zeroed because the
				// state now holds the rest of the buffer.
				if (tokenEnd)
				{
					if (unknownValue)
					{
						contType = Codes.StreamCommand.PclComplexUnchecked;
						contRem = bufRem;
					}
					else
					{
						contType = Codes.StreamCommand.PclComplex;
						contRem = bufRem;
					}
				}
				else if (!combined)
				{
					contType = Codes.StreamCommand.PartialSequence;
					contRem = bufRem + usedLen;
				}
				else
				{
					contType = Codes.StreamCommand.PclComplex;
					contRem = bufRem;
				}
				parseState.SetToken(contType, prefixLen, -contRem, 0, true, paramChar, groupChar);
				parseState.SetBold(combined);
				bufRem = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a token's display bytes as one or more rows of at most 16 characters including the
	/// indent, and puts the description only on the last row. The first row of a first token uses a
	/// table string as indent with a width of 5; all other rows use 5 plus prefixLen spaces. For
	/// example, 20 display bytes on a first token with prefixLen 2 give 11 bytes at offset, then
	/// the last 9 at offset+12 with the description.
	/// </summary>
	public void WriteLines(int offset, int prefixLen, bool firstToken, Codes.MessageKind msgKind, string prefixText, string dispText, string description, string seqText)
	{
		bool first;
		int remLen = dispText.Length;
		first = true;
		int indent;
		int prefixWidth;
		int sliceLen;
		int maxLen;
		int sliceStart = 0;
		indent = 5;
		int rowOffset;
		string spaces;
		string rowPrefixText;
		string text = string.Empty;
		if (firstToken)
		{
			prefixWidth = indent;
			spaces = StringTable.GetString(-207337490);
		}
		else
		{
			prefixWidth = indent + prefixLen;
			spaces = new string(' ', prefixWidth);
		}
		maxLen = 16 - prefixWidth;
		// An empty dispText writes no rows.
		while (remLen > 0)
		{
			string sliceText;
			if (remLen > maxLen)
			{
				sliceLen = maxLen;
			}
			else
			{
				// If the description holds the placeholder, it is replaced by the value text, or
				// by another table string when there is no value. The one character at the
				// placeholder position is dropped.
				int pos = description.IndexOf(StringTable.GetString(-207337510));
				sliceLen = remLen;
				if (pos == -1)
				{
					text = description;
				}
				else if (seqText.Length == 0)
				{
					text = description.Substring(0, pos) + StringTable.GetString(-207297824) + description.Substring(pos + 1);
				}
				else
				{
					text = description.Substring(0, pos) + seqText + description.Substring(pos + 1);
				}
			}
			sliceText = dispText.Substring(sliceStart, sliceLen);
			if (first)
			{
				rowOffset = offset + sliceStart;
				rowPrefixText = prefixText;
			}
			else
			{
				// Rows after the first are reported one byte further on than their slice start.
				rowOffset = offset + sliceStart + 1;
				rowPrefixText = string.Empty;
			}
			ReportWriter.AddRow(reportTable, msgKind, cellStyle, rowOffset, baseLevel, rowPrefixText, spaces + sliceText, text);
			remLen -= sliceLen;
			sliceStart += sliceLen;
			prefixWidth = indent + prefixLen;
			maxLen = 16 - prefixWidth;
			spaces = new string(' ', prefixWidth);
			first = false;
		}
	}

	/// <summary>
	/// Handles the payload of a sequence whose table entry marks it binary, with bufOffset at its
	/// first byte and binLen its length. Field decoding happens only in Compatibility mode with the
	/// option for that table mode on; the decoder consumes through bufOffset and bufRem itself, and
	/// binLen is set to 0. Otherwise the bytes are dumped, and any part past the buffer end is
	/// saved as a binary token. Returns true when the state now holds a continuation.
	/// </summary>
	private bool ProcessBinaryData(ref int bufRem, ref int bufOffset, ref int binLen, Codes.LineMode seqMode, int seqStart, int bufEnd, int prefixLen, byte paramChar, byte groupChar, bool seqComplete, ref bool invalidSeq)
	{
		bool continuation;
		bool fontHeaderOK;
		bool fontDataOK;
		bool decodeOK;
		bool dummy = false;
		bool interpret;
		int binRem = 0;
		continuation = false;
		invalidSeq = false;
		// A zero-length payload needs no work and returns false.
		if (binLen != 0)
		{
			interpret = mode == OutputSink.OutputMode.Compatibility;
			Codes.MessageKind msgKind;
			if (mode == OutputSink.OutputMode.Analysis)
			{
				msgKind = parseState.GetTerminator();
			}
			else
			{
				msgKind = Codes.MessageKind.None;
			}
			if (interpret && seqMode == Codes.LineMode.FontHeader && interpFontHeader)
			{
				fontHeaderOK = fontHeaderParser.ParseFont(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!fontHeaderOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.FontData && interpFontData)
			{
				fontDataOK = fontDataParser.ProcessCommand(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!fontDataOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.TypedField && interpTypedField)
			{
				decodeOK = commandDecoder.DecodeTypedField(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.ColorTable && interpColorTable)
			{
				decodeOK = commandDecoder.DecodeColorTable(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.CommandLine && interpCommandLine)
			{
				decodeOK = commandDecoder.DecodeCommandLine(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.HeaderBytes && interpHeaderBytes)
			{
				decodeOK = commandDecoder.DecodeHeaderBytes(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.BySubtype && interpBySubtype)
			{
				decodeOK = commandDecoder.DecodeBySubtype(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.StatusRecord && interpStatusRecord)
			{
				decodeOK = commandDecoder.DecodeStatusRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.ExtendedHeader && interpExtendedHeader)
			{
				decodeOK = commandDecoder.DecodeExtendedHeader(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.TwoByteRecord && interpTwoByteRecord)
			{
				decodeOK = commandDecoder.DecodeTwoByteRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.SmallRecord && interpSmallRecord)
			{
				decodeOK = commandDecoder.DecodeSmallRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.TripleRecord && interpTripleRecord)
			{
				decodeOK = commandDecoder.DecodeTripleRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.CalibrationRecord && interpCalibrationRecord)
			{
				decodeOK = commandDecoder.DecodeCalibrationRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.VariableRecord && interpVariableRecord)
			{
				decodeOK = commandDecoder.DecodeVariableRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.EightByteRecord && interpEightByteRecord)
			{
				decodeOK = commandDecoder.DecodeEightByteRecord(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.CommandLine && interpEmbeddedPml && bufRem >= 4 && ascii.GetString(buffer, bufOffset, 4) == "PML ")
			{
				decodeOK = commandDecoder.DecodeEmbeddedPml(binLen, fileOffset, buffer, ref bufRem, ref bufOffset, parseState, options, reportTable);
				if (!decodeOK)
				{
					invalidSeq = true;
				}
				binLen = 0;
				continuation = parseState.HasToken();
			}
			else if (interpret && seqMode == Codes.LineMode.UnknownBinary)
			{
				if (binLen > bufRem)
				{
					continuation = true;
					parseState.SetToken(Codes.StreamCommand.UnknownData, 0, -bufRem, binLen, true, 32, 32);
				}
				else
				{
					CodePageWriter.WriteSequenceRun(reportTable, msgKind, parseState, Codes.LanguageKind.Unknown, buffer, fileOffset, binLen, ref bufRem, ref bufOffset, ref dummy, true, false, true, 27, StringTable.GetString(-207288191), 0, byteKind, (byte)codeByte, encodingMap, cellStyle, baseLevel);
					binLen = 0;
				}
			}
			else
			{
				// When the payload runs past the buffer, the part in hand is dumped and the rest
				// saved. For example, seqStart 90, bufEnd 100 and binLen 50 dump 10 bytes now and
				// save 40. BinaryDataInSequence is used when more parameters follow, so the
				// sequence resumes after the data; BinaryData is used when the sequence has
				// already ended.
				if (seqStart + binLen > bufEnd)
				{
					continuation = true;
					binRem = binLen;
					binLen = bufEnd - seqStart;
					binRem -= binLen;
					if (!seqComplete)
					{
						parseState.SetToken(Codes.StreamCommand.BinaryDataInSequence, prefixLen, 0, binRem, false, paramChar, groupChar);
						parseState.SetBold(true);
					}
					else
					{
						parseState.SetToken(Codes.StreamCommand.BinaryData, 0, 0, binRem, false, 32, 32);
						parseState.SetBold(false);
					}
				}
				if (binLen != 0)
				{
					CodePageWriter.WriteBinaryData(reportTable, msgKind, buffer, fileOffset, bufOffset, binLen, StringTable.GetString(-207261681), showBinaryText, false, true, cellStyle, baseLevel);
				}
			}
		}
		return continuation;
	}

	/// <summary>
	/// Handles a two-byte escape whose second byte is the command. It writes one row whether or not
	/// the table knows it, consumes both bytes and returns whether the table knew it.
	/// </summary>
	private bool ParseSimpleSequence(ref int bufRem, ref int bufOffset, ref bool stopAnalysis)
	{
		byte seqChar;
		bool seqKnown = false;
		bool flagWarn = false;
		bool flagUnused = false;
		Codes.ActionKind action = Codes.ActionKind.None;
		Codes.MessageKind msgKind = Codes.MessageKind.None;
		string description = string.Empty;
		seqChar = buffer[bufOffset + 1];
		seqKnown = EscapeValidator.CheckSimpleSequence(baseLevel + macroLevel, seqChar, ref flagWarn, ref flagUnused, ref action, ref description);
		if (seqKnown)
		{
			if (flagWarn)
			{
				ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207333239), string.Empty, StringTable.GetString(-207287354));
			}
			if (mode == OutputSink.OutputMode.Analysis)
			{
				parseState.SetEscape(action);
				// Analysis treats it as a complete, uncombined sequence of length 2 with no value,
				// passed as -1.
				stopAnalysis = RecordSerializer.ApplyRowChanges(false, true, -1, bufOffset, 2, fileOffset, parseState, reportTable, cellStyle);
				action = parseState.GetEscape();
				msgKind = parseState.GetTerminator();
			}
		}
		ReportWriter.AddRow(reportTable, msgKind, cellStyle, fileOffset + bufOffset, baseLevel, StringTable.GetString(-207287025), StringTable.GetString(-207337490) + (char)seqChar, description);
		bufRem -= 2;
		bufOffset += 2;
		return seqKnown;
	}

	/// <summary>
	/// Splits value into three fields and writes one row for each: bits 5 to 9, bits 2 to 4, and
	/// bits 0 and 1. For example, 109 gives 3, 3 and 1. The first field has its own text for 0 to
	/// 17 and a shared text for larger values.
	/// </summary>
	private void DescribeBitFields(int value)
	{
		int field = (value >> 5) & 0x1F;
		string text;
		switch (field)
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
		ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207286916), string.Empty, text);
		field = (value >> 2) & 7;
		switch (field)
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
		ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207286949), string.Empty, text);
		field = value & 3;
		switch (field)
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
		ReportWriter.AddRow(reportTable, Codes.MessageKind.None, string.Empty, StringTable.GetString(-207286974), string.Empty, text);
	}

	/// <summary>
	/// Clears the text parsing method and the macro depth, the two values otherwise kept across
	/// Parse calls.
	/// </summary>
	private void ResetLevels()
	{
		textParsingMethod = 0;
		macroLevel = 0;
	}

	/// <summary>
	/// Points later rows at another table; Parse also replaces the table on every call.
	/// </summary>
	public void SetReport(DataTable table)
	{
		reportTable = table;
	}
}
