/*
 * Parses a binary PCL XL stream one buffer at a time and writes a row-by-row description of its
 * bytes into a DataTable. Along the way it can forward embedded payloads to an output sink and, in
 * rewrite mode, ask RecordSerializer to record edits. ProcessBuffer loads the options, then either
 * resumes a construct left over from the previous call (ParseContinuation) or runs ParseSequence,
 * which classifies each byte and hands it to the matching Process method. Data values come before
 * the attribute and operator that use them, so a run of values and attributes is scanned three
 * times: once to find the closing operator, once to learn each attribute ahead of its values, and
 * once to report. When a construct runs past the buffer end, the parser records a Partial token
 * with a rewind count in ParseState, so the next call restarts at the beginning of the whole run.
 */
using System;
using System.Data;
using System.IO;
using System.Text;

/// <summary>
/// All parse state lives in fields, and values such as byteOrder, inSession, streamHeaderSeen and
/// operatorCount carry over from one ProcessBuffer call to the next. Offsets such as dataSeqStart
/// and attrListStart index the current buffer, and fileOffset plus a buffer offset gives the file
/// position shown in each row.
/// </summary>
internal sealed class PclCommandParser
{
	/// <summary>
	/// Holds the pending token that ReadToken, BeginToken and SetTokenOnly use to carry an
	/// unfinished construct into the next ProcessBuffer call.
	/// </summary>
	private ParseState state;
	private OutputSink outputSink;
	private ParseOptions options;
	private OutputSink.OutputMode outputMode;
	private Codes.FontDescriptor fontDescriptor;
	/// <summary>
	/// Terminator kind read from the state after each RecordSerializer insert change; it becomes
	/// the message kind of the next plain operator row and is passed to ApplyDeleteChange.
	/// </summary>
	private Codes.MessageKind lastMessageKind;
	private DataTable table;
	private SoftFontDownloader fontDownloader;
	private GlyphDataReader glyphReader;
	/// <summary>
	/// Current input buffer, replaced on every ProcessBuffer call; every offset used by the Process
	/// methods indexes into it.
	/// </summary>
	private byte[] buf;
	private int fileOffset;
	/// <summary>
	/// Last file offset to parse, or -1 for no limit; once fileOffset plus the buffer offset passes
	/// it, endReached is set.
	/// </summary>
	private int maxOffset;
	private Codes.CellStyle cellStyle;
	private Codes.ByteKind byteKind;
	private Codes.EncodingMap encodingMap;
	/// <summary>
	/// Passed to the character decoders, cast to byte, as the substitute for bytes they cannot
	/// show.
	/// </summary>
	private int substituteCode;
	/// <summary>
	/// Byte order from the options; an explicit little- or big-endian setting marks the header as
	/// seen on the first call, so no stream header is parsed.
	/// </summary>
	private Codes.ByteOrder configuredByteOrder;
	/// <summary>
	/// Byte order used for every multi-byte length and value; set from the options or from the
	/// header's first byte, and forced to little-endian when the header is missing or names another
	/// binding.
	/// </summary>
	private Codes.ByteOrder byteOrder;
	/// <summary>
	/// Output kind of the most recent operator, set by Command.CheckTag; embedded bytes reach the
	/// sink only when this kind's output switch is on.
	/// </summary>
	private Command.OutputWriter dataKind;
	/// <summary>
	/// Kind in force before the latest operator; FlushStreamKind compares it with dataKind to
	/// decide which output section to close.
	/// </summary>
	private Command.OutputWriter prevDataKind;
	private Command.OutputWriter outputTarget;
	/// <summary>
	/// Reconfigured by ProcessDataType for every reported value (text flags, array, components,
	/// element size, type), so each ReportBytes call that passes it sees the latest value's layout.
	/// </summary>
	private OperandFormat fmtDefault;
	/// <summary>
	/// Fixed layouts for one-byte and four-byte embedded lengths, header text with and without a
	/// four-column indent, single tag bytes, and one- or two-byte array lengths.
	/// </summary>
	private OperandFormat fmtLenUByte;
	private OperandFormat fmtLenSInt32;
	private OperandFormat fmtText;
	private OperandFormat fmtTag;
	private OperandFormat fmtTextIndent;
	private OperandFormat fmtArrayLenUByte;
	private OperandFormat fmtArrayLenUInt16;
	/// <summary>
	/// Column from the state; it goes into every row and statistics call and, when non-zero, adds
	/// the output target to the operator count text.
	/// </summary>
	private int column;
	/// <summary>
	/// Identifier bytes of the current attribute; attrId2 is 0 for a one-byte identifier. Both are
	/// used with operatorTag when ValueValidator checks a value.
	/// </summary>
	private byte attrId1;
	private byte attrId2;
	/// <summary>
	/// Tag of the operator that closes the current attribute list. It is set during the first scan
	/// of the list, so it is already known when the list's values are re-scanned and validated.
	/// </summary>
	private byte operatorTag;
	/// <summary>
	/// 1 for a 0xf8 attribute, 2 for 0xf9; the attribute occupies attrIdLen + 1 bytes.
	/// </summary>
	private int attrIdLen;
	/// <summary>
	/// Offset of the first data-type byte of the value run being scanned; ProcessAttribute and the
	/// illegal-sequence path rewind here so the values can be reported once their attribute is
	/// known.
	/// </summary>
	private int dataSeqStart;
	/// <summary>
	/// Offset where the current attribute list begins; ProcessOperator rewinds here after the first
	/// scan reaches the closing operator.
	/// </summary>
	private int attrListStart;
	/// <summary>
	/// Operators reported since the parser last started a session; reset to 0 on a language switch.
	/// </summary>
	private int operatorCount;
	private int embedLen;
	/// <summary>
	/// Embedded bytes still expected after the current buffer; a non-zero value is finished by
	/// ParseContinuation through an Embedded token.
	/// </summary>
	private int embedRemaining;
	/// <summary>
	/// Last integer formatted while the current attribute carried an embedded-data length; after
	/// the operator it becomes the embedded byte count.
	/// </summary>
	private int lastAttrValue;
	/// <summary>
	/// Cleared by an operator that ends the session or by an escape byte; an escape met while it is
	/// set is reported as illegal.
	/// </summary>
	private bool inSession;
	/// <summary>
	/// Until this is true, every byte goes to ProcessStreamHeader.
	/// </summary>
	private bool streamHeaderSeen;
	/// <summary>
	/// When false, data values are measured and skipped; ProcessAttribute sets it when it rewinds
	/// to the values before it, so they are reported on the next pass.
	/// </summary>
	private bool showData;
	/// <summary>
	/// False on the first scan of an attribute list, when attributes are only skipped;
	/// ProcessOperator sets it so the re-scan reports them.
	/// </summary>
	private bool showAttrs;
	/// <summary>
	/// True from a run's first data-type byte until a value in it is reported or a rewind clears
	/// it.
	/// </summary>
	private bool inDataSeq;
	/// <summary>
	/// True only during the first scan of an attribute list.
	/// </summary>
	private bool inAttrList;
	/// <summary>
	/// Properties of the current attribute filled by FontEncoder.CheckTag: value-list lookup, a
	/// flag for ValueValidator, UByte or UInt16 arrays shown as text, a value that is an embedded
	/// length, and a UByte array that carries embedded data.
	/// </summary>
	private bool attrHasValueList;
	private bool attrFlag;
	private bool attrUByteText;
	private bool attrUInt16Text;
	private bool attrIsEmbedLength;
	private bool attrEmbedData;
	/// <summary>
	/// Set when an attribute with an embedded-length value is reported; ParseSequence reads and
	/// clears it right after the operator to skip the embedded bytes that follow.
	/// </summary>
	private bool embedPending;
	/// <summary>
	/// Per-kind output switches from the options; embedded bytes are written and sections closed
	/// only for kinds whose switch is on.
	/// </summary>
	private bool outStream;
	private bool outFontHeader;
	private bool outFontChar;
	/// <summary>
	/// When on, a UByte array marked as embedded data is passed to OutputSink.AnalyseEmbedded
	/// instead of being dumped as values.
	/// </summary>
	private bool analyseEmbedded;
	private bool outPassThrough;
	/// <summary>
	/// Gives separate rows for tag bytes, array length bytes and each value, with full hex for
	/// every chunk.
	/// </summary>
	private bool verbose;
	private bool showOpPosition;
	private bool showBinaryText;
	/// <summary>
	/// Set when the current construct does not fit in the buffer; it ends the ParseSequence loop
	/// and goes with a token that tells the next call where to restart.
	/// </summary>
	private bool needMoreData;
	/// <summary>
	/// Set when RecordSerializer returns true from an update, delete or insert change.
	/// </summary>
	private bool stopParsing;
	private ASCIIEncoding ascii = new ASCIIEncoding ();

