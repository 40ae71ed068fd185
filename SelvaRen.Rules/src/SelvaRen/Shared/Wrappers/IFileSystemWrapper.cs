/*
 * File and path operations: combining paths, creating a folder, and checking, deleting, reading
 * and writing files as bytes.
 */
namespace SelvaRen.Shared.Wrappers
{
    public interface IFileSystemWrapper
    {
        string Combine(params string[] paths);

        void CreateDirectory(string path);

        bool Exists(string path);

        void Delete(string path);

        byte[] ReadAllBytes(string path);

        void WriteAllBytes(string path, byte[] bytes);
    }
}
