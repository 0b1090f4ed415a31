using System;
using System.Security.Cryptography;
using System.Text;

namespace ModelsSharedProject.Security
{
    /// <summary>
    /// Turns values the app keeps in its local database into unreadable text and back: AES with a
    /// new random IV for each value, the IV stored in front of the cipher text, all as Base64.
    /// </summary>
    public static class Operations
    {
        private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("ModelsSharedProject.Security.Operations"));

        public static string Encrypt(string plainText)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            aes.GenerateIV();
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);

            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }

        public static string Decrypt(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);

            using var aes = Aes.Create();
            aes.Key = Key;
            int ivLength = aes.BlockSize / 8;
            byte[] plain = aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength));
            return Encoding.UTF8.GetString(plain);
        }
    }
}
