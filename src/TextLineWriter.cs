using System.IO;

internal static class TextLineWriter
{
    public static void WriteLine(BinaryWriter writer, int index, int value)
    {
        if (index < ItemCatalog.to())
        {
            string line;

            ItemCatalog.ItemKind kind = ItemCatalog.blc(index);
            string name = ItemCatalog.to(index);
            string valueText = TextFormatter.up(value);

            if (kind == ItemCatalog.ItemKind.Command)
            {
                line = StringTable.zy(-207251765) + name + StringTable.zy(-207251775);
            }
            else
            {
                line = StringTable.zy(-207251765) + valueText + StringTable.zy(-207255239) +
                    name + StringTable.zy(-207322369);
            }

            writer.Write(line.ToCharArray(), 0, line.Length);
        }
    }
}
