/*
 * Contract for a CAD file that exposes a path and a file-type label.
 */
namespace SelvaRen.Microstation.Interfaces
{
    public interface ICADFile
    {
        string FilePath { get; }
        string FileType { get; }
    }
}
