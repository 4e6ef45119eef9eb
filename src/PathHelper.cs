using System.IO;

/// <summary>File path helpers.</summary>
internal static class PathHelper
{
    /// <summary>Splits a path into its folder and its file name.</summary>
    public static void SplitPath(string path, ref string folder, ref string file)
    {
        // Folder is never null; a null result becomes an empty string.
        folder = Path.GetDirectoryName(path) ?? string.Empty;
        file = Path.GetFileName(path);
    }
}
