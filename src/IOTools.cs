using System.IO;

public static class IOTools
{
    // Writes the file, creating its folder first.
    public static void WriteString(string path, string content)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
    }
}
