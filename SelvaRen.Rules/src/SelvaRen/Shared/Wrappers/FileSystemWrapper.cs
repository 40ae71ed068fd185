/*
 * Passes each call straight to System.IO's Path, Directory or File, with no added logic.
 */
using System.IO;

namespace SelvaRen.Shared.Wrappers
{
    public class FileSystemWrapper : IFileSystemWrapper
    {
        public string Combine(params string[] paths) => Path.Combine(paths);

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders and does nothing if
        /// the folder already exists.
        /// </summary>
        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public bool Exists(string path) => File.Exists(path);

        public void Delete(string path) => File.Delete(path);

        public byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);

        public void WriteAllBytes(string path, byte[] bytes) => File.WriteAllBytes(path, bytes);
    }
}