	/// <summary>
	/// Builds the helper readers and the fixed operand layouts; ProcessBuffer sets all other state,
	/// and its first call resets the session fields. Arguments to OperandFormat follow the order of
	/// Set: UByte-as-text, UInt16-as-text, array, indent, components, element size, type.
	/// </summary>
	public PclCommandParser ( OutputSink.OutputMode mode )
	{
		outputMode = mode;

		fontDownloader = new SoftFontDownloader ();
		glyphReader = new GlyphDataReader ();

		fmtDefault        = new OperandFormat ( false, false, false, 4, 1, 1, OperandDefinitions.OperandType.None );
		fmtLenUByte       = new OperandFormat ( false, false, false, 4, 1, 1, OperandDefinitions.OperandType.UByte );
		fmtLenSInt32      = new OperandFormat ( false, false, false, 4, 1, 4, OperandDefinitions.OperandType.SInt32 );
		fmtText           = new OperandFormat ( true,  false, true,  0, 1, 1, OperandDefinitions.OperandType.UByte );
		fmtTag            = new OperandFormat ( false, false, false, 4, 1, 1, OperandDefinitions.OperandType.None );
		fmtTextIndent     = new OperandFormat ( true,  false, true,  4, 1, 1, OperandDefinitions.OperandType.UByte );
		fmtArrayLenUByte  = new OperandFormat ( false, false, false, 4, 1, 1, OperandDefinitions.OperandType.UByte );
		fmtArrayLenUInt16 = new OperandFormat ( false, false, false, 4, 1, 2, OperandDefinitions.OperandType.UInt16 );
	}

	private bool IsWhitespace ( byte crntByte )
	{
		return ByteClassifier.IsWhitespace ( crntByte );
	}

	/// <summary>
	/// Writes a literal text command carrying text and logs it as an inserted row; when write is
	/// false, nothing is written or logged.
	/// </summary>
	public void WriteStreamHeader ( BinaryWriter writer, bool write, string text, DataTable dataTable )
	{
		if ( write )
		{
			OperatorEncoder.WriteLiteralTextCommand ( writer, text );

			ReportWriter.AddRow ( dataTable, Codes.MessageKind.Insert, cellStyle, -2, column,
								  StringTable.GetString ( -207277241 ),
								  StringTable.GetString ( -207277143 ),
								  StringTable.GetString ( -207277154 ) + text + StringTable.GetString ( -207298301 ) );
		}
	}

	/// <summary>
	/// Writes a PopGS command with flag and logs it, choosing the description by flag. When flag is
	/// set, an empty command is also written and logged, even when write is false.
	/// </summary>
	public void WriteStreamTrailer ( BinaryWriter writer, bool write, bool flag, DataTable dataTable )
	{
		if ( write )
		{
			OperatorEncoder.WriteFlaggedCommand ( writer, Command.CommandChar.PopGS, flag );

			string desc;
			if ( flag )
				desc = StringTable.GetString ( -207277065 );
			else
				desc = StringTable.GetString ( -207268905 );

			ReportWriter.AddRow ( dataTable, Codes.MessageKind.Insert, string.Empty,
								  StringTable.GetString ( -207288222 ),
								  StringTable.GetString ( -207277506 ),
								  desc );
		}

		if ( flag )
		{
			OperatorEncoder.WriteEmptyCommand ( writer );

			ReportWriter.AddRow ( dataTable, Codes.MessageKind.Insert, cellStyle, -3, column,
								  StringTable.GetString ( -207288222 ),
								  StringTable.GetString ( -207277515 ),
								  StringTable.GetString ( -207268989 ) );
		}
	}

	/// <summary>
	/// Entry point for each buffer. It stores the arguments in fields, reloads the display
	/// settings, output switches and end offset on every call, and returns true when a bad sequence
	/// was found. bufRem and bufOffset come back moved past what was consumed, or rewound when a
	/// token is left for the next call.
	/// </summary>
	public bool ProcessBuffer ( byte[] buffer,
								ref int fileOffsetIn,
								ref int bufRem,
								ref int bufOffset,
								ref Codes.LanguageKind langType,
								ref bool endReached,
								ParseState parseState,
								ParseOptions parseOptions,
								DataTable dataTable,
								bool firstCall )
	{
		buf = buffer;
		state = parseState;
		options = parseOptions;
		table = dataTable;
		fileOffset = fileOffsetIn;

		embedPending = false;

		outputSink = state.GetDevice ();
		column = state.GetColumn ();
		outputTarget = state.GetOutput ();

		bool badSeq = false;

		cellStyle = options.GetOffsetFormat ();
		options.LoadCharDisplay ( ref encodingMap, ref byteKind, ref substituteCode );
		maxOffset = options.GetEndOffset ();
		options.LoadPclxlFlags ( ref outFontHeader, ref outFontChar, ref outStream, ref outPassThrough,
						   ref analyseEmbedded, ref showOpPosition, ref showBinaryText, ref verbose );
		configuredByteOrder = options.GetByteOrder ();

		// Only the first call resets these, so byte order, session flags and the operator count
		// carry across buffers.
		if ( firstCall )
		{
			dataKind = Command.OutputWriter.None;
			prevDataKind = Command.OutputWriter.None;
			operatorTag = 0;

			inSession = true;
			streamHeaderSeen = false;
			operatorCount = 0;

			state.SetCharset ( Codes.CharsetKind.PCLXL );

			// With an explicit byte order no header is expected; any other setting leaves header
			// detection to ProcessStreamHeader.
			if ( configuredByteOrder == Codes.ByteOrder.LittleEndian ||
				 configuredByteOrder == Codes.ByteOrder.BigEndian )
			{
				streamHeaderSeen = true;
				byteOrder = configuredByteOrder;
			}
		}

		// A stored token means the previous call stopped inside a construct that needs special
		// handling.
		if ( parseState.HasToken () )
		{
			badSeq = ParseContinuation ( ref bufRem, ref bufOffset, ref langType, ref endReached, firstCall );
		}
		else
		{
			badSeq = ParseSequence ( ref bufRem, ref bufOffset, ref langType, ref endReached, firstCall );
		}

		return badSeq;
	}

	/// <summary>
	/// Resumes the construct described by the stored token. Embedded data is copied straight from
	/// the buffer, and font header and character phases go to their readers, which move bufRem and
	/// bufOffset themselves. Partial, Exit and Interrupt only clear the token without consuming, so
	/// the rewound bytes go through ParseSequence on a later call.
	/// </summary>
	private bool ParseContinuation ( ref int bufRem, ref int bufOffset,
									 ref Codes.LanguageKind langType,
									 ref bool endReached, bool firstCall )
	{
		Codes.StreamCommand contType = Codes.StreamCommand.None;
		int prefixLen = 0;
		int contPhase = 0;
		int dataLen = 0;
		int minLen = 0;

		bool fontHddrOK = false;
		bool charOK = false;
		bool contFlag = false;
		bool badSeq = false;

		byte contByteA = 0;
		byte contByteB = 0;

		state.ReadToken ( ref contType, ref prefixLen, ref contPhase, ref minLen,
						  ref contFlag, ref contByteA, ref contByteB );

		if ( contType == Codes.StreamCommand.Reset )
		{
			state.Reset ();
		}
		else if ( contType == Codes.StreamCommand.Embedded )
		{
			// Takes only what remains of the block. For example, 700 bytes still expected with 300
			// in the buffer copies 300 and leaves 400 for the next call.
			if ( embedRemaining > bufRem )
			{
				dataLen = bufRem;
				embedRemaining -= bufRem;
			}
			else
			{
				dataLen = embedRemaining;
				embedRemaining = 0;
			}

			// The payload goes to the sink only when the last operator's output kind has its
			// switch on.
			if ( dataKind != Command.OutputWriter.None )
			{
				if ( ( dataKind == Command.OutputWriter.PassThrough && outPassThrough ) ||
					 ( dataKind == Command.OutputWriter.Stream && outStream ) ||
					 ( dataKind == Command.OutputWriter.FontHeader && outFontHeader ) ||
					 ( dataKind == Command.OutputWriter.FontChar && outFontChar ) )
				{
					outputSink.WriteData ( buf, bufOffset, dataLen );
				}
			}

			CodePageWriter.WriteBinaryData ( table, Codes.MessageKind.None, buf, fileOffset,
											 bufOffset, dataLen, StringTable.GetString ( -207277536 ),
											 showBinaryText, true, true, cellStyle, column );

			// The token is cleared only when the whole block has been read; otherwise the next
			// call comes back here to continue copying.
			if ( embedRemaining == 0 )
			{
				needMoreData = false;
				state.Reset ();
			}

			bufRem = bufRem - dataLen;
			bufOffset = bufOffset + dataLen;
		}
		else if ( contType == Codes.StreamCommand.FontHeader )
		{
			// On a first call the stored token is cleared, but contPhase, already read from it, is
			// still passed to the reader.
			if ( firstCall )
			{
				state.Reset ();
			}

			fontHddrOK = fontDownloader.ReadFontData ( contPhase, buf, fileOffset,
													   ref bufRem, ref bufOffset,
													   state, options, table );
			if ( !fontHddrOK )
			{
				badSeq = true;
			}
		}
		else if ( contType == Codes.StreamCommand.FontChar )
		{
			if ( firstCall )
			{
				state.Reset ();
			}

			charOK = glyphReader.ProcessCharacter ( contPhase, buf, fileOffset,
													ref bufRem, ref bufOffset,
													state, options, table );
			if ( !charOK )
			{
				badSeq = true;
			}
		}
		else if ( contType == Codes.StreamCommand.Partial ||
				  contType == Codes.StreamCommand.Exit ||
				  contType == Codes.StreamCommand.Interrupt )
		{
			needMoreData = false;
			state.Reset ();
		}

		// Checked after the continuation so a block that crosses the end offset still stops the
		// caller.
		if ( maxOffset != -1 && fileOffset + bufOffset > maxOffset )
		{
			endReached = true;
		}

		return badSeq;
	}

