/*
 * Supplies fixed settings: a data file name, an iteration count and a minimum salt length for key
 * derivation, and an application folder name.
 */
namespace SelvaRen.Rules.Configuration
{
    public class ApiConfiguration : IApiConfiguration
    {
        public string DataFileName => "cloud_settings.dat";
        public int KeyDerivationIterations => 10_000;
        public int MinimumSaltLength => 8;
        public string ApplicationFolderName => "SelvaRen";
    }
}
