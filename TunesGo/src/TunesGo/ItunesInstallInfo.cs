/*
 * Finds the folders of a Windows Store packaged iTunes install. GetiTunesDirName derives the
 * package folder name from the install directory reported by the iTunes helper, or else by
 * scanning the per-user Local\Packages folder. GetAppleComputerDirPath builds the Apple Computer
 * folder inside that package's LocalCache, and the two public getters append Preferences or iTunes
 * to it. A missing folder is only traced and is still returned.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace TunesGo
{
    public   class ItunesInstallInfo
    {
        public static string GetiTunesDirName()
        {
            // Stays empty when both lookups fail or an exception is thrown, so callers get an
            // empty name instead of an exception.
            string ret = string.Empty;


            try
            {
                string iTunesDir = ZALRELIN.iTunesApp.iTunesAppHelper.GetiTunesAPPPathDir();
                Trace.WriteLine("<GetiTunesDirName> iTunes Path: " + iTunesDir);
                if (!string.IsNullOrEmpty(iTunesDir))
                {
                    // Keeps only the last path segment, whose underscore-separated parts form the
                    // name.
                    iTunesDir = Path.GetFileName(iTunesDir);
                    Trace.WriteLine("<GetiTunesDirName> iTunes Path: " + iTunesDir);
                    // Because empty entries are removed, A_B_C__D splits into A, B, C, D and
                    // becomes A_D. A name with two or fewer parts leaves ret empty and falls
                    // through to the folder scan.
                    string[] dirs = iTunesDir.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    if (dirs != null && dirs.Length > 2)
                    {
                        ret = string.Format("{0}_{1}", dirs[0], dirs[dirs.Length - 1]);
                    }

                }

                if (string.IsNullOrEmpty(ret))
                {
                    string packagesDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    // ApplicationData is the roaming folder, so its parent plus Local\Packages
                    // reaches the sibling per-user package folder.
                    packagesDir = Path.GetDirectoryName(packagesDir);
                    packagesDir = Path.Combine(packagesDir, "Local\\Packages");

                    if (Directory.Exists(packagesDir))
                    {

                        foreach (var i in Directory.GetDirectories(packagesDir))
                        {
                            string name = Path.GetFileName(i);

                            // The prefix match ignores case, and the first matching folder from
                            // GetDirectories wins.
                            if (name.ToLower().StartsWith("appleinc.itunes"))
                            {
                                ret = name;
                                break;
                            }
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine("<GetiTunesDirName> " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }

            Trace.WriteLine("<GetiTunesDirName> Get win10 directory name: " + ret);
            return ret;
        }


        static string GetAppleComputerDirPath()
        {
            string pApplicationData = Path.GetDirectoryName(Environment.GetFolderPath
                (Environment.SpecialFolder.ApplicationData));


            // The name lookup and its tracing are repeated on every call, so each public getter
            // repeats them too.
            string winStoreDir = GetiTunesDirName();
            string sLibrary = "Local\\Packages\\{0}\\LocalCache\\Roaming\\Apple Computer";

            string winStoreFolderPath = Path.Combine(pApplicationData, string.Format(sLibrary, winStoreDir));
            // The path is returned even when it does not exist, so callers must check existence
            // themselves.
            if (!Directory.Exists(winStoreFolderPath))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + winStoreFolderPath);
            }

            return winStoreFolderPath;




        }





        public static string GetApplePreferencesDirPath()
        {
            // Follows the same rule as the base folder: the path is returned whether or not it
            // exists.
            string p = Path.Combine(GetAppleComputerDirPath(), "Preferences");
            if (!Directory.Exists(p))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + p);
            }

            return p;
        }


        public static string GetAppleiTunesDirPath()
        {
            string p = Path.Combine(GetAppleComputerDirPath(), "iTunes");
            if (!Directory.Exists(p))
            {
                Trace.WriteLine("<GetApplePreferencesDirPath> Path does't exist: " + p);
            }

            return p;
        }
    }
}
