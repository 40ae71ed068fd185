/*
 * Read-only settings: a data file name, an application folder name, and two integers for key
 * derivation and salt length.
 */
namespace SelvaRen.Rules.Configuration
{
    public interface IApiConfiguration
    {
        string DataFileName { get; }
        int KeyDerivationIterations { get; }
        int MinimumSaltLength { get; }
        string ApplicationFolderName { get; }
    }
}
