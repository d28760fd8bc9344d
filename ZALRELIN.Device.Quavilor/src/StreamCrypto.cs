/*
 * Reads and writes a file made of an XML-serialized HeaderData followed by a body. Both parts are
 * cut into 256-byte plaintext chunks, and each chunk is encrypted on its own with Rijndael under
 * the same key and IV, giving 272 bytes with PKCS7 padding. SaveToFileStream pads the last header
 * chunk with spaces and the last body chunk with zeros. Initialize parses the header into _header,
 * and the LoadStream methods skip the header blocks and decrypt the body, trimming filler from the
 * final block. When padded decryption throws a CryptographicException, the NoPadding methods read
 * again with padding turned off and trim a different set of filler bytes.
 */
using System;
using System.Linq; 
using System.Text;
using System.Reflection;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
 
 
namespace ZALRELIN.Device.Quavilor 
{  
    [Obfuscation]
    public class StreamCrypto   
    {  
        #region Constants 
        /// <summary>
        /// The ASCII bytes of these strings become the key and IV, so their lengths must be a valid
        /// Rijndael key size (16, 24 or 32) and the 16-byte default block size.
        /// </summary>
        const string _rgbKey = "REPLACE_WITH_32_BYTE_AES_KEY____";
        const string _rgbIV = "REPLACE_WITH_IV_";
        #endregion 

        #region Variables 
        private string _filePath; 
        /// <summary>
        /// Owned by this object: LoadStream() replaces it and Close disposes it, so a stream
        /// returned earlier can't be used after either call.
        /// </summary>
        private MemoryStream _memoryStream;  
        private byte[] _key; 
        private byte[] _iv;
        /// <summary>
        /// Shared 272-byte buffer that Initialize, GetXMLWithNoPadding and the file-stream loaders
        /// read blocks into.
        /// </summary>
        private byte[] _byteArray = null; 
        private HeaderData _header = new HeaderData();

        #endregion 

        public StreamCrypto(string filePath) 
        { 
            _filePath = filePath; 
            _key = Encoding.ASCII.GetBytes(_rgbKey); 
            _iv = Encoding.ASCII.GetBytes(_rgbIV);
            // One encrypted chunk is 272 bytes: 256 plaintext bytes plus a full 16-byte PKCS7
            // padding block.
            _byteArray = new byte[272];
        } 

        public void Initialize() 
        { 
            FileStream inStream = null; 
            MemoryStream headStream = new MemoryStream(); 
            try
            { 
	            // Get the header part of MED file and load header infomration.
                inStream = File.OpenRead(_filePath); 
                UTF8Encoding u8 = new UTF8Encoding(); 
                string tempHeader = string.Empty;

	            // Load header Information
                while (inStream.Read(_byteArray, 0, 272) == 272) 
                {
                    byte[] tempArray = Decrypt(_byteArray, _key, _iv); 
                    // The trailing spaces go into headStream as well, and the XML reader accepts
                    // whitespace after the root element.
                    headStream.Write(tempArray, 0, tempArray.Length); 

                    tempHeader += u8.GetString(tempArray); 
                    if (tempArray[255] == 32 && 
                        tempArray[254] == 32 && 
                        tempHeader.IndexOf("</HeaderData>") != -1)
                    { 
                        break; 
                    } 
                } 

                try 
                { 
                    headStream.Seek(0, SeekOrigin.Begin); 
                    // The serializer first tries one default namespace and, on
                    // InvalidOperationException, a second one, so headers written under either
                    // namespace load.
                    XmlSerializer deseralzer = new XmlSerializer(typeof(HeaderData), "Kies.Common.Data"); 
                    XmlReader reader = XmlReader.Create(headStream); 
                    _header = (HeaderData)deseralzer.Deserialize(reader); 
                } 
                catch (InvalidOperationException)
                { 
                    // The failed attempt has consumed the stream, so it must be rewound before the
                    // second try.
                    headStream.Seek(0, SeekOrigin.Begin);
                    XmlSerializer deseralzer = new XmlSerializer(typeof(HeaderData), "MSC.Thunder.Common.Util"); 
                    XmlReader reader = XmlReader.Create(headStream); 

                    _header = (HeaderData)deseralzer.Deserialize(reader); 
                }

            } 
            catch (Exception crytoEx) 
            { 
                // rijndael Padding mode does't true.
                if(crytoEx is CryptographicException)
                    GetXMLWithNoPadding(_filePath);
                // A header that is not XML leaves the header empty (a plain file); a file that
                // cannot be read is passed on to the caller as a failed load.
                else if (!(crytoEx is InvalidOperationException))
                    throw;
            } 
            finally 
            { 
                if (inStream != null) 
                    inStream.Close(); 
                if (headStream != null) 
                    headStream.Close(); 
            }
        }
        
