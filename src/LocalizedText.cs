using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
internal sealed class LocalizedText
{
    private static ResourceManager resourceManager;
    private static CultureInfo culture;

    internal LocalizedText()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(resourceManager, null))
        {
            ResourceManager manager = new ResourceManager(StringTable.GetString(-207279363), typeof(LocalizedText).Assembly);
            resourceManager = manager;
        }
        return resourceManager;
    }

    internal static CultureInfo GetCulture()
    {
        return culture;
    }

    internal static void SetCulture(CultureInfo value)
    {
        culture = value;
    }
}
