// Stand-in for the native wadecrypt12 library (WhatsApp crypt12/crypt14 backup decryption): it holds no decryption and reports every backup as not decrypted.
using System.IO;

namespace wadecrypt12
{
    public static class NativeMethods
    {
        /// <summary>1 when the key file is missing, else 2 (the backup is not decrypted); no file is written.</summary>
        public static int iDecryptwc(string inFile, string decryptoutfile, string keyfile)
        {
            return File.Exists(keyfile) ? 2 : 1;
        }

        public static int iDecrypt14wc(string inFile, string decryptoutfile, string keyfile)
        {
            return iDecryptwc(inFile, decryptoutfile, keyfile);
        }
    }
}
