using System.IO;
using System.Text.Json;
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Adapters;

namespace SelvaRen.Tests
{
    /// <summary>
    /// Writes design files in the MicroStation stand-in's JSON format and opens them the way the
    /// host does.
    /// </summary>
    internal static class DesignFiles
    {
        public static string Write(object design, string folder = null)
        {
            folder ??= Directory.CreateTempSubdirectory("selvaren").FullName;
            var path = Path.Combine(folder, "design.dgn");
            File.WriteAllText(path, JsonSerializer.Serialize(design));
            return path;
        }

        public static DgnFileAdapter Open(string path)
        {
            var dgnFile = DgnFile.Create(DgnDocument.CreateForLocalFile(path), DgnFileOpenMode.ReadOnly);
            dgnFile.LoadDgnFile(out _);
            return new DgnFileAdapter(dgnFile);
        }

        public static DgnFileAdapter Create(object design) => Open(Write(design));
    }
}