        /// <summary>
        /// Runs the same header scan as Initialize with padding off, so each 272-byte block
        /// decrypts to 272 bytes whose last 16 are the former padding block.
        /// </summary>
        private void GetXMLWithNoPadding(string filePath)
        {
            FileStream inStream = null;
            MemoryStream headStream = new MemoryStream();
            try
            {
                // Get the header part of MED file and load header infomration.
                inStream = File.OpenRead(_filePath);
                UTF8Encoding u8 = new UTF8Encoding();
                string tempHeader = string.Empty;

                FileInfo fi = new FileInfo(_filePath);
                long outStreamPos = 0;
                long encryptedFileSize;
                // Rounds the file length up to a multiple of 16; for example 1000 becomes 1008 and
                // 1008 stays 1008.
                if (fi.Length % 16 > 0)
                {
                    encryptedFileSize = (fi.Length / 16 + 1) * 16;
                }
                else
                {
                    encryptedFileSize = fi.Length;
                }

                // Load header Information
                while (inStream.Read(_byteArray, 0, 272) == 272)
                {
                    int writabledata = (int)((encryptedFileSize - outStreamPos) > 272 ? 272 : encryptedFileSize - outStreamPos);
                    byte[] tempArray = DecryptWithNoPadding(_byteArray, _key, _iv);
                    outStreamPos += writabledata;
                    // Two bytes of value 32 or two of value 16 at positions 254 and 255 mark a
                    // candidate last header block. Its text is then cut right after the closing
                    // tag, whose length is 13: a tag starting at index 200 keeps 213 bytes.
                    if ((tempArray[255] == 32 && tempArray[254] == 32) || (tempArray[255] == 16 && tempArray[254] == 16))
                    {
                        int headerStart = u8.GetString(tempArray).IndexOf("</HeaderData>");
                        // A marked block without the closing tag adds nothing to tempHeader or
                        // headStream, and the scan moves on.
                        if (headerStart < 0)
                            continue;
                        int headerlength = headerStart + 13;
                        tempHeader += u8.GetString(tempArray, 0, headerlength);
                        headStream.Write(tempArray, 0, headerlength);
                        break;
                    }
                    else
                    {
                        // Other blocks drop their last 16 bytes, the padding block, and keep the
                        // 256 plaintext bytes.
                        int writablesize = tempArray.Length - 16;

                        tempHeader += u8.GetString(tempArray, 0, writablesize);
                        headStream.Write(tempArray, 0, writablesize);
                    }
                }

                try
                {
                    headStream.Seek(0, SeekOrigin.Begin);
                    XmlSerializer deseralzer = new XmlSerializer(typeof(HeaderData), "Kies.Common.Data");
                    XmlReader reader = XmlReader.Create(headStream);
                    _header = (HeaderData)deseralzer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    headStream.Seek(0, SeekOrigin.Begin);
                    XmlSerializer deseralzer = new XmlSerializer(typeof(HeaderData), "MSC.Thunder.Common.Util");
                    XmlReader reader = XmlReader.Create(headStream);

                    _header = (HeaderData)deseralzer.Deserialize(reader);
                }
                
            }
            catch (Exception crytoEx)
            {
                // Any error here is logged and swallowed, and _header is assigned only on a
                // successful parse, so Initialize still returns normally.
                Log(crytoEx.ToString());
            }
            finally
            {
                if (inStream != null) 
                    inStream.Close();
                if (headStream != null) 
                    headStream.Close();
            }
        }
        
        /// <summary>
        /// Each method opens and closes its own file handles, so only the memory stream from
        /// LoadStream() stays open between calls.
        /// </summary>
        public void Close() 
        { 
            if (_memoryStream != null) 
            { 
                _memoryStream.Close(); 
                _memoryStream = null; 
            } 
        }

