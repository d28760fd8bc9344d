using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZALRELIN.Common
{
    /// <summary>Hashes as hex strings, lower case unless <c>upperCase</c> is set.</summary>
    public static class HashHelper
    {
        public static string ComputeMD5(string text, Encoding encoding, bool upperCase)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ByteArrayHelper.ToHexString(md5.ComputeHash(encoding.GetBytes(text)), upperCase);
            }
        }

        public static string ComputeSHA1(string text, Encoding encoding, bool upperCase)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return ByteArrayHelper.ToHexString(sha1.ComputeHash(encoding.GetBytes(text)), upperCase);
            }
        }

        public static string ComputeFileSHA1(string path, bool upperCase)
        {
            using (SHA1 sha1 = SHA1.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                return ByteArrayHelper.ToHexString(sha1.ComputeHash(stream), upperCase);
            }
        }
    }
}
