using System.IO;

/// <summary>Writes a single formatted entry line.</summary>
internal static class LabelWriter
{
    /// <summary>Writes the line for a PJL readback command, using either the
    /// INFO categories or the variables for the second part.</summary>
    /// <param name="writer">The stream to write to.</param>
    /// <param name="command">The command; nothing is written for
    /// None.</param>
    /// <param name="categoryIndex">The index into the INFO categories.</param>
    /// <param name="variableIndex">The index into the variables.</param>
    public static void WriteEntryLine(BinaryWriter writer, TextHelper.ReadbackCommand command, int categoryIndex, int variableIndex)
    {
        // Nothing is written for None.
        if (command != TextHelper.ReadbackCommand.None)
        {
            string line;
            TextHelper.ArgumentKind argumentKind = TextHelper.GetArgumentKind(command);
            string commandName = TextHelper.GetName(command);
            string categoryName;
            PjlVariableTable.Personality personality;
            string variableName, personalityPrefix;
            // Indexed commands take their second part from the INFO categories. All other commands
            // take it from the variables.
            if (argumentKind == TextHelper.ArgumentKind.Indexed)
            {
                // Only the upper bound is checked. If the category is out of range, nothing is
                // written, and the variable branch is not tried either.
                if (categoryIndex < LookupTable.GetEntryCount())
                {
                    categoryName = LookupTable.GetEntryName(categoryIndex);
                    line = StringTable.GetString(-207255499) + commandName + StringTable.GetString(-207320673) + categoryName + StringTable.GetString(-207255430);
                    writer.Write(line.ToCharArray(), 0, line.Length);
                    return;
                }
            }
            else if (variableIndex < PjlVariableTable.GetCount())
            {
                variableName = PjlVariableTable.GetName(variableIndex);
                personality = PjlVariableTable.GetPersonality(variableIndex);
                if (personality == PjlVariableTable.Personality.Primary)
                {
                    personalityPrefix = StringTable.GetString(-207255448);
                }
                else if (personality == PjlVariableTable.Personality.Secondary)
                {
                    personalityPrefix = StringTable.GetString(-207255457);
                }
                else if (personality == PjlVariableTable.Personality.Tertiary)
                {
                    personalityPrefix = StringTable.GetString(-207255486);
                }
                else
                {
                    // Variables with any other personality get no prefix.
                    personalityPrefix = string.Empty;
                }

                line = StringTable.GetString(-207255499) + commandName + StringTable.GetString(-207320673) + personalityPrefix + variableName + StringTable.GetString(-207255430);
                writer.Write(line.ToCharArray(), 0, line.Length);
            }
        }
    }
}
