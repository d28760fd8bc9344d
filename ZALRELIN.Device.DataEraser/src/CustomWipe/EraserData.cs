using ZALRELIN.Device.IOS.Protocols;
using System.IO;

namespace ZALRELIN.Device.DataEraser.CustomWipe
{
    /// <summary>
    /// Resolves a manifest record to its file inside the backup folder. FilePath stays null or
    /// empty when the folder, the record or the file is missing.
    /// </summary>
    internal class EraserData
    {
        private string filePath;
        public string FilePath
        {
            get 
            {
                return filePath;
            }
        }

        private MBFileRecord record;
        public MBFileRecord EraserRecord
        {
            get 
            {
                return record;
            }
        }


        public EraserData(string BackupPath, MBFileRecord record)
        {
            SetEraserFile(BackupPath, record);
        }

        private bool SetEraserFile(string BackupPath, MBFileRecord record)
        {
            bool result = false;
            if (Directory.Exists(BackupPath) && record != null)
            {
                // Tries the flat layout first, with the file named by its key directly in the
                // backup folder.
                filePath = System.IO.Path.Combine(BackupPath, record.Key);

                if (!File.Exists(filePath))
                {
                    /*
                     * file path need to include firstFileNameChar
                     * BackupDir/File[0:2]/FullFileName
                     * 
                     * eg:
                     *    BackupDir/d7/d766f2f49ebdd9b11b2637148c77cfbe29e06557
                     * */
                    filePath = PathUtils.Combine(BackupPath, record.Key.Substring(0,2), record.Key);

                    if (!File.Exists(filePath)) { 
                        // If neither layout has the file, FilePath is empty and the result is
                        // false.
                        filePath = string.Empty;
                        return false;
                    }
                }

                this.record = record;
                result = true;
            }

            return result;
        }
    }
}
