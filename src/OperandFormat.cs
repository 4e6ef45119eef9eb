/// <summary>How the values of a PCL XL data item are shown: as text (of
/// bytes or of 16-bit codes), as an array, with an indent, and the size
/// and type of each value.</summary>
internal sealed class OperandFormat
{
    private bool uByteText;
    private bool uInt16Text;
    private bool isArray;
    private int indent;
    private int components;
    private int elemSize;
    private OperandDefinitions.OperandType opType;

    public OperandFormat(bool uByteText, bool uInt16Text, bool isArray, int indent,
        int components, int elemSize, OperandDefinitions.OperandType opType)
    {
        Set(uByteText, uInt16Text, isArray, indent, components, elemSize, opType);
    }

    public void Set(bool uByteText, bool uInt16Text, bool isArray, int indent,
        int components, int elemSize, OperandDefinitions.OperandType opType)
    {
        this.uByteText = uByteText;
        this.uInt16Text = uInt16Text;
        this.isArray = isArray;
        this.indent = indent;
        this.components = components;
        this.elemSize = elemSize;
        this.opType = opType;
    }

    public void Get(ref bool uByteText, ref bool uInt16Text, ref bool isArray, ref int indent,
        ref int components, ref int elemSize, ref OperandDefinitions.OperandType opType)
    {
        uByteText = this.uByteText;
        uInt16Text = this.uInt16Text;
        isArray = this.isArray;
        indent = this.indent;
        components = this.components;
        elemSize = this.elemSize;
        opType = this.opType;
    }

    public int GetIndent()
    {
        return indent;
    }
}
