/*
 * Key derivation and symmetric encryption; the key from DeriveKey is what EncryptData and
 * DecryptData take.
 */
namespace SelvaRen.Shared.Services
{
    public interface ICryptoService
    {
        byte[] DeriveKey(string text, byte[] salt, int iterations);

        byte[] EncryptData(string data, byte[] key);

        string DecryptData(byte[] data, byte[] key);
    }
}
