using System.IO;

namespace TunesGo
{
    /// <summary>
    /// Keeps the program to one running copy for the user: the first copy holds a lock on a file
    /// named after the mutex, in the user's data folder, until it exits.
    /// </summary>
    public static class AppMutex
    {
        private static FileStream lockFile;

        /// <summary>True when another copy already holds the mutex (this one should quit).</summary>
        public static bool Enter(string name)
        {
            FileStream file = null;
            try
            {
                file = new FileStream(Path.Combine(TGConfig.MyAppDataPath, name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                file.Lock(0, 1);
                lockFile = file;
                return false;
            }
            catch (IOException)
            {
                if (file != null)
                    file.Dispose();
                return true;
            }
        }

        public static void Exit()
        {
            if (lockFile != null)
            {
                lockFile.Unlock(0, 1);
                lockFile.Dispose();
                lockFile = null;
            }
        }
    }
}
