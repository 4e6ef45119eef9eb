/// <summary>
/// Holds the state TextStreamDecoder carries from one buffer block to the next. This includes a
/// stored token (command, value, repeat count, extra, pending flag and two bytes), which lets a
/// sequence left unfinished at the end of a block be resumed, plus depth, column, positions, a
/// label and text style flags. Most members are plain accessors with no checks. The constructor
/// leaves no token stored and sets start, end, code and the mark position to -1. BeginToken,
/// SetTokenOnly and SetToken store tokens that differ in their value, pending and byte fields, and
/// Reset clears the token once a sequence is finished.
/// </summary>
internal sealed class ParseState
{
    #region Private Fields

    /// <summary>
    /// StreamCommand.None means no token is held. HasToken tests only for this value, so any other
    /// command, including Incomplete, sends the next TextStreamDecoder.Parse call into its resume
    /// path.
    /// </summary>
    private Codes.StreamCommand token;

    private Codes.ActionKind escape;

    private Codes.CharsetKind charset;

    private Codes.MessageKind terminator;

    /// <summary>
    /// Set only by the constructor; there is no setter.
    /// </summary>
    private OutputSink device;

    private int column;

    private int depth;

    private long position;

    private long length;

    /// <summary>
    /// start and end begin at -1, as do code and markPosition.
    /// </summary>
    private long start;

    private long end;

    private long markPosition;

    private int code;

    private string label;

    private Command.OutputWriter output;

    private int tokenValue;

    /// <summary>
    /// TextStreamDecoder passes BeginToken the negated count of unread bytes, so two bytes left
    /// give -2.
    /// </summary>
    private int repeat;

    private int tokenExtra;

    private int left;

    private int right;

    private int top;

    private int bottom;

    private int spacing;

    private bool bold;

    private bool italic;

    private bool underline;

    private bool strikeout;

    private bool reversed;

    private bool locked;

    private bool wrapped;

    private bool pending;

    private bool lastBlock;

    /// <summary>
    /// Mnemonic bytes of a stored command, from which ParseCommand rebuilds the two-letter mnemonic
    /// when resuming. BeginToken and SetTokenOnly set both to 32, while Reset and the constructor
    /// set them to 0.
    /// </summary>
    private byte byte1;

    private byte byte2;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// Only device, column, depth and output come from the caller; wrapped keeps its default of
    /// false.
    /// </summary>
    public ParseState(OutputSink device, int column, int depth, Command.OutputWriter output)
    {
        this.device = device;
        this.column = column;
        this.depth = depth;
        this.output = output;

        token = Codes.StreamCommand.None;
        tokenValue = 0;
        repeat = 0;
        tokenExtra = 0;

        left = 0;
        right = 0;
        top = 0;
        bottom = 0;
        spacing = 0;

        pending = false;
        byte1 = 0;
        byte2 = 0;
        lastBlock = false;

        position = 0;
        length = 0;
        start = -1;
        end = -1;

        escape = Codes.ActionKind.None;
        charset = Codes.CharsetKind.None;
        terminator = Codes.MessageKind.None;
        code = -1;
        label = string.Empty;

        reversed = false;
        locked = false;
        markPosition = -1;

        bold = false;
        italic = false;
        underline = false;
        strikeout = false;
    }

    #endregion Public Constructors

    #region Public Methods

    public int GetColumn()
    {
        return column;
    }

    public void SetColumn(int column)
    {
        this.column = column;
    }

    public OutputSink GetDevice()
    {
        return device;
    }

    public bool IsPending()
    {
        return pending;
    }

    public int GetRepeat()
    {
        return repeat;
    }

    public void SetRepeat(int repeat)
    {
        this.repeat = repeat;
    }

    public int GetLeft()
    {
        return left;
    }

    public void SetLeft(int left)
    {
        this.left = left;
    }

    public int GetRight()
    {
        return right;
    }

    public void SetRight(int right)
    {
        this.right = right;
    }

    public int GetBottom()
    {
        return bottom;
    }

    public void SetBottom(int bottom)
    {
        this.bottom = bottom;
    }

    public int GetTop()
    {
        return top;
    }

    public void SetTop(int top)
    {
        this.top = top;
    }

    public int GetSpacing()
    {
        return spacing;
    }

    public void SetSpacing(int spacing)
    {
        this.spacing = spacing;
    }

    public long GetPosition()
    {
        return position;
    }

    public void SetPosition(long position)
    {
        this.position = position;
    }

    /// <summary>
    /// Copies all seven token fields out at once; SetToken takes the same values in the same order.
    /// </summary>
    public void ReadToken(ref Codes.StreamCommand command, ref int value, ref int repeatCount, ref int extra, ref bool isPending, ref byte first, ref byte second)
    {
        command = token;
        value = tokenValue;
        repeatCount = repeat;
        extra = tokenExtra;
        isPending = pending;
        first = byte1;
        second = byte2;
    }

    public Codes.StreamCommand GetToken()
    {
        return token;
    }

    public void ReadFlags(ref bool boldFlag, ref bool italicFlag, ref bool underlineFlag, ref bool strikeoutFlag, ref long mark)
    {
        boldFlag = bold;
        italicFlag = italic;
        underlineFlag = underline;
        strikeoutFlag = strikeout;
        mark = markPosition;
    }

    public void ReadMetrics(ref int value, ref byte first, ref byte second)
    {
        value = tokenValue;
        first = byte1;
        second = byte2;
    }

