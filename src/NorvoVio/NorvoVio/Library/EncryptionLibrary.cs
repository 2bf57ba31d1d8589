using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NorvoVio.Library
{
    /// <summary>
    /// AES keyed from the key text. The IV comes from the key too, so the same text and key
    /// always give the same cipher text (login compares cipher texts in SQL).
    /// </summary>
    public static class EncryptionLibrary
    {
        public static string EncryptText(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string DecryptText(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            return aes;
        }
    }
}
