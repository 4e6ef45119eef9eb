/*
 * Writes one text line for a catalog entry, built from StringTable pieces, into a binary writer.
 */
using System.IO;

internal static class TextLineWriter
{
    public static void WriteLine(BinaryWriter writer, int entityIndex, int locationIndex)
    {
        // An index at or above the catalog count writes nothing. Command entries omit the
        // location; other entries put it before the entity.
        if (entityIndex < ItemCatalog.GetCount())
        {
            string line;

            ItemCatalog.ItemKind kind = ItemCatalog.GetKind(entityIndex);
            string entity = ItemCatalog.GetValue(entityIndex);
            string location = TextFormatter.GetValue(locationIndex);

            if (kind == ItemCatalog.ItemKind.Command)
            {
                line = StringTable.GetString(-207251765) + entity + StringTable.GetString(-207251775);
            }
            else
            {
                line = StringTable.GetString(-207251765) + location + StringTable.GetString(-207255239) +
                    entity + StringTable.GetString(-207322369);
            }

            // The line is written as characters, so the writer's encoding decides the bytes.
            writer.Write(line.ToCharArray(), 0, line.Length);
        }
    }
}
