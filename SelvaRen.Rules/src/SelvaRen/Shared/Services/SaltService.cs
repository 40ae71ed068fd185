using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SelvaRen.Shared.Services
{
    /// <summary>
    /// A salt computed from the input, the same every time, so a key derived with it can be
    /// derived again to read what it encrypted.
    /// </summary>
    public class SaltService : ISaltService
    {
        public byte[] GenerateSalt(string input, int minimumLength)
        {
            var salt = SHA256.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
            while (salt.Length < minimumLength)
            {
                salt = salt.Concat(SHA256.HashData(salt)).ToArray();
            }

            return salt;
        }
    }
}
