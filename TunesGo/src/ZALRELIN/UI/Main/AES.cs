using System;
using System.Security.Cryptography;
using System.Text;

namespace ZALRELIN.UI.Main
{
    /// <summary>
    /// Keeps the trial counters unreadable in their file: AES of the UTF-8 text, written as
    /// Base64. Text that does not decrypt reads as empty.
    /// </summary>
    public static class AES
    {
        // The counters' own key and IV, derived from a fixed phrase.
        private static readonly byte[] key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("TryUsePrinciple"));
        private static readonly byte[] iv = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("TryUsePrinciple"));

        public static string AESEncrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string AESDecrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            try
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