    public bool HasToken()
    {
        if (token == Codes.StreamCommand.None)
        {
            return false;
        }

        return true;
    }

    public bool IsLastBlock()
    {
        return lastBlock;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int depth)
    {
        this.depth = depth;
    }

    /// <summary>
    /// Moves depth by one with no bound, so it goes below zero if decrements outnumber increments.
    /// </summary>
    public void AdjustDepth(bool increment)
    {
        if (increment)
        {
            depth++;
            return;
        }

        depth--;
    }

    public Codes.ActionKind GetEscape()
    {
        return escape;
    }

    public void SetEscape(Codes.ActionKind escape)
    {
        this.escape = escape;
    }

    public bool IsLocked()
    {
        return locked;
    }

    public void SetLocked(bool locked)
    {
        this.locked = locked;
    }

    public int GetCode()
    {
        return code;
    }

    public void SetCode(int code)
    {
        this.code = code;
    }

    public long GetLength()
    {
        return length;
    }

    public void SetLength(long length)
    {
        this.length = length;
    }

    public Codes.CharsetKind GetCharset()
    {
        return charset;
    }

    public void SetCharset(Codes.CharsetKind charset)
    {
        this.charset = charset;
    }

    public bool IsWrapped()
    {
        return wrapped;
    }

    public void SetWrapped(bool wrapped)
    {
        this.wrapped = wrapped;
    }

    public Codes.MessageKind GetTerminator()
    {
        return terminator;
    }

    public void SetTerminator(Codes.MessageKind terminator)
    {
        this.terminator = terminator;
    }

    public long GetStart()
    {
        return start;
    }

    public void SetStart(long start)
    {
        this.start = start;
    }

    public long GetEnd()
    {
        return end;
    }

    public void SetEnd(long end)
    {
        this.end = end;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string label)
    {
        this.label = label;
    }

    public bool IsReversed()
    {
        return reversed;
    }

    public void SetReversed(bool reversed)
    {
        this.reversed = reversed;
    }

    public bool IsItalic()
    {
        return italic;
    }

    public void SetItalic(bool italic)
    {
        this.italic = italic;
    }

    public bool IsUnderline()
    {
        return underline;
    }

    public void SetUnderline(bool underline)
    {
        this.underline = underline;
    }

    public bool IsStrikeout()
    {
        return strikeout;
    }

    public void SetStrikeout(bool strikeout)
    {
        this.strikeout = strikeout;
    }

    public bool IsBold()
    {
        return bold;
    }

    public void SetBold(bool bold)
    {
        this.bold = bold;
    }

    public Command.OutputWriter GetOutput()
    {
        return output;
    }

    public void SetOutput(Command.OutputWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Clears only the token fields. Depth, column, positions, style flags and label are kept
    /// across finished sequences.
    /// </summary>
    public void Reset()
    {
        token = Codes.StreamCommand.None;
        tokenValue = 0;
        repeat = 0;
        tokenExtra = 0;
        pending = false;
        byte1 = 0;
        byte2 = 0;
    }

    /// <summary>
    /// Clears the four style flags and sets the mark back to -1, leaving the token fields alone.
    /// </summary>
    public void ResetMarks()
    {
        bold = false;
        italic = false;
        underline = false;
        strikeout = false;
        markPosition = -1;
    }

    /// <summary>
    /// Starts a token with value and extra 0 and pending true; both bytes become 32, a space.
    /// </summary>
    public void BeginToken(Codes.StreamCommand command, int repeatCount)
    {
        token = command;
        tokenValue = 0;
        repeat = repeatCount;
        tokenExtra = 0;
        pending = true;
        byte1 = 32;
        byte2 = 32;
    }

    /// <summary>
    /// Overwrites every token field. TextStreamDecoder uses it to keep the mnemonic bytes, so a
    /// resumed ParseCommand can classify the command again.
    /// </summary>
    public void SetToken(Codes.StreamCommand command, int value, int repeatCount, int extra, bool isPending, byte first, byte second)
    {
        token = command;
        tokenValue = value;
        repeat = repeatCount;
        tokenExtra = extra;
        pending = isPending;
        byte1 = first;
        byte2 = second;
    }

    /// <summary>
    /// Like BeginToken but with repeat 0 and pending false. The decoder uses it for parameter and
    /// label tokens, whose resume path never reads the mnemonic bytes.
    /// </summary>
    public void SetTokenOnly(Codes.StreamCommand command)
    {
        token = command;
        tokenValue = 0;
        repeat = 0;
        tokenExtra = 0;
        pending = false;
        byte1 = 32;
        byte2 = 32;
    }

    public void SetLastBlock(bool lastBlock)
    {
        this.lastBlock = lastBlock;
    }

    public void SetFlags(bool boldFlag, bool italicFlag, bool underlineFlag, bool strikeoutFlag, long mark)
    {
        bold = boldFlag;
        italic = italicFlag;
        underline = underlineFlag;
        strikeout = strikeoutFlag;
        markPosition = mark;
    }

    /// <summary>
    /// Updates the value and both bytes only, leaving command, repeat, extra and pending as they
    /// are.
    /// </summary>
    public void SetMetrics(int value, byte first, byte second)
    {
        tokenValue = value;
        byte1 = first;
        byte2 = second;
    }

    #endregion Public Methods
}
