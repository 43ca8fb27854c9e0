using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Valreno.T4RDock.Models.Helper
{
    /// <summary>
    /// Reads the codes that the vendor API sends encrypted: Base64 of a 16-byte IV followed by
    /// the AES-256-CBC cipher text, keyed with the SHA-256 of the dock's shared phrase.
    /// </summary>
    public static class EncryptionDecryptionProvider
    {
        private const string SharedPhrase = "Valreno.T4RDock";

        /// <summary>
        /// Throws FormatException for text that is not Base64, and CryptographicException where the
        /// key or padding does not fit. Fewer than 16 decoded bytes makes the count below negative,
        /// and that throws too.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                // SHA-256 gives 32 bytes, the key size AES-256 needs.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(SharedPhrase));
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    // The cipher text starts right after the 16 IV bytes.
                    byte[] plain = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