	/// <summary>
	/// Main byte loop. It runs until more data is needed, RecordSerializer stops it, a language
	/// switch or bad sequence occurs, the end offset is passed, or the buffer is empty. Branch
	/// order matters: a byte that is not a tag or whitespace is an error while a value run is open,
	/// before the operator range is tried.
	/// </summary>
	private bool ParseSequence ( ref int bufRem, ref int bufOffset,
								 ref Codes.LanguageKind langType,
								 ref bool endReached, bool firstCall )
	{
		Codes.StreamCommand contType = Codes.StreamCommand.None;
		byte crntByte;

		bool langSwitch = false;
		bool invalid = false;
		bool badSeq = false;

		needMoreData = false;
		stopParsing = false;

		while ( !needMoreData &&
				!stopParsing &&
				!langSwitch &&
				!badSeq &&
				!endReached &&
				bufRem > 0 )
		{
			crntByte = buf[bufOffset];

			// The limit is tested before the byte is handled, so the byte that crosses it is left
			// unconsumed.
			if ( maxOffset != -1 && fileOffset + bufOffset > maxOffset )
			{
				endReached = true;
			}
			else if ( crntByte == 0x1b )
			{
				// An escape always ends this parser's run and switches the caller to PCL; inside a
				// session it is also reported as illegal. The byte is not consumed, so the next
				// parser sees it.
				if ( inSession )
				{
					badSeq = true;

					ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
										  StringTable.GetString ( -207259271 ), string.Empty,
										  StringTable.GetString ( -207277554 ) );
				}

				langSwitch = true;
				langType = Codes.LanguageKind.PCL;
				state.SetCharset ( Codes.CharsetKind.PCL );
			}
			else if ( !streamHeaderSeen )
			{
				invalid = ProcessStreamHeader ( ref bufRem, ref bufOffset );

				if ( invalid )
				{
					badSeq = true;
				}
				else if ( streamHeaderSeen && outputMode == OutputSink.OutputMode.Rewrite )
				{
					stopParsing = RecordSerializer.ApplyUpdateChange ( bufOffset, fileOffset,
																	   state, table, cellStyle );
				}
			}
			else if ( crntByte == 0xf8 || crntByte == 0xf9 )
			{
				ProcessAttribute ( ref bufRem, ref bufOffset );
			}
			else if ( crntByte >= 0xc0 && crntByte <= 0xef )
			{
				invalid = ProcessDataType ( ref bufRem, ref bufOffset );

				if ( invalid )
				{
					badSeq = true;
				}
			}
			else if ( IsWhitespace ( crntByte ) )
			{
				// Whitespace met while a run is only being scanned ahead is skipped silently; the
				// reporting pass reports it once the preceding value has closed the run.
				if ( inDataSeq || inAttrList )
				{
					bufOffset = bufOffset + 1;
					bufRem = bufRem - 1;
				}
				else
				{
					ProcessWhitespace ( ref bufRem, ref bufOffset );
				}
			}
			else if ( inDataSeq )
			{
				badSeq = true;

				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207277477 ) );

				showData = true;
				attrHasValueList = false;
				attrUByteText = false;
				attrUInt16Text = false;

				// With dataSeqStart 100, bufOffset 106 and bufRem 50, seqLen is 6, so bufRem
				// becomes 56 and bufOffset 100.
				int seqLen = bufOffset - dataSeqStart;
				bufRem = bufRem + seqLen;
				bufOffset = dataSeqStart;

