internal sealed class CounterState
{
    private uint startValue;
    private uint lowWord;
    private uint midWord;
    private uint highWord;
    private int offset;

    public CounterState(uint start)
    {
        startValue = start;
        lowWord = 0;
        midWord = 0;
        highWord = 0;
        offset = 0;
    }

    public uint GetLowWord()
    {
        return this.lowWord;
    }

    public uint GetHighWord()
    {
        return this.highWord;
    }

    public uint GetMidWord()
    {
        return this.midWord;
    }

    public int GetOffset()
    {
        return this.offset;
    }

    public uint GetEffectiveHigh()
    {
        return (uint)(this.highWord + this.offset);
    }

    public uint GetStartValue()
    {
        return this.startValue;
    }

    public void GetMidAndHigh(ref uint mid, ref uint high)
    {
        mid = this.midWord;
        high = this.highWord;
    }

    public void Reset()
    {
        this.lowWord = 0;
        this.midWord = 0;
        this.highWord = 0;
        this.offset = 0;
    }

    public void SetState(uint low, uint mid, uint high, int newOffset)
    {
        this.lowWord = low;
        this.midWord = mid;
        this.highWord = high;
        this.offset = newOffset;
    }

    public bool HasNoHighWord()
    {
        if (this.highWord == 0)
        {
            return true;
        }
        return false;
    }
}
