/// <summary>
/// Holds a tag fixed at construction plus a checksum, offset, length and padding. SetState sets
/// those four together and Reset clears them together, while the tag is kept.
/// </summary>
internal sealed class CounterState
{
    private uint tag;
    private uint checksum;
    private uint offset;
    private uint length;
    private int padding;

    public CounterState(uint tag)
    {
        this.tag = tag;
        checksum = 0;
        offset = 0;
        length = 0;
        padding = 0;
    }

    public uint GetChecksum()
    {
        return this.checksum;
    }

    public uint GetLength()
    {
        return this.length;
    }

    public uint GetOffset()
    {
        return this.offset;
    }

    public int GetPadding()
    {
        return this.padding;
    }

    /// <summary>
    /// Adds the signed padding to the length; for example, length 10 with padding 2 gives 12. A
    /// negative padding shortens the result.
    /// </summary>
    public uint GetPaddedLength()
    {
        return (uint)(this.length + this.padding);
    }

    public uint GetTag()
    {
        return this.tag;
    }

    public void GetOffsetAndLength(ref uint offset, ref uint length)
    {
        offset = this.offset;
        length = this.length;
    }

    public void Reset()
    {
        this.checksum = 0;
        this.offset = 0;
        this.length = 0;
        this.padding = 0;
    }

    public void SetState(uint checksum, uint offset, uint length, int padding)
    {
        this.checksum = checksum;
        this.offset = offset;
        this.length = length;
        this.padding = padding;
    }

    /// <summary>
    /// Emptiness depends only on length, so a state with padding but zero length still counts as
    /// empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (this.length == 0)
        {
            return true;
        }
        return false;
    }
}