				inDataSeq = false;
			}
			else if ( crntByte >= 0x41 && crntByte <= 0xbf )
			{
				ProcessOperator ( ref bufRem, ref bufOffset );

				// After an operator whose attribute held an embedded length, the next
				// lastAttrValue bytes are embedded data. They are reported and skipped, and a tail
				// beyond the buffer is left to ParseContinuation through an Embedded token.
				if ( embedPending )
				{
					embedPending = false;
					embedRemaining = lastAttrValue;

					// A negative length, for example from a value too large for int, is reported
					// and treated as zero.
					if ( embedRemaining < 0 )
					{
						ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
											  StringTable.GetString ( -207259271 ), string.Empty,
											  StringTable.GetString ( -207277402 ) );

						embedLen = 0;
						embedRemaining = 0;
					}
					else if ( embedRemaining > bufRem )
					{
						needMoreData = true;
						embedRemaining -= bufRem;
						embedLen = bufRem;

						contType = Codes.StreamCommand.Embedded;
						state.SetTokenOnly ( contType );
					}
					else
					{
						embedLen = embedRemaining;
						embedRemaining = 0;
					}

					CodePageWriter.WriteBinaryData ( table, Codes.MessageKind.None, buf, fileOffset,
													 bufOffset, embedLen, StringTable.GetString ( -207277318 ),
													 showBinaryText, true, true, cellStyle, column );

					bufOffset = bufOffset + embedLen;
					bufRem = bufRem - embedLen;
				}
			}
			else if ( crntByte == 0xfa || crntByte == 0xfb )
			{
				invalid = ProcessEmbeddedData ( ref bufRem, ref bufOffset );

				if ( invalid )
				{
					badSeq = true;
				}
			}
			else
			{
				badSeq = true;

				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207259219 ),
							  StringTable.GetString ( -207277344 ), true, fmtTag,
							  Codes.MessageKind.Illegal );

				bufOffset = bufOffset + 1;
				bufRem = bufRem - 1;
			}
		}

		// After a switch, a later return to this parser expects a new stream header and counts
		// operators from zero.
		if ( langSwitch )
		{
			operatorCount = 0;
			streamHeaderSeen = false;
			inSession = false;
		}

		return badSeq;
	}

	/// <summary>
	/// Handles 0xf8 (one-byte identifier) and 0xf9 (two-byte identifier) attributes in three ways.
	/// On the first scan (showAttrs false), it only marks the list and skips. When values precede
	/// it, it rewinds to them so they are reported with the attribute's flags already set.
	/// Otherwise it reports the attribute, consumes it and closes the run.
	/// </summary>
	private void ProcessAttribute ( ref int bufRem, ref int bufOffset )
	{
		Codes.StreamCommand contType;
		Codes.ActionKind action = Codes.ActionKind.None;

		byte tag;
		bool known = false;
		int attrOffset = bufOffset;

		string typePrefix = StringTable.GetString ( -207321916 );
		string attrDesc = string.Empty;

		tag = buf[bufOffset];

		if ( tag == 0xf8 )
		{
			attrIdLen = 1;
		}
		else
		{
			attrIdLen = 2;
		}

		// Too few bytes: the rewind reaches back to the start of the list or value run so the next
		// call re-reads it whole. For example, attrListStart 40, bufOffset 58 and bufRem 2 give a
		// rewind of 20.
		if ( bufRem < attrIdLen + 2 )
		{
			needMoreData = true;
			contType = Codes.StreamCommand.Partial;

			int rewind;
			if ( inAttrList )
			{
				inAttrList = false;
				inDataSeq = false;
				rewind = bufOffset + bufRem - attrListStart;
			}
			else if ( inDataSeq )
			{
				inDataSeq = false;
				rewind = bufOffset + bufRem - dataSeqStart;
			}
			else
			{
				rewind = bufRem;
			}

			state.BeginToken ( contType, -rewind );
			return;
		}

		showData = true;

		if ( attrIdLen == 1 )
		{
			attrId1 = buf[bufOffset + 1];
			attrId2 = 0;
		}
		else
		{
			attrId1 = buf[bufOffset + 1];
			attrId2 = buf[bufOffset + 2];
		}

		// The lookup runs before the three-way branch, so the attribute's flags are already set
		// when the rewound values are decoded on the next pass.
		FontEncoder.CheckTag ( attrIdLen, attrId1, attrId2, ref known,
							   ref attrHasValueList, ref attrFlag,
							   ref attrUByteText, ref attrUInt16Text,
							   ref attrIsEmbedLength, ref attrEmbedData,
							   ref fontDescriptor, ref action, ref attrDesc );

		if ( !showAttrs )
		{
			if ( !inAttrList )
			{
				inAttrList = true;
				// The list starts where the first value run starts; ProcessOperator sets
				// dataSeqStart just past the previous operator, so a list beginning with an
				// attribute still starts there.
				attrListStart = dataSeqStart;
			}

			inDataSeq = false;
			showData = false;

			bufOffset = bufOffset + ( attrIdLen + 1 );
			bufRem = bufRem - ( attrIdLen + 1 );
			return;
		}

		// Not consumed: the loop next meets the values again, now with showData set by this call,
		// and then returns here with inDataSeq cleared.
		if ( inDataSeq )
		{
			int seqLen = bufOffset - dataSeqStart;
			bufRem = bufRem + seqLen;
			bufOffset = dataSeqStart;

			if ( outputMode == OutputSink.OutputMode.Rewrite )
			{
				RecordSerializer.ApplyDeleteChange ( true, action, lastMessageKind, dataSeqStart,
													 attrOffset, fileOffset, state, table, cellStyle );
			}
		}
		else
		{
			if ( outputMode == OutputSink.OutputMode.Rewrite )
			{
				stopParsing = RecordSerializer.ApplyDeleteChange ( false, action, lastMessageKind,
																   dataSeqStart, attrOffset, fileOffset,
																   state, table, cellStyle );
			}

			Codes.MessageKind msgKind = state.GetTerminator ();

			// The operator that follows will pick this up and skip lastAttrValue embedded bytes.
			if ( attrIsEmbedLength )
			{
				embedPending = true;
			}

			// Verbose mode shows the tag byte and the identifier bytes on separate rows; otherwise
			// one row covers attrIdLen + 1 bytes.
			if ( verbose )
			{
				if ( tag == 0xf8 )
				{
					ReportBytes ( bufOffset, 1, StringTable.GetString ( -207277376 ),
								  StringTable.GetString ( -207276753 ), true, fmtTag, msgKind );
				}
				else
				{
					ReportBytes ( bufOffset, 1, StringTable.GetString ( -207277376 ),
								  StringTable.GetString ( -207276782 ), true, fmtTag, msgKind );
				}

				ReportBytes ( bufOffset + 1, attrIdLen, StringTable.GetString ( -207276794 ),
							  typePrefix + attrDesc, true, fmtTag, msgKind );
			}
			else
			{
				ReportBytes ( bufOffset, attrIdLen + 1, StringTable.GetString ( -207276691 ),
							  typePrefix + attrDesc, true, fmtTag, msgKind );
			}

			FontEncoder.IncrementStats ( attrIdLen, attrId1, attrId2, column );

			showData = false;
			inDataSeq = false;

			bufOffset = bufOffset + ( attrIdLen + 1 );
			bufRem = bufRem - ( attrIdLen + 1 );
		}
	}

	/// <summary>
	/// Handles a data-type tag and its value. It looks up the tag, works out the value's total size
	/// (seqLen), and, when the whole value is in the buffer and showData is on, reports the tag,
	/// any array length and the values. With showData off, the value is only measured and skipped,
	/// and inDataSeq stays set so a later attribute can rewind to dataSeqStart. Returns true for a
	/// bad array length or a failed embedded analysis.
	/// </summary>
	private bool ProcessDataType ( ref int bufRem, ref int bufOffset )
	{
		Codes.StreamCommand contType;
		OperandDefinitions.OperandType opType = OperandDefinitions.OperandType.None;
		Codes.MessageKind msgKind;

		byte tag;

		int components = 1;
		int elemSize = 1;
		int arrayLen = 1;
		int hddrLen = 0;
		int seqLen = 0;

		bool known;
		bool isArray = false;
		bool badArrayLen = false;
		bool tagFlag = false;
		bool invalid = false;

		string typePrefix = StringTable.GetString ( -207276713 );
		string typeDesc = string.Empty;

		msgKind = state.GetTerminator ();
		tag = buf[bufOffset];

		// Only the first value of a run sets dataSeqStart; later values extend the same run.
		if ( !inDataSeq )
		{
			inDataSeq = true;
			dataSeqStart = bufOffset;
		}

		known = OperandDefinitions.CheckTag ( tag, ref tagFlag, ref isArray,
											  ref components, ref elemSize,
											  ref opType, ref typeDesc );

		// An unknown tag is assumed to occupy two bytes.
		if ( !known )
		{
			arrayLen = 1;
			seqLen = 2;

			if ( bufRem < seqLen )
			{
				needMoreData = true;
			}
		}
		else if ( !isArray )
		{
			arrayLen = 1;
			hddrLen = 1;
			seqLen = hddrLen + elemSize * components;

			if ( bufRem < seqLen )
			{
				needMoreData = true;
			}
		}
		else if ( bufRem < 2 )
		{
			needMoreData = true;
		}
		else
		{
			// The byte after an array tag gives the length type: 0xc0 means a one-byte length (3
			// header bytes), and 0xc1 means a two-byte length in byteOrder (4 header bytes).
			if ( buf[bufOffset + 1] == 0xc0 )
			{
				hddrLen = 3;

				if ( bufRem < hddrLen )
				{
					needMoreData = true;
				}
				else
				{
					arrayLen = buf[bufOffset + 2];
				}
			}
			else if ( buf[bufOffset + 1] == 0xc1 )
			{
				hddrLen = 4;

				if ( bufRem < hddrLen )
				{
					needMoreData = true;
				}
				else if ( byteOrder == Codes.ByteOrder.BigEndian )
				{
					arrayLen = buf[bufOffset + 2] * 256 + buf[bufOffset + 3];
				}
				else
				{
					// Little-endian example: length bytes 05 00 give 0 * 256 + 5 = 5.
					arrayLen = buf[bufOffset + 3] * 256 + buf[bufOffset + 2];
				}
			}
			else
			{
				// Any other length type is invalid; two header bytes are consumed and no elements
				// are read.
				invalid = true;
				badArrayLen = true;
				hddrLen = 2;
				arrayLen = 0;

				if ( bufRem < seqLen )
				{
					needMoreData = true;
				}
			}

			if ( arrayLen < 0 )
			{
				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276734 ) );
				arrayLen = 0;
			}

			// For example, a 0xc1 length of 5 with one-component UInt16 elements gives 4 + 5 * 1 *
			// 2 = 14 bytes.
			seqLen = hddrLen + arrayLen * components * elemSize;

			if ( bufRem < seqLen )
			{
				needMoreData = true;
			}
		}

		if ( !needMoreData && showData )
		{
			OperandDefinitions.IncrementStats ( tag, column );

			// A reported value closes the run, so the next value starts a new run at its own
			// offset.
			inDataSeq = false;

			// fmtDefault now carries this value's layout and the current attribute's text flags
			// for every ReportBytes call below.
			fmtDefault.Set ( attrUByteText, attrUInt16Text, isArray, 4,
							 components, elemSize, opType );

			if ( !isArray )
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207276629 ),
							  typePrefix + typeDesc, true, fmtTag, msgKind );
			}
			else if ( !verbose )
			{
				// Without verbose, the array tag and its length bytes share one row.
				if ( buf[bufOffset + 1] == 0xc0 )
				{
					ReportBytes ( bufOffset, 3, StringTable.GetString ( -207276629 ),
								  typePrefix + typeDesc, true, fmtTag, msgKind );
				}
				else if ( buf[bufOffset + 1] == 0xc1 )
				{
					ReportBytes ( bufOffset, 4, StringTable.GetString ( -207276629 ),
								  typePrefix + typeDesc, true, fmtTag, msgKind );
				}
				else
				{
					ReportBytes ( bufOffset, 2, StringTable.GetString ( -207276629 ),
								  typePrefix + typeDesc, true, fmtTag, Codes.MessageKind.Illegal );

					ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
										  StringTable.GetString ( -207259271 ), string.Empty,
										  StringTable.GetString ( -207276643 ) );
				}
			}
			else
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207276629 ),
							  typePrefix + typeDesc, true, fmtTag, msgKind );

				if ( buf[bufOffset + 1] == 0xc0 )
				{
					ReportBytes ( bufOffset + 1, 1, StringTable.GetString ( -207276629 ),
								  StringTable.GetString ( -207276548 ), true, fmtTag, msgKind );
					ReportBytes ( bufOffset + 2, 1, StringTable.GetString ( -207276564 ),
								  string.Empty, false, fmtArrayLenUByte, msgKind );
				}
				else if ( buf[bufOffset + 1] == 0xc1 )
				{
					ReportBytes ( bufOffset + 1, 1, StringTable.GetString ( -207276629 ),
								  StringTable.GetString ( -207276598 ), true, fmtTag, msgKind );
					ReportBytes ( bufOffset + 2, 2, StringTable.GetString ( -207276564 ),
								  string.Empty, false, fmtArrayLenUInt16, msgKind );
				}
				else
				{
					ReportBytes ( bufOffset + 1, 1, StringTable.GetString ( -207276629 ),
								  StringTable.GetString ( -207276997 ), true, fmtTag,
								  Codes.MessageKind.Illegal );

					ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
										  StringTable.GetString ( -207259271 ), string.Empty,
										  StringTable.GetString ( -207276643 ) );
				}
			}

			if ( !badArrayLen )
			{
				bool valueShown = false;

				// Value-list lookup applies only to a single integer scalar whose attribute has a
				// value list; all other values fall through to the plain dumps below.
				if ( attrHasValueList && components == 1 && !isArray &&
					 ( opType == OperandDefinitions.OperandType.UByte ||
					   opType == OperandDefinitions.OperandType.SInt16 ||
					   opType == OperandDefinitions.OperandType.SInt32 ||
					   opType == OperandDefinitions.OperandType.UInt16 ||
					   opType == OperandDefinitions.OperandType.UInt32 ) )
				{
					valueShown = true;

					bool matched = false;
					string valueDesc = string.Empty;
					uint value;
					int valueLen = 0;
					uint crntByte;

					if ( opType == OperandDefinitions.OperandType.UByte )
					{
						value = buf[bufOffset + hddrLen];
						valueLen = 1;
					}
					else
					{
						value = 0;

						if ( opType == OperandDefinitions.OperandType.SInt16 ||
							 opType == OperandDefinitions.OperandType.UInt16 )
						{
							valueLen = 2;
						}
						else
						{
							valueLen = 4;
						}

						// Bytes are combined most significant first. Little-endian UInt16 bytes 34
						// 12 are read from the end: 0x12, then 0x12 * 256 + 0x34 = 4660.
						if ( byteOrder == Codes.ByteOrder.BigEndian )
						{
							for ( int i = 0; i < valueLen; i++ )
							{
								crntByte = buf[bufOffset + hddrLen + i];
								value = value * 256 + crntByte;
							}
						}
						else
						{
							for ( int i = valueLen - 1; i >= 0; i-- )
							{
								crntByte = buf[bufOffset + hddrLen + i];
								value = value * 256 + crntByte;
							}
						}
					}

					bool valueFlag = false;

					matched = ValueValidator.CheckValue ( column, operatorTag, attrIdLen,
														  attrId1, attrId2, value, attrFlag,
														  ref valueFlag, ref valueDesc );

					if ( matched )
					{
						ReportBytes ( bufOffset + hddrLen, valueLen, StringTable.GetString ( -207277015 ),
									  typePrefix + valueDesc, true, fmtTag, msgKind );
					}
					else
					{
						// An unmatched value is shown raw, followed by a note row indented to
						// match the value's layout.
						int indent = fmtDefault.GetIndent ();

						ReportBytes ( bufOffset + hddrLen, valueLen, StringTable.GetString ( -207277015 ),
									  string.Empty, false, fmtDefault, msgKind );

						string desc;
						if ( indent != 0 )
							desc = new string ( ' ', indent ) + StringTable.GetString ( -207277040 );
						else
							desc = StringTable.GetString ( -207277040 );

						ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
											  StringTable.GetString ( -207259271 ), string.Empty, desc );
					}
				}

				if ( !valueShown )
				{
					if ( opType == OperandDefinitions.OperandType.UByte )
					{
						if ( components == 1 )
						{
							if ( !isArray )
							{
								ReportBytes ( bufOffset + hddrLen, 1, StringTable.GetString ( -207277015 ),
											  string.Empty, false, fmtDefault, msgKind );
							}
							else if ( !attrEmbedData )
							{
								ReportBytes ( bufOffset + hddrLen, arrayLen * components,
											  StringTable.GetString ( -207277015 ),
											  string.Empty, false, fmtDefault, msgKind );
							}
							else
							{
								int dataOffset = bufOffset + hddrLen;
								int dataLen = arrayLen * components;
								string sizeText = StringTable.GetString ( -207276950 ) + dataLen +
												  StringTable.GetString ( -207258242 );

								if ( !analyseEmbedded )
								{
									ReportBytes ( dataOffset, dataLen, StringTable.GetString ( -207277015 ),
												  string.Empty, false, fmtDefault, msgKind );
								}
								else
								{
									CodePageWriter.WriteBinaryData ( table, Codes.MessageKind.None, buf,
																	 fileOffset, dataOffset, dataLen,
																	 StringTable.GetString ( -207277015 ),
																	 showBinaryText, true, true,
																	 cellStyle, column );

									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207258261 ), string.Empty,
														  StringTable.GetString ( -207258282 ) );
									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207333239 ), string.Empty,
														  StringTable.GetString ( -207276955 ) );
									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207333239 ), string.Empty,
														  sizeText );

									bool embedFailed = outputSink.AnalyseEmbedded ( buf, ref fileOffset,
																					ref dataLen, ref dataOffset,
																					state, options, table );
									if ( embedFailed )
									{
										invalid = true;
									}

									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207333239 ), string.Empty,
														  StringTable.GetString ( -207276879 ) );
									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207333239 ), string.Empty,
														  sizeText );
									ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
														  StringTable.GetString ( -207258147 ), string.Empty,
														  StringTable.GetString ( -207258568 ) );
								}
							}
						}
						else
						{
							ReportBytes ( bufOffset + hddrLen, arrayLen * components,
										  StringTable.GetString ( -207277015 ),
										  string.Empty, false, fmtDefault, msgKind );
						}
					}
					else if ( opType == OperandDefinitions.OperandType.UInt16 &&
							  components == 1 && isArray && attrUInt16Text )
					{
						ReportBytes ( bufOffset + hddrLen, arrayLen * elemSize,
									  StringTable.GetString ( -207276913 ),
									  string.Empty, false, fmtDefault, msgKind );
					}
					else
					{
						ReportBytes ( bufOffset + hddrLen, arrayLen * components * elemSize,
									  StringTable.GetString ( -207277015 ),
									  string.Empty, false, fmtDefault, msgKind );
					}
				}
			}
		}

		if ( !needMoreData )
		{
			bufOffset = bufOffset + seqLen;
			bufRem = bufRem - seqLen;

			// If the buffer ends while values are being skipped, their attribute may still come in
			// the next buffer, so the whole run is re-read there by way of a Partial token.
			if ( bufRem == 0 && !showData )
			{
				needMoreData = true;
			}
		}

		// The rewind counts bytes from the restart point to the buffer end. A value skipped at the
		// buffer end, for example, rewinds to dataSeqStart.
		if ( needMoreData )
		{
			int bufEnd = bufOffset + bufRem;
			contType = Codes.StreamCommand.Partial;

			int rewind;
			if ( inAttrList )
			{
				inAttrList = false;
				inDataSeq = false;
				rewind = bufEnd - attrListStart;
			}
			else if ( inDataSeq )
			{
				inDataSeq = false;
				rewind = bufEnd - dataSeqStart;
			}
			else
			{
				rewind = bufRem;
			}

			state.BeginToken ( contType, -rewind );
		}

		return invalid;
	}

	/// <summary>
	/// Handles an embedded-data marker: 0xfb is followed by a one-byte length and 0xfa by a
	/// four-byte length in byteOrder. It reports the marker and length, forwards and reports the
	/// data, and leaves a remainder that crosses the buffer end to ParseContinuation. Returns true
	/// only when the byte order cannot decode a four-byte length.
	/// </summary>
	private bool ProcessEmbeddedData ( ref int bufRem, ref int bufOffset )
	{
		Codes.StreamCommand contType;
		Codes.MessageKind msgKind;

		byte tag;
		int lenSize;
		bool invalid = false;

		msgKind = state.GetTerminator ();
		tag = buf[bufOffset];

		if ( tag == 0xfb )
		{
			lenSize = 1;
		}
		else
		{
			lenSize = 4;
		}

		// If the marker and its length bytes are not all present, only the remaining bytes are
		// rewound, since the marker begins the construct.
		if ( bufRem < lenSize + 1 )
		{
			needMoreData = true;
			contType = Codes.StreamCommand.Partial;
			state.BeginToken ( contType, -bufRem );
		}
		else
		{
			if ( lenSize == 1 )
			{
				embedRemaining = buf[bufOffset + 1];
			}
			else
			{
				embedRemaining = 0;
				int crntByte;

				if ( byteOrder == Codes.ByteOrder.BigEndian )
				{
					// Big-endian bytes 00 00 01 00 build 256; little-endian reads the same bytes
					// from the last one, giving 65536.
					for ( int i = 0; i < 4; i++ )
					{
						crntByte = buf[bufOffset + 1 + i];
						embedRemaining = embedRemaining * 256 + crntByte;
					}
				}
				else if ( byteOrder == Codes.ByteOrder.LittleEndian )
				{
					for ( int i = 3; i >= 0; i-- )
					{
						crntByte = buf[bufOffset + 1 + i];
						embedRemaining = embedRemaining * 256 + crntByte;
					}
				}
				else
				{
					// With no usable byte order, the block is reported as illegal and the first
					// length byte alone is used as the length.
					invalid = true;

					ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
										  StringTable.GetString ( -207259271 ), string.Empty,
										  StringTable.GetString ( -207276821 ) );

					embedRemaining = buf[bufOffset + 1];
				}
			}

			if ( lenSize == 1 )
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207276629 ),
							  StringTable.GetString ( -207276855 ), true, fmtTag, msgKind );
				ReportBytes ( bufOffset + 1, 1, StringTable.GetString ( -207276246 ),
							  string.Empty, false, fmtLenUByte, msgKind );
			}
			else
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207276629 ),
							  StringTable.GetString ( -207276272 ), true, fmtTag, msgKind );
				ReportBytes ( bufOffset + 1, 4, StringTable.GetString ( -207276246 ),
							  string.Empty, false, fmtLenSInt32, msgKind );
			}

			// The marker and length are consumed before the data, so bufRem now counts only bytes
			// available for the payload.
			bufOffset = bufOffset + ( lenSize + 1 );
			bufRem = bufRem - ( lenSize + 1 );

			if ( embedRemaining < 0 )
			{
				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276168 ) );

				embedLen = 0;
				embedRemaining = 0;
			}
			else if ( embedRemaining > bufRem )
			{
				needMoreData = true;
				embedRemaining -= bufRem;
				embedLen = bufRem;

				contType = Codes.StreamCommand.Embedded;
				state.SetTokenOnly ( contType );
			}
			else
			{
				embedLen = embedRemaining;
				embedRemaining = 0;
			}

			if ( dataKind != Command.OutputWriter.None )
			{
				if ( ( dataKind == Command.OutputWriter.PassThrough && outPassThrough ) ||
					 ( dataKind == Command.OutputWriter.Stream && outStream ) ||
					 ( dataKind == Command.OutputWriter.FontHeader && outFontHeader ) ||
					 ( dataKind == Command.OutputWriter.FontChar && outFontChar ) )
				{
					outputSink.WriteData ( buf, bufOffset, embedLen );
				}
			}

			CodePageWriter.WriteBinaryData ( table, Codes.MessageKind.None, buf, fileOffset,
											 bufOffset, embedLen, StringTable.GetString ( -207277536 ),
											 showBinaryText, true, true, cellStyle, column );

			bufOffset = bufOffset + embedLen;
			bufRem = bufRem - embedLen;
		}

		return invalid;
	}

	/// <summary>
	/// Reads the stream header, which ends at a line feed and must be at least 9 bytes long; its
	/// first byte selects the byte order. Any invalid case is reported and sets an Abort token. A
	/// header that is not yet complete is rewound with a Partial token unless more than 200 bytes
	/// have been searched.
	/// </summary>
	private bool ProcessStreamHeader ( ref int bufRem, ref int bufOffset )
	{
		bool invalid = false;
		Codes.StreamCommand contType;
		Codes.MessageKind msgKind;

		byte crntByte;
		int hddrLen = 0;
		int lfPos = 0;

		for ( int i = 0; i < bufRem; i++ )
		{
			crntByte = buf[bufOffset + i];

			if ( crntByte == 0x0a )
			{
				lfPos = i;
				break;
			}
		}

		if ( lfPos == 0 )
		{
			// More than 200 bytes without a line feed: the header is reported as missing and
			// parsing continues in little-endian. None of these bytes are consumed, so the loop
			// classifies them as stream content.
			if ( bufRem > 200 )
			{
				invalid = true;

				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, cellStyle,
									  fileOffset + bufOffset, column,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276168 ) );
				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276200 ) );
				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276113 ) );
				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276160 ) );

				byteOrder = Codes.ByteOrder.LittleEndian;
				streamHeaderSeen = true;
			}
			else
			{
				needMoreData = true;
				contType = Codes.StreamCommand.Partial;
				state.BeginToken ( contType, -bufRem );
			}
		}
		else
		{
			streamHeaderSeen = true;
			hddrLen = lfPos + 1;

			// A header shorter than 9 bytes is reported but still consumed.
			if ( hddrLen < 9 )
			{
				invalid = true;

				ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, cellStyle,
									  fileOffset + bufOffset, column,
									  StringTable.GetString ( -207259271 ), string.Empty,
									  StringTable.GetString ( -207276080 ) );
			}
			else
			{
				string bindDesc;

				if ( buf[bufOffset] == 0x27 )
				{
					byteOrder = Codes.ByteOrder.Ascii;
					bindDesc = StringTable.GetString ( -207276485 );
					invalid = true;
				}
				else if ( buf[bufOffset] == 0x28 )
				{
					byteOrder = Codes.ByteOrder.BigEndian;
					bindDesc = StringTable.GetString ( -207276521 );

					// Rewrite mode accepts only the little-endian binding.
					if ( outputMode == OutputSink.OutputMode.Rewrite )
					{
						invalid = true;
					}
				}
				else if ( buf[bufOffset] == 0x29 )
				{
					byteOrder = Codes.ByteOrder.LittleEndian;
					bindDesc = StringTable.GetString ( -207276447 );
				}
				else
				{
					byteOrder = Codes.ByteOrder.Unknown;
					bindDesc = StringTable.GetString ( -207276368 );
					invalid = true;
				}

				// A valid header outside verbose mode is shown as one text row. Otherwise the
				// binding byte, the next byte and the rest of the text are shown separately, with
				// the binding marked illegal when invalid.
				if ( !verbose && !invalid )
				{
					ReportBytes ( bufOffset, hddrLen, StringTable.GetString ( -207276390 ),
								  string.Empty, false, fmtText, Codes.MessageKind.None );
				}
				else
				{
					if ( invalid )
						msgKind = Codes.MessageKind.Illegal;
					else
						msgKind = Codes.MessageKind.None;

					ReportWriter.AddRow ( table, Codes.MessageKind.None, cellStyle,
										  fileOffset + bufOffset, column,
										  StringTable.GetString ( -207276390 ), string.Empty, string.Empty );

					ReportBytes ( bufOffset, 1, StringTable.GetString ( -207276416 ),
								  bindDesc, true, fmtTag, msgKind );
					ReportBytes ( bufOffset + 1, 1, StringTable.GetString ( -207276300 ),
								  string.Empty, true, fmtTag, Codes.MessageKind.None );
					ReportBytes ( bufOffset + 2, hddrLen - 2, StringTable.GetString ( -207276327 ),
								  string.Empty, false, fmtText, Codes.MessageKind.None );
				}

				// An unusable binding falls back to little-endian so later multi-byte values can
				// still be read.
				if ( byteOrder == Codes.ByteOrder.Unknown ||
					 byteOrder == Codes.ByteOrder.Ascii )
				{
					ReportWriter.AddRow ( table, Codes.MessageKind.Illegal, string.Empty,
										  StringTable.GetString ( -207333239 ), string.Empty,
										  StringTable.GetString ( -207276160 ) );

					byteOrder = Codes.ByteOrder.LittleEndian;
				}
			}

			bufOffset = bufOffset + hddrLen;
			bufRem = bufRem - hddrLen;
		}

		if ( invalid )
		{
			state.SetTokenOnly ( Codes.StreamCommand.Abort );
		}

		return invalid;
	}

	/// <summary>
	/// Handles an operator byte. On the first scan of an attribute list, it only rewinds to
	/// attrListStart with showAttrs now on and leaves the operator unconsumed, having already set
	/// operatorTag and dataKind for the re-scan. Otherwise it reports, counts and consumes the
	/// operator and moves the run markers past it.
	/// </summary>
	private void ProcessOperator ( ref int bufRem, ref int bufOffset )
	{
		bool opFlag = false;
		bool endsSession = false;
		int opOffset = bufOffset;
		string opDesc = string.Empty;
		Codes.ActionKind action = Codes.ActionKind.None;

		showAttrs = true;
		operatorTag = buf[bufOffset];
		prevDataKind = dataKind;

		Command.CheckTag ( operatorTag, ref endsSession, ref opFlag,
						   ref dataKind, ref action, ref opDesc );

		if ( endsSession )
		{
			inSession = false;
		}

		// A previous output kind may need its section closed now that a new operator has set
		// dataKind.
		if ( prevDataKind != Command.OutputWriter.None )
		{
			FlushStreamKind ( false );
		}

		if ( inAttrList )
		{
			inAttrList = false;
			inDataSeq = false;
			showData = false;

			int listLen = bufOffset - attrListStart;
			bufRem = bufRem + listLen;
			bufOffset = attrListStart;

			// In rewrite mode RecordSerializer gets the list start and operator offset before the
			// list is re-scanned.
			if ( outputMode == OutputSink.OutputMode.Rewrite )
			{
				RecordSerializer.ApplyInsertChange ( true, true, action, attrListStart, opOffset,
													 fileOffset, state, table, cellStyle );
				lastMessageKind = state.GetTerminator ();
			}
		}
		else
		{
			if ( outputMode == OutputSink.OutputMode.Rewrite )
			{
				bool hasAttrs;
				// bufOffset equals dataSeqStart only when nothing lay between the previous
				// operator and this one.
				if ( bufOffset == dataSeqStart )
					hasAttrs = false;
				else
					hasAttrs = true;

				stopParsing = RecordSerializer.ApplyInsertChange ( false, hasAttrs, action,
																   attrListStart, opOffset,
																   fileOffset, state, table,
																   cellStyle );
				lastMessageKind = state.GetTerminator ();
			}

			// A replace action marks the operator row as removed and adds an inserted row whose
			// text depends on whether the state is locked.
			if ( outputMode == OutputSink.OutputMode.Rewrite &&
				 action == Codes.ActionKind.Replace )
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207288222 ), opDesc,
							  true, fmtTag, Codes.MessageKind.Remove );

				string lockDesc;
				if ( state.IsLocked () )
					lockDesc = StringTable.GetString ( -207276352 );
				else
					lockDesc = StringTable.GetString ( -207268449 );

				ReportWriter.AddRow ( table, Codes.MessageKind.Insert, string.Empty,
									  StringTable.GetString ( -207288222 ),
									  StringTable.GetString ( -207279870 ), lockDesc );
			}
			else
			{
				ReportBytes ( bufOffset, 1, StringTable.GetString ( -207288222 ), opDesc,
							  true, fmtTag, lastMessageKind );
			}

			operatorCount++;

			if ( showOpPosition )
			{
				string countText;
				// A zero column shows just the count; any other column also shows the output
				// target.
				if ( column == 0 )
					countText = operatorCount.ToString ();
				else
					countText = operatorCount.ToString () + StringTable.GetString ( -207279751 ) +
								outputTarget.ToString () + StringTable.GetString ( -207337482 );

				ReportWriter.AddRow ( table, Codes.MessageKind.None, string.Empty,
									  StringTable.GetString ( -207279770 ), string.Empty, countText );
			}

			Command.IncrementStats ( operatorTag, column );

			// The next operator's values and attributes start with a fresh first scan.
			showAttrs = false;
			inAttrList = false;
			inDataSeq = false;

			dataSeqStart = bufOffset + 1;
			attrListStart = bufOffset + 1;

			bufOffset = bufOffset + 1;
			bufRem = bufRem - 1;
		}
	}

	/// <summary>
	/// Closes the output section of the previous kind when the kind has changed, but only if that
	/// kind's switch is on; a pass-through section is closed under PCL and the others under PCL XL.
	/// reset first moves the current kind to previous and clears it, forcing a close. When the kind
	/// is unchanged, only a FontChar kind still closes its section.
	/// </summary>
	public void FlushStreamKind ( bool reset )
	{
		if ( reset )
		{
			prevDataKind = dataKind;
			dataKind = Command.OutputWriter.None;
		}

		if ( prevDataKind == dataKind )
		{
			if ( prevDataKind == Command.OutputWriter.FontChar && outFontChar )
			{
				outputSink.CloseSection ( Codes.LanguageKind.PCLXL, Command.OutputWriter.FontChar );
			}
		}
		else
		{
			if ( prevDataKind == Command.OutputWriter.PassThrough && outPassThrough )
			{
				outputSink.CloseSection ( Codes.LanguageKind.PCL, Command.OutputWriter.PassThrough );
			}
			else if ( prevDataKind == Command.OutputWriter.Stream && outStream )
			{
				outputSink.CloseSection ( Codes.LanguageKind.PCLXL, Command.OutputWriter.Stream );
			}
			else if ( prevDataKind == Command.OutputWriter.FontHeader && outFontHeader )
			{
				outputSink.CloseSection ( Codes.LanguageKind.PCLXL, Command.OutputWriter.FontHeader );
			}
			else if ( prevDataKind == Command.OutputWriter.FontChar && outFontChar )
			{
				outputSink.CloseSection ( Codes.LanguageKind.PCLXL, Command.OutputWriter.FontChar );
			}
		}
	}

	/// <summary>
	/// Reports a whitespace byte known to ByteClassifier and consumes it; a byte it does not know
	/// is left unconsumed.
	/// </summary>
	private void ProcessWhitespace ( ref int bufRem, ref int bufOffset )
	{
		byte crntByte;
		string desc = string.Empty;

		crntByte = buf[bufOffset];

		bool known = ByteClassifier.CheckTag ( crntByte, ref desc );
		if ( known )
		{
			ByteClassifier.IncrementStats ( crntByte, column );

			ReportBytes ( bufOffset, 1, StringTable.GetString ( -207279793 ), desc,
						  true, fmtTag, state.GetTerminator () );

			bufOffset = bufOffset + 1;
			bufRem = bufRem - 1;
		}
	}

	/// <summary>
	/// Writes rows for length bytes at offset. Tags use 4-byte chunks with desc on the last row.
	/// Operands use one element per chunk, or 4 bytes for text, and FormatValues builds the value
	/// text. A row is added in verbose mode, for an unknown type, or when a line is ready, and only
	/// the first row carries label. Example: a 3-byte attribute reported as a tag fits in one chunk
	/// of 3, giving one row with 3 hex bytes and desc.
	/// </summary>
	private void ReportBytes ( int offset, int length, string label, string desc,
							   bool isTag, OperandFormat format, Codes.MessageKind msgKind )
	{
		OperandDefinitions.OperandType opType = OperandDefinitions.OperandType.None;

		int chunkSize;
		int lineLen;
		int textLen;
		int lineStart;
		int pos;
		int components = 0;
		int elemSize = 0;
		int indent = 0;
		int done;

		bool firstRow = true;
		bool firstChunk = true;
		bool lastChunk = false;
		bool lineReady = false;
		bool overflow = false;
		bool isArray = false;
		bool uByteText = false;
		bool uInt16Text = false;
		bool asText = false;
		bool asDbText = false;
		bool unknownType = false;

		string hexText = string.Empty;
		string valText = string.Empty;

		StringBuilder line = new StringBuilder ();

		pos = offset;

		if ( isTag )
		{
			components = 1;
			elemSize = 1;
			chunkSize = 4;
			isArray = false;
			opType = OperandDefinitions.OperandType.None;
		}
		else
		{
			format.Get ( ref uByteText, ref uInt16Text, ref isArray, ref indent,
						 ref components, ref elemSize, ref opType );

			chunkSize = elemSize;

			// Text modes read 4 bytes per step, so the final step takes whatever is left.
			if ( opType == OperandDefinitions.OperandType.UByte && uByteText )
			{
				asText = true;
				chunkSize = 4;
			}
			else if ( opType == OperandDefinitions.OperandType.UInt16 )
			{
				if ( uInt16Text )
				{
					asDbText = true;
					chunkSize = 4;
				}
			}
		}

		done = 0;
		lineLen = 0;
		lineStart = pos;
		textLen = 0;

		while ( done < length )
		{
			valText = string.Empty;
			overflow = false;

			// The final chunk is cut to the remaining bytes; once set, lastChunk stays set, so a
			// retried chunk is still treated as last.
			if ( done + chunkSize >= length )
			{
				chunkSize = length - done;
				lastChunk = true;
			}

			if ( isTag )
			{
				lineLen += chunkSize;

				if ( lastChunk )
				{
					valText = desc;
				}
			}
			else
			{
				valText = FormatValues ( ref line, ref lineLen, ref textLen,
										 ref lineReady, ref overflow, ref unknownType,
										 pos, chunkSize, indent, lineStart,
										 firstChunk, lastChunk, isArray,
										 asText, asDbText, opType );
			}

			hexText = FormatHexBytes ( chunkSize, pos, lineLen, lineStart,
									   lastChunk, lineReady, unknownType );

			if ( lastChunk )
			{
				lineReady = true;
			}

			if ( verbose || unknownType || lineReady )
			{
				if ( firstRow )
				{
					ReportWriter.AddRow ( table, msgKind, cellStyle, fileOffset + lineStart,
										  column, label, hexText, valText );
				}
				else
				{
					ReportWriter.AddRow ( table, msgKind, cellStyle, fileOffset + lineStart,
										  column, string.Empty, hexText, valText );
				}

				firstRow = false;

				// A finished line starts the next one at the first byte not yet shown, with empty
				// text.
				if ( lineReady )
				{
					lineReady = false;
					lineStart += lineLen;
					lineLen = 0;
					textLen = 0;
					line.Clear ();
				}
			}

			firstChunk = false;

			// After an overflow the same chunk is retried on a new line, so done and pos stay put.
			if ( !overflow )
			{
				done += chunkSize;
				pos += chunkSize;
			}
		}
	}

	/// <summary>
	/// Appends the chunk's decoded text or value to the shared line and decides when the line is
	/// ready. Text is quoted and broken before the 48-column limit less the indent. Numbers are
	/// space-separated, and arrays are wrapped in an opening bracket and closing text. A value that
	/// does not fit sets overflow without advancing lineLen. The returned string is non-empty only
	/// when a row should show it.
	/// </summary>
	private string FormatValues ( ref StringBuilder line,
								  ref int lineLen,
								  ref int textLen,
								  ref bool lineReady,
								  ref bool overflow,
								  ref bool unknownType,
								  int pos,
								  int chunkSize,
								  int indent,
								  int lineStart,
								  bool firstChunk,
								  bool lastChunk,
								  bool isArray,
								  bool asText,
								  bool asDbText,
								  OperandDefinitions.OperandType opType )
	{
		StringBuilder result = new StringBuilder ();

		// With an indent of 4, a row holds at most 44 characters of value text.
		int maxLen = 48 - indent;
		int spaceLeft;
		int valLen = 0;

		if ( asDbText )
		{
			string chars;
			int index;

			for ( int i = 0; i < chunkSize; i += 2 )
			{
				// lineStart + lineLen equals pos here, because text chunks never overflow and both
				// advance by chunkSize.
				index = lineStart + lineLen + i;

				chars = CodePageWriter.DecodeDoubleByte ( buf[index], buf[index + 1],
														  byteOrder == Codes.ByteOrder.BigEndian,
														  byteKind, (byte) substituteCode, encodingMap );
				line.Append ( chars );
			}

			lineLen = lineLen + chunkSize;
			textLen = line.Length;

			// The 2 reserves room for the quotes added around the text.
			if ( verbose || lastChunk || textLen + 2 >= maxLen )
			{
				lineReady = true;
				result.Clear ();

				if ( indent != 0 )
				{
					result.Append ( new string ( ' ', indent ) );
				}

				result.Append ( "\"" + line.ToString () + "\"" );
			}
		}
		else if ( asText )
		{
			string chars;
			int index;

			for ( int i = 0; i < chunkSize; i++ )
			{
				index = lineStart + lineLen + i;

				chars = CodePageWriter.DecodeByte ( buf[index], byteKind,
													(byte) substituteCode, encodingMap );
				line.Append ( chars );
			}

			lineLen = lineLen + chunkSize;
			textLen = line.Length;

			if ( verbose || lastChunk || textLen + 2 >= maxLen )
			{
				lineReady = true;
				result.Clear ();

				if ( indent != 0 )
				{
					result.Append ( new string ( ' ', indent ) );
				}

				result.Append ( "\"" + line.ToString () + "\"" );
			}
		}
		else if ( opType == OperandDefinitions.OperandType.UByte )
		{
			if ( isArray )
			{
				// The first row of an array opens with a bracket; continuation rows start with a
				// space so values line up under it.
				if ( firstChunk )
				{
					line.Clear ();
					line.Append ( '(' );
					textLen = 1;
				}
				else if ( textLen == 0 )
				{
					line.Clear ();
					line.Append ( ' ' );
					textLen = 1;
				}
			}

			spaceLeft = maxLen - textLen;

			if ( spaceLeft <= 0 )
			{
				overflow = true;
			}
			else
			{
				if ( textLen != 0 )
				{
					line.Append ( ' ' );
					textLen = textLen + 1;
					spaceLeft--;
				}

				// The last element of an array reserves room for the two closing characters.
				if ( lastChunk && isArray )
				{
					spaceLeft -= 2;
				}

				if ( spaceLeft <= 0 )
				{
					overflow = true;
				}
				else
				{
					byte value = buf[pos];
					string valStr = value.ToString ();
					valLen = valStr.Length;

					if ( valLen > spaceLeft )
						overflow = true;
					else
						line.Append ( valStr );
				}
			}

			// On overflow the row ends with the text built so far, and the value is retried on the
			// next line.
			if ( overflow )
			{
				result.Append ( StringTable.GetString ( -207276713 ) + line.ToString () );
				lineReady = true;
			}
			else
			{
				lineLen = lineLen + chunkSize;
				textLen = textLen + valLen;

				if ( lastChunk && isArray )
				{
					line.Append ( StringTable.GetString ( -207279690 ) );
					textLen = textLen + 2;
				}

				if ( verbose || lastChunk )
				{
					result.Clear ();

					if ( indent != 0 )
					{
						result.Append ( new string ( ' ', indent ) );
					}

					result.Append ( line.ToString () );
					lineReady = true;
				}
			}
		}
		else if ( opType == OperandDefinitions.OperandType.UInt16 ||
				  opType == OperandDefinitions.OperandType.UInt32 ||
				  opType == OperandDefinitions.OperandType.SInt16 ||
				  opType == OperandDefinitions.OperandType.SInt32 ||
				  opType == OperandDefinitions.OperandType.Real32 )
		{
			if ( isArray )
			{
				if ( firstChunk )
				{
					line.Clear ();
					line.Append ( '(' );
					textLen = 1;
				}
				else if ( textLen == 0 )
				{
					line.Clear ();
					line.Append ( ' ' );
					textLen = 1;
				}
			}

			spaceLeft = maxLen - textLen;

			if ( spaceLeft <= 0 )
			{
				overflow = true;
			}
			else
			{
				if ( textLen != 0 )
				{
					line.Append ( ' ' );
					textLen = textLen + 1;
					spaceLeft--;
				}

				if ( lastChunk && isArray )
				{
					spaceLeft -= 2;
				}

				if ( spaceLeft <= 0 )
				{
					overflow = true;
				}
				else if ( opType == OperandDefinitions.OperandType.Real32 )
				{
					uint crntByte;
					uint raw = 0;

					if ( byteOrder == Codes.ByteOrder.BigEndian )
					{
						for ( int i = 0; i < chunkSize; i++ )
						{
							crntByte = buf[pos + i];
							raw = raw * 256 + crntByte;
						}
					}
					else
					{
						for ( int i = chunkSize - 1; i >= 0; i-- )
						{
							crntByte = buf[pos + i];
							raw = raw * 256 + crntByte;
						}
					}

					// The four bytes are assembled in byteOrder into an integer, then
					// reinterpreted as a single-precision float through the machine's byte order.
					byte[] rawBytes = BitConverter.GetBytes ( raw );
					float value = BitConverter.ToSingle ( rawBytes, 0 );
					string valStr = value.ToString ( StringTable.GetString ( -207277234 ) );
					valLen = valStr.Length;

					if ( valLen > spaceLeft )
						overflow = true;
					else
						line.Append ( valStr );
				}
				else if ( opType == OperandDefinitions.OperandType.UInt16 ||
						  opType == OperandDefinitions.OperandType.UInt32 )
				{
					uint crntByte;
					uint value = 0;

					if ( byteOrder == Codes.ByteOrder.BigEndian )
					{
						for ( int i = 0; i < chunkSize; i++ )
						{
							crntByte = buf[pos + i];
							value = value * 256 + crntByte;
						}
					}
					else
					{
						for ( int i = chunkSize - 1; i >= 0; i-- )
						{
							crntByte = buf[pos + i];
							value = value * 256 + crntByte;
						}
					}

					string valStr = value.ToString ();
					valLen = valStr.Length;

					if ( valLen > spaceLeft )
						overflow = true;
					else
						line.Append ( valStr );

					// While the current attribute carries an embedded length, the value is kept
					// for ParseSequence to use after the operator.
					if ( attrIsEmbedLength )
					{
						lastAttrValue = (int) value;
					}
				}
				else
				{
					int crntByte;
					int value = 0;
					bool firstByte = true;

					if ( byteOrder == Codes.ByteOrder.BigEndian )
					{
						for ( int i = 0; i < chunkSize; i++ )
						{
							crntByte = buf[pos + i];

							// The most significant byte is sign-extended. Big-endian bytes FF FE
							// give -1, then -1 * 256 + 254 = -2.
							if ( firstByte && crntByte >= 128 )
								value = crntByte - 256;
							else
								value = value * 256 + crntByte;

							firstByte = false;
						}
					}
					else
					{
						for ( int i = chunkSize - 1; i >= 0; i-- )
						{
							crntByte = buf[pos + i];

							if ( firstByte && crntByte >= 128 )
								value = crntByte - 256;
							else
								value = value * 256 + crntByte;

							firstByte = false;
						}
					}

					string valStr = value.ToString ();
					valLen = valStr.Length;

					if ( valLen > spaceLeft )
						overflow = true;
					else
						line.Append ( valStr );

					if ( attrIsEmbedLength )
					{
						lastAttrValue = value;
					}
				}
			}

			if ( overflow )
			{
				result.Clear ();

				if ( indent != 0 )
				{
					result.Append ( new string ( ' ', indent ) );
				}

				result.Append ( line.ToString () );
				lineReady = true;
			}
			else
			{
				lineLen = lineLen + chunkSize;
				textLen = textLen + valLen;

				if ( lastChunk && isArray )
				{
					line.Append ( StringTable.GetString ( -207279690 ) );
					textLen = textLen + 2;
				}

				if ( verbose || lastChunk )
				{
					result.Clear ();

					if ( indent != 0 )
					{
						result.Append ( new string ( ' ', indent ) );
					}

					result.Append ( line.ToString () );
					lineReady = true;
				}
			}
		}
		else
		{
			// An unsupported type is shown as a fixed note with hex for each chunk, and the line
			// is always ready.
			unknownType = true;
			result.Clear ();
			result.Append ( StringTable.GetString ( -207279697 ) );
			lineReady = true;
		}

		return result.ToString ();
	}

	/// <summary>
	/// Builds the hex column. Verbose mode or an unknown type shows exactly the current chunk.
	/// Otherwise a ready or final line shows up to 4 of its bytes, and a longer line shows only its
	/// first 3 bytes followed by a truncation marker. For example, a 10-byte line gives 6 hex
	/// digits and the marker.
	/// </summary>
	private string FormatHexBytes ( int chunkSize, int pos, int lineLen, int lineStart,
									bool lastChunk, bool lineReady, bool unknownType )
	{
		StringBuilder result = new StringBuilder ();

		byte hexChar;
		int charCount;
		int startPos = 0;
		int endPos = 0;
		int nibble;

		bool truncated = false;
		bool show = false;

		char[] hexChars = new char[9];

		if ( verbose || unknownType )
		{
			show = true;
			startPos = pos;
			endPos = pos + chunkSize;
		}
		else if ( lineReady || lastChunk )
		{
			show = true;

			if ( lineLen > 4 )
			{
				startPos = lineStart;
				endPos = lineStart + 4 - 1;
				truncated = true;
			}
			else
			{
				startPos = lineStart;
				endPos = lineStart + lineLen;
			}
		}

		if ( show )
		{
			charCount = 0;

			for ( int i = startPos; i < endPos; i++ )
			{
				nibble = buf[i] >> 4;
				hexChar = Codes.HexDigits[nibble];
				hexChars[charCount++] = (char) hexChar;

				nibble = buf[i] & 0x0f;
				hexChar = Codes.HexDigits[nibble];
				hexChars[charCount++] = (char) hexChar;
			}

			result.Append ( StringTable.GetString ( -207295218 ) );
			result.Append ( hexChars, 0, charCount );

			if ( truncated )
			{
				result.Append ( StringTable.GetString ( -207279734 ) );
			}
		}

		return result.ToString ();
	}
}
