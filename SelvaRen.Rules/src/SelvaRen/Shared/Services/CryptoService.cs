using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SelvaRen.Shared.Services
{
    /// <summary>
    /// A 256-bit key derived with PBKDF2 (SHA-256); data encrypted with AES under a fresh IV that
    /// is kept in front of the cipher text.
    /// </summary>
    public class CryptoService : ICryptoService
    {
        private const int KeySize = 32;

        public byte[] DeriveKey(string text, byte[] salt, int iterations) =>
            Rfc2898DeriveBytes.Pbkdf2(text, salt, iterations, HashAlgorithmName.SHA256, KeySize);

        public byte[] EncryptData(string data, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            aes.GenerateIV();
            var cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(data), aes.IV);
            using var output = new MemoryStream();
            output.Write(aes.IV);
            output.Write(cipherText);
            return output.ToArray();
        }

        public string DecryptData(byte[] data, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            var ivLength = aes.BlockSize / 8;
            var plainText = aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength));
            return Encoding.UTF8.GetString(plainText);
        }
    }
}