        public void SetHeaderData(HeaderData header) { _header = header; }
        
        /// <summary>
        /// Changes fields on the current _header object, which may be an instance passed to
        /// SetHeaderData(HeaderData), so that caller's object changes too.
        /// </summary>
        public void SetHeaderData(string version, string password) 
        { 
            _header.version = version; 
            _header.password = password; 
        } 

        public HeaderData GetHeaderData() { return _header; } 
        public void GetHeaderData(ref string version, ref string password) 
        { 
            version = _header.version; 
            password = _header.password; 
        } 
        #region Encrypt/Descrypt 

        /// <summary>
        /// Uses the Rijndael defaults, which are CBC, PKCS7 and a 128-bit block, so a 256-byte
        /// input gives 272 bytes of output.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv) 
        { 
            using (Rijndael rijndael = Rijndael.Create()) 
            { 
                using (ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv)) 
                { 
                    return Crypt(data, key, iv, encryptor); 
                } 
            } 
        } 
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv) 
        { 
            using (Rijndael rijndael = Rijndael.Create()) 
            { 
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv)) 
                { 
                    return Crypt(data, key, iv, decryptor); 
                } 
            } 
        } 
        /// <summary>
        /// Disposing the CryptoStream flushes the final padded block, so ToArray has to run after
        /// the using block ends.
        /// </summary>
        private static byte[] Crypt(byte[] data, byte[] key, byte[] iv, ICryptoTransform cryptor) 
        { 
            MemoryStream memStream = new MemoryStream(); 
            using (Stream stream = new CryptoStream(memStream, cryptor, CryptoStreamMode.Write)) 
            { 
                stream.Write(data, 0, data.Length); 
            } 
            return memStream.ToArray(); 
        }
        /// <summary>
        /// Without padding the output length equals the input length, so the input must be a
        /// multiple of 16, and a 272-byte block yields 272 bytes.
        /// </summary>
        public static byte[] DecryptWithNoPadding(byte[] data, byte[] key, byte[] iv)
        {
            using (Rijndael rijndael = Rijndael.Create())
            {
                rijndael.Padding = PaddingMode.None;
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv))
                {
                    return Crypt(data, key, iv, decryptor);
                }
            }
        }
        #endregion 

        /// <summary>
        /// Creates or overwrites the file, returns false on any exception and true once both parts
        /// are written.
        /// </summary>
        public bool SaveToFileStream(HeaderData header, System.IO.Stream inputMemStream) 
        { 
            Int32 size = 0; 
            Byte[] Data = new byte[256]; 
            FileStream fstream = null; 
            MemoryStream wmstream = null; 
            try 
            { 
                fstream = File.Create(_filePath); 
                Log(string.Format("{0} is opened", _filePath)); 
 
                wmstream = new MemoryStream(); 
                XmlSerializer xz = new XmlSerializer(typeof(HeaderData), "Kies.Common.Data"); 
                XmlWriter writer = XmlWriter.Create(wmstream, new XmlWriterSettings { CheckCharacters = false }); 
                xz.Serialize(writer, header);

                wmstream.Seek(0, SeekOrigin.Begin); 
                Int32 loadDataSize = 0; 
                // Full chunks are encrypted as they are read; the first short read ends the loop
                // and leaves its bytes at the start of Data. A header whose length is a multiple
                // of 256 ends with a read of 0, so the next step writes a chunk made only of
                // spaces.
                while (true) 
                { 
                    loadDataSize = wmstream.Read(Data, 0, 256); 
                    size += loadDataSize; 
                    if (loadDataSize != 256) 
                        break; 

                    byte[] outArray = Encrypt(Data, _key, _iv); 
                    fstream.Write(outArray, 0, outArray.Length); 
                } 

                // The space filler puts 32 at the end of the last header chunk, which the readers
                // use to find where the header ends.
                for (Int32 i = loadDataSize; i < 256; i++) 
                    Data[i] = 32; // space 
                byte[] outArray1 = Encrypt(Data, _key, _iv); 
                fstream.Write(outArray1, 0, outArray1.Length); 
                wmstream.Close(); 
                 

                // The body is always read from position 0, whatever the stream's current position.
                inputMemStream.Seek(0, SeekOrigin.Begin); 
                while (true) 
                { 
                    loadDataSize = inputMemStream.Read(Data, 0, 256); 
                    size += loadDataSize; 
                    if (loadDataSize != 256) 
                        break; 

                    byte[] outArray = Encrypt(Data, _key, _iv); 
                    fstream.Write(outArray, 0, outArray.Length); 
                } 
                // Zero filler marks the end of the body, and a full zero block is still written
                // when the remainder is empty. Example: a 600-byte body gives two full chunks,
                // then 88 bytes followed by 168 zeros.
                Array.Clear(Data, loadDataSize, Data.Length - loadDataSize); 

                byte[] outArray2 = Encrypt(Data, _key, _iv); 
                fstream.Write(outArray2, 0, outArray2.Length); 
                fstream.Flush(); 

                Log(string.Format("{0} is closed.", _filePath)); 
            } 
            catch 
            { 
                return false; 
            } 
            finally 
            { 
                if (wmstream != null) 
                    wmstream.Close(); 
                if (fstream != null) 
                    fstream.Close();
            }
            return true;
        } 

        /// <summary>
        /// Returns the owned _memoryStream rewound to 0. On an error it logs the exception and
        /// returns what was decrypted so far, without rewinding.
        /// </summary>
        public MemoryStream LoadStream() 
        { 
            byte[] tempArray = new byte[272];

            if (_memoryStream != null)
                _memoryStream.Close();

            _memoryStream = new MemoryStream();
            FileStream inStream = null;
            try
            {
                inStream = File.OpenRead(_filePath);
                Int32 read = inStream.Read(tempArray, 0, 272);

                UTF8Encoding u8 = new UTF8Encoding();
                string tempHeader = string.Empty;
                // Skips the header blocks with the same end test as Initialize, keeping none of
                // their bytes.
                while (read == 272)
                {
                    byte[] temp = Decrypt(tempArray, _key, _iv);
                    tempHeader += u8.GetString(temp);

                    if (temp[255] == 32 && temp[254] == 32 && tempHeader.IndexOf("</HeaderData>") != -1)
                        break;
                    read = inStream.Read(tempArray, 0, 272);
                }

                while (true)
                {
                    read = inStream.Read(tempArray, 0, 272);
                    if (read == 0)
                        break;
                    // A partial read ends the loop, leaving the new bytes at the start of
                    // tempArray and the previous block's bytes after them.
                    if (read != 272)
                        break;

                    byte[] outArray = Decrypt(tempArray, _key, _iv);
                    _memoryStream.Write(outArray, 0, outArray.Length);
                }
                if (read != 0)
                {
                    int paddingSize = 0;
                    byte[] outArray1 = Decrypt(tempArray, _key, _iv);
                    // paddingSize counts every zero byte in the decrypted block, and that many
                    // bytes are cut from its end. For 88 data bytes with no zeros followed by 168
                    // zero bytes, it counts 168 and keeps 88.
                    for (int i = 0; i < outArray1.Length; i++)
                    {
                        if (outArray1[outArray1.Length - i - 1] == 0)
                            paddingSize++;
                    }
                    _memoryStream.Write(outArray1, 0, outArray1.Length - paddingSize);
                }

                inStream.Close();
                _memoryStream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception crytoEx)
            {
                Log(crytoEx.ToString());
                if (inStream != null)
                    inStream.Close();
            }
            return _memoryStream; 
        } 

        /// <summary>
        /// Writes the decrypted body into the caller's stream from its current position, then
        /// flushes it and rewinds it to 0. On a CryptographicException it retries with padding off;
        /// other errors are logged and return false.
        /// </summary>
        public bool LoadStream(FileStream outFileStream) 
        { 
            FileStream inStream = null; 
            UTF8Encoding u8 = null; 
            try 
            { 
                inStream = File.OpenRead(_filePath); 
 
                u8 = new UTF8Encoding(); 
                string temp = string.Empty; 
                while (inStream.Read(_byteArray, 0, 272) == 272) 
                { 
                    byte[] temp_array = Decrypt(_byteArray, _key, _iv); 
                    temp += u8.GetString(temp_array); 
                  
                    if (temp_array[255] == 32 && 
                        temp_array[254] == 32 && 
                        temp.IndexOf("</HeaderData>") != -1) 
                        break; 
                } 

                int decryptLen;
                while ((decryptLen = inStream.Read(_byteArray, 0, 272)) == 272) 
                { 
                    byte[] outArray = Decrypt(_byteArray, _key, _iv); 
                    outFileStream.Write(outArray, 0, outArray.Length); 
                }
                // A final read shorter than 272 bytes is decrypted using the whole buffer, and the
                // output stops at the last nonzero byte, so a block of only zeros writes nothing.
                if (decryptLen > 0)
                {
                    byte[] outArray = Decrypt(_byteArray, _key, _iv);
                    for (int i = outArray.Length - 1; i >= 0; i--)
                    {
                        if (outArray[i] != 0)
                        {
                            outFileStream.Write(outArray, 0, i + 1);
                            break;
                        }
                    }
                }
                outFileStream.Flush(); 
                outFileStream.Seek(0, SeekOrigin.Begin); 
            }
            catch (Exception crytoEx)
            {
                if (crytoEx is CryptographicException)
                    return LoadStreamWithNoPadding(outFileStream);
                Log(crytoEx.ToString());
                return false;
            }
            finally
            {
                if (inStream != null) 
                    inStream.Close();
            }
            return true;
        }
        
        private bool LoadStreamWithNoPadding(FileStream outFileStream) 
        { 
            FileStream inStream = null; 
            try 
            {
                inStream = File.OpenRead(_filePath);
                long fileSize = inStream.Length;
                long encodeLength;
                // Rounds the file size up to a multiple of 16, the same way GetXMLWithNoPadding
                // does.
                if (fileSize % 16 > 0)
                {
                    encodeLength = (fileSize / 16 + 1) * 16;
                }
                else
                {
                    encodeLength = fileSize;
                }

                long readSize = 0; 
                UTF8Encoding u8 = new UTF8Encoding(); 
                string temp = string.Empty; 
                while (inStream.Read(_byteArray, 0, 272) == 272) 
                { 
                    readSize += 272; 
                    byte[] temp_array = DecryptWithNoPadding(_byteArray, _key, _iv); 
                    temp += u8.GetString(temp_array);

                  
                    if ((temp_array[255] == 32 && temp_array[254] == 32 ||
                        temp_array[255] == 16 && temp_array[254] == 16) && 
                        temp.IndexOf("</HeaderData>") != -1) 
                        break; 
                } 

                int decryptLen;
                while ((decryptLen = inStream.Read(_byteArray, 0, 272)) == 272)
                {
                    // readSize advances by the smaller of 272 and the bytes left in the rounded
                    // length.
                    int writeDataSize = (int)((encodeLength - readSize) > 272 ? 272 : encodeLength - readSize);
                    readSize += writeDataSize;
                    // Set to 256 so that only the plaintext part of each block is written and the
                    // final trim scans just those bytes.
                    decryptLen = 256;
                    // A block is written only while more than 256 bytes of the rounded length lie
                    // past it; otherwise the block is left for the trim below. Example: a
                    // 1088-byte file with a one-block header brings readSize to 544 and then 816,
                    // and both blocks are written; at 1088 the loop stops.
                    if (encodeLength > readSize + 256)
                    {
                        byte[] outArray = DecryptWithNoPadding(_byteArray, _key, _iv);
                        outFileStream.Write(outArray, 0, decryptLen);
                    }
                    else
                    {
                        break;
                    }
                }
                if (decryptLen > 0)
                {
                    byte[] outArray = DecryptWithNoPadding(_byteArray, _key, _iv);
                    // Trailing bytes of value 16 or 32 are trimmed from the last block's 256
                    // plaintext bytes, so a block made only of those bytes writes nothing.
                    for (int i = decryptLen - 1; i >= 0; i--)
                    {
                        if (outArray[i] != 16  && outArray[i] != 32)
                        {
                            outFileStream.Write(outArray, 0, i + 1);
                            break;
                        }
                    }
                }
                outFileStream.Seek(0, SeekOrigin.Begin); 
            }
            catch (Exception crytoEx)
            {
                Log(crytoEx.ToString());
                return false;
            }
            finally
            {
                if (inStream != null) 
                    inStream.Close();
            }
            return true;
        }

        /// <summary>
        /// Messages go only to standard output.
        /// </summary>
        protected void Log(string msg) 
        {
            Console.WriteLine(msg); 
        }
    } 
}
