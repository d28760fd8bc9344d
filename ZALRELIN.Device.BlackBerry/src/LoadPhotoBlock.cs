/*
 * Parses one file record from a byte buffer into a FileRecord once the base class has read the
 * block header and set TotalRecordLength. Fields are walked as [2-byte length][1-byte type][data].
 * Type 1 gives the device path, 3 a 32-bit size and 5 a path-type string. Type 7 gives either an
 * 8-byte body length or, with length -1, the body itself, which is written to a file under the
 * transfer cache. ParseBlock returns the offset where it stopped, and Data exposes the record it
 * built.
 */
namespace ZALRELIN.Device.BlackBerry
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using ZALRELIN.Configuration;
    using ZALRELIN.Device.BlackBerry.Serialization;

    /// <summary>
    /// 相片数据块操作类
    /// </summary>
    internal class LoadPhotoBlock<T> : BaseLoadBlock<T> where T : class
    {
        /// <summary>
        /// 图片内容
        /// </summary>
        private FileRecord fileContent;


        /// <summary>
        /// 构造函数
        /// </summary>
        public LoadPhotoBlock(string databaseName)
            : base(databaseName)
        {
        }

        #region 内容解析

        /// <summary>
        /// 内容解析
        /// </summary>
        /// <param name="datas">数据源</param>
        /// <param name="start">开始Start</param>
        public override int ParseBlock(byte[] datas, int start)
        {
            try
            {
                start = base.ParseBlock(datas, start);

                // tLength starts at 7 for the header bytes; the loop stops once it reaches
                // TotalRecordLength.
                int tLength = 7;
                //详细数据长度,这里最少含1条记录
                int length;
                // Stays 0 until a type 7 field with a positive length is read, so a body field
                // that comes earlier writes an empty file.
                long FileLength = 0;
                // A fresh record on each call, so Data holds only the fields read by this call.
                fileContent = new FileRecord();
                while (tLength < this.TotalRecordLength)
                {
                    // Read as a signed 16-bit value, so the bytes FF FF give -1, the body marker
                    // tested under type 7.
                    length = BitConverter.ToInt16(datas, start);
                    start += 2;
                    byte operatorType = datas[start];
                    start += 1;

                    switch (operatorType)
                    {
                        case 1:
                            // Strips NUL padding from both ends of the path.
                            fileContent.Path = System.Text.Encoding.UTF8.GetString(datas, start, length).Trim(new char[] { (char)00 });
                            break;
                        case 3:
                            // Always reads 4 bytes, whatever the field length is; a later type 7
                            // body overwrites this Size with FileLength.
                            fileContent.Size = BitConverter.ToInt32(datas, start);
                            break;
                        case 5:
                            // Unlike Path, this string keeps any NUL padding.
                            fileContent.PathType = System.Text.Encoding.UTF8.GetString(datas, start, length);
                            break;
                        case 7:
                            // For type 7, a length of -1 marks the inline file body. Its size
                            // comes from FileLength, set earlier by a type 7 field whose length is
                            // positive.
                            if (length == -1)
                            {
                                // The file body must fit in the bytes left after start; otherwise
                                // parsing stops here.
                                if (FileLength < 0 || start < 0 || start > datas.Length || FileLength > datas.Length - start)
                                {
                                    return start;
                                }
                                // Without a path the body is not written, but the offset steps
                                // below still skip over it.
                                if (!string.IsNullOrEmpty(fileContent.Path))
                                {
                                    // Each file is written to its own new folder, so two files
                                    // with the same name do not overwrite each other.
                                    string tempPath = System.IO.PathUtils.Combine(BaseConfig.Instance.WorkingDirectory.TransferCachePath, "BlackBerryFile", Guid.NewGuid().ToString().Replace("-", ""));
                                    if (!System.IO.Directory.Exists(tempPath))
                                    {
                                        System.IO.Directory.CreateDirectory(tempPath);
                                    }
                                    // Only the file name part of the device path is kept; a path
                                    // ending in "/photos/a.jpg" becomes "a.jpg" inside the new
                                    // folder.
                                    string path = System.IO.Path.Combine(tempPath, System.IO.Path.GetFileName(fileContent.Path));
                                    if (System.IO.File.Exists(path))
                                    {
                                        System.IO.File.Delete(path);
                                    }
                                    //直接写文件而不是放在内存中
                                    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                                    {
                                        byte[] bt_content = new byte[FileLength];
                                        Array.Copy(datas, start, bt_content, 0, bt_content.Length);
                                        fs.Write(bt_content, 0, bt_content.Length);
                                        // The body length replaces any size taken from a type 3
                                        // field.
                                        fileContent.Size = FileLength;
                                        fileContent.LocalPath = path;
                                    }
                                }
                            }
                            else
                            {
                                FileLength = BitConverter.ToInt64(datas, start);
                            }
                            break;
                        default:
                            break;
                    }
                    // A positive length moves past the data and counts its header too; length 10
                    // at tLength 7 gives tLength 20.
                    if (length > 0)
                    {
                        tLength += 3 + length;
                        start += length;
                    }
                    else if (operatorType == 7)
                    {
                        // A body field ends the record: start skips the body and any bytes left
                        // before TotalRecordLength. With a total of 100, tLength 40 and FileLength
                        // 50, tLength becomes 93 and start moves 50 + 7 = 57.
                        tLength += 3 + (int)FileLength;
                        start += (int)FileLength + (this.TotalRecordLength - tLength);
                        // Setting tLength to the total stops the loop, so fields after the body
                        // are never read.
                        tLength = this.TotalRecordLength;
                    }
                    else
                    {
                        // A zero or negative length outside type 7 counts only the 3 header bytes
                        // and leaves start just after the type byte.
                        tLength += 3;
                    }
                }
                return start;
            }
            catch (Exception ee)
            {
                Trace.WriteLine("Parse BBB Contact error:" + ee.Message);
                // Returns the offset reached before the error, and fields read so far stay in
                // fileContent.
                return start;
            }
        }
        #endregion

        internal override T Data
        {
            get
            {
                // Gives null when T is not FileRecord or a type it converts to by reference.
                return  fileContent as T;
            }
        }
    }

}

namespace ZALRELIN.Device.BlackBerry.Serialization
{
    /// <summary>
    /// 文件内容
    /// </summary>
    internal class FileRecord
    {
        /// <summary>
        /// 文件所在路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }
        /// <summary>
        /// 路径类型eg:MESSAGE_ATTACHMENT
        /// </summary>
        public string PathType { get; set; }
        /// <summary>
        /// 本地副本
        /// </summary>
        public string LocalPath { get; set; }
    }
}
