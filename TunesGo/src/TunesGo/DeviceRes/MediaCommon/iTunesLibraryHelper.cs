/*
 * Keeps one process-wide iTunes library: finds the .itl file, loads a parsed copy, saves edits
 * back, reports the load state and turns failures into user messages. When
 * Global.hasBeyond1015System is set, loading, state, saving and disposal pass to LibraryMgrHelper
 * instead. Otherwise LoadLibrary copies the .itl into the app data folder, keeps that copy open in
 * readStream and parses it into library; Save writes library into the copy after a timestamped
 * backup and copies it back over the original. All state is static, and on older systems Save
 * proceeds only when the last load ended in Success.
 */
using System;
using System.IO;
using Syromex.iTunes;
using System.Xml;
using System.Diagnostics;
using ZALRELIN.Common;
using ZALRELIN.Device;
using System.Windows.Forms;
using Syromex.Forms;
using System.Threading;
using AppKit;
using DORLAVIO.Ctrls;


namespace TunesGo.DeviceRes.MediaCommon
{
    public class iTunesLibraryHelper
    {
        /// <summary>
        /// Static initializers run once, before first use of the class, so the backup folder is
        /// fixed beside the .itl resolved at that moment; reading CuriTunesLibraryPath here also
        /// caches that path.
        /// </summary>
        public static readonly string BACKUP_ITUNESLIBRARY_DIR = String.Format(@"{0}/{1} BackUp", Path.GetDirectoryName(CuriTunesLibraryPath), SimpleApplication.ProductName);

        /// <summary>
        /// iTunes library file backup path, because when Importing iTunes library exception thrown ,will caused iTunes library loss 
        /// </summary>
        public static readonly string BACKUP_Exception_ITUNESLIBRARY_DIR = String.Format(@"{0}/{1} Exception", Path.GetDirectoryName(CuriTunesLibraryPath), SimpleApplication.ProductName);
        
        /// <summary>
        /// Parsed library from the working copy; null until a load succeeds and again after Close
        /// or DisResource.
        /// </summary>
        private static Syromex.iTunes.iTunesLibrary library = null;
        /// <summary>
        /// Outcome of the last load on older systems; Save and DeleteTrackAndBackup require
        /// Success.
        /// </summary>
        private static LoadState libraryLoadState = LoadState.Unknown;
        private static bool IsItunesItlLocked = false;
        /// <summary>
        /// True while Save runs; a second Save returns false at once, and
        /// WaitiTunesLibarySaveFinished polls it.
        /// </summary>
        private static bool isSaveing = false;
		private static readonly object syncRoot = new object();
		public static object SyncRoot { get { return syncRoot; } }

		public static iTunesLibrary Library
		{
			get { return library; }
		}

        /// <summary>
        /// On newer systems the helper's state is reported, except when its library type is
        /// iTunesHasOpened, its library file is missing and the .itl exists; then the state of this
        /// class's own load is reported.
        /// </summary>
        public static LoadState LoadState
        {
            get
            {
				if (Global.hasBeyond1015System)
				{

					if (LibraryMgrHelper.libraryType == LibraryType.iTunesHasOpened)
					{
						if (File.Exists(LibraryMgrHelper.currentLibraryPath))
						{
							return LibraryMgrHelper.currentLoadState;
						}
						else if (File.Exists(CuriTunesLibraryPath))
						{
							return libraryLoadState;
						}
					}

					return LibraryMgrHelper.currentLoadState;
				}
				else
				{
					// A running iTunes is reported as such; the stored state is kept for when it
					// quits.
					if (IsiTunesStart())
						return LoadState.isRunning;

					return libraryLoadState;
				}
            }
        }

        private static string curiTunesLibraryPath;

        /// <summary>
        /// Resolved once and cached; GetCurrentLibraryPath never returns an empty string, so later
        /// calls reuse the first answer.
        /// </summary>
        public static string CuriTunesLibraryPath
        {
             get
            {
                if (string.IsNullOrEmpty(curiTunesLibraryPath))
                {
                    curiTunesLibraryPath = GetCurrentLibraryPath();
                }

                return curiTunesLibraryPath;
            }
        }
        private static string iTunesLibCopyPath;

        /// <summary>
        /// Working copy of the .itl in the app data folder, under the same file name; the folder is
        /// created on first use. LoadLibrary reads this copy and Save writes it, so the original is
        /// only replaced by the final copy-back in Save.
        /// </summary>
        private static string iTunesLibaryCopyPath
        {
            get
            {
                if (string.IsNullOrEmpty(iTunesLibCopyPath))
                {
                    var dir = new DirectoryInfo(TGConfig.MyAppDataPath);
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }
                    //AppData CopyPath
                    iTunesLibCopyPath = Path.Combine(TGConfig.MyAppDataPath, Path.GetFileName(CuriTunesLibraryPath));
                }
                return iTunesLibCopyPath;
            }
        }

        #region GetCurrentLibraryPath
        /// <summary>
        /// Prefers "iTunes Library.itl" in Global.CurriTunesLibPath when that file exists;
        /// otherwise, or when the lookup throws, returns the default under the user's Music folder,
        /// which need not exist.
        /// </summary>
        public static string GetCurrentLibraryPath()
        {
            string libpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "/iTunes", "iTunes Library.itl");
            try
            {
                string currLibraryPath = Path.Combine(Global.CurriTunesLibPath, "iTunes Library.itl");
                if (File.Exists(currLibraryPath))
                {
                    return currLibraryPath;
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("iTunesLibraryHelper GetCurrentLibraryPath Except:", e);
            }

            return libpath;
        }
        #endregion 

        /// <summary>
        /// Returns the "iTunes Music Library.xml" beside the current .itl, or an empty string when
        /// it is missing or the lookup throws.
        /// </summary>
        public static string GetLibraryXml()
        {
            string itlpath = GetCurrentLibraryPath();
            try
            {
                string xmlPath = Path.Combine(Path.GetDirectoryName(itlpath), "iTunes Music Library.xml");
                if (File.Exists(xmlPath))
                {
                    return xmlPath;
                }
            }
            catch
            {

            }
            return string.Empty;
        }

        private static string _ItunesMediaPath;
        /// <summary>
        /// Newer systems take the root from LibraryMgrHelper without caching. Otherwise the result
        /// of GetItunesMediaPath is cached; when it is empty, Global.CurriTunesLibPath is returned
        /// uncached, so the next read tries again.
        /// </summary>
        public static string ItunesMediaPath
        {
            get
            {
				if (Global.hasBeyond1015System)
                    return LibraryMgrHelper.currentLibraryRootPath;
					
                if (string.IsNullOrEmpty(_ItunesMediaPath))
                {
                    _ItunesMediaPath = GetItunesMediaPath();
                }

                if (string.IsNullOrEmpty(_ItunesMediaPath))
                {
                    return Global.CurriTunesLibPath;
                }

                // Normalized to an absolute path on every read.
                _ItunesMediaPath = new DirectoryInfo(_ItunesMediaPath).FullName;
                return _ItunesMediaPath;
            }
        }

        /// <summary>
        /// Reads the library XML named by Global.iTunesMusicPath and returns its "Music Folder"
        /// value as a local absolute path, defaulting to the XML's own folder when the key is
        /// absent. Returns "" when no XML path is set or anything throws.
        /// </summary>
        private static string GetItunesMediaPath()
        {
			string xmlPath = Global.iTunesMusicPath;
            string mediapath = "";
            try
            {
                if (string.IsNullOrEmpty(xmlPath))
                {
                    return "";
                }

                if (File.Exists(xmlPath))
                {
                    mediapath = Path.GetDirectoryName(xmlPath);

					XmlDocument doc = new XmlDocument();
					// A null resolver keeps Load from fetching the DOCTYPE that the plist file
					// refers to.
					doc.XmlResolver = null;
					Trace.WriteLine("iTunesLibraryHelper GetItunesMediaPath Load xmlPath Begin");
					doc.Load(xmlPath);
					Trace.WriteLine("iTunesLibraryHelper GetItunesMediaPath Load xmlPath End");
					XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
					ns.AddNamespace("w3org", "http://www.w3.org/1999/xhtml");
					// In a plist dict each key element is followed by its value element, so the
					// value is the next sibling of the matching key. If no dict has a "Music
					// Folder" key, SelectSingleNode returns null and the exception ends in the
					// catch.
					foreach (XmlElement node in doc.SelectSingleNode("plist/dict[key='Music Folder']").ChildNodes)
					{
						if (node.InnerText == "Music Folder")
						{
							var source = node.NextSibling as XmlElement;
							mediapath = source.InnerText;
							break;
						}
					}

					// A Windows URL goes on with the drive (file://localhost/C:/...); where paths
					// start at "/", the slash after localhost (or after "file://") is the root and stays.
					if (mediapath.StartsWith("file://localhost/") || mediapath.StartsWith("file:///"))
					{
                        mediapath = mediapath.Replace("file://localhost/", "file:///").Replace("file:///", Path.DirectorySeparatorChar == '/' ? "/" : "");
					}
                }

                // Undoes URL escaping, so "%20" becomes a space. When the XML file does not exist,
                // mediapath is still empty here; DirectoryInfo rejects it and the catch returns
                // "".
                mediapath = HttpHelper.UrlDecode(mediapath);
				return new DirectoryInfo(mediapath).FullName;
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("iTunesLibraryHelper GetItunesMediaPath Exception:{0} Filepath :{1}", e.ToString(), mediapath));
            }
            return "";
        }

		/// <summary>
		/// On newer systems the helper library is loaded when its file exists, and the .itl is also
		/// loaded through this class when present; isLoadiTunesLibWithNoiTunes records whether that
		/// second load happened. On older systems only the .itl is loaded.
		/// </summary>
		public static void LoadLibrary()
		{
			Trace.WriteLine("[LoadLibrary] LoadLibrary begin");
			if (Global.hasBeyond1015System)
			{
				Trace.WriteLine("[LoadLibrary] hasBeyond1015System.");
				LibraryMgrHelper.isLoadiTunesLibWithNoiTunes = false; 
				if (File.Exists(LibraryMgrHelper.currentLibraryPath))
				{
					Trace.WriteLine("[LoadLibrary] exist music directory.");
					LibraryMgrHelper.loadCurrentLibrary();

					// The field is already filled here because the static backup-path initializers
					// read CuriTunesLibraryPath, which caches it.
					if (File.Exists(curiTunesLibraryPath))
					{
						LibraryMgrHelper.isLoadiTunesLibWithNoiTunes = true;
						LoadLibrary(CuriTunesLibraryPath);	
					}
				}
                else
                {
                    if(File.Exists(curiTunesLibraryPath))
                    {
                        Trace.WriteLine("[LoadLibrary] exist iTunes directory.");
                        LibraryMgrHelper.isLoadiTunesLibWithNoiTunes = true;
                        LoadLibrary(CuriTunesLibraryPath);
                    }
                    else
                    {
                        Trace.WriteLine("[LoadLibrary] no music or iTunes directory.");
						LibraryMgrHelper.loadCurrentLibrary();
                    }
                }
			}
			else
			{
				LoadLibrary(CuriTunesLibraryPath);
			}
		   
		}

        public static void LockItunesItl()
        {
            if (IsItunesItlLocked)
            {
                return;
            }

            IsItunesItlLocked = true;
        }

        /// <summary>
        /// File.Open with only FileMode.Open asks for read/write access with no sharing, so it
        /// throws, and this returns false, while another process holds the .itl open. A missing
        /// file counts as loadable.
        /// </summary>
        public static bool iTunesCanLoad()
        {
            FileStream fs = null;
            bool b = true;

            try
            {
                if (File.Exists(CuriTunesLibraryPath))
                {
                    fs = File.Open(CuriTunesLibraryPath, FileMode.Open);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("iTunesLibbraryHelper iTunesCanLoad except:", ex);
                b = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
            }

            return b;
        }

        public static void UnLockItunesItl()
        {
        }

        /// <summary>
        /// On older systems resources are released only when LoadState reads Success; while iTunes
        /// runs the getter reports isRunning, so nothing is closed then.
        /// </summary>
        public static void Close()
        {
            if (Global.hasBeyond1015System)
            {
                LibraryMgrHelper.disPose();
                return;
            }

            UnLockItunesItl();
            if (LoadState == LoadState.Success)
            {
                if (library != null)
                {
                    library.Close();
                }
                if (readStream != null)
                {
                    readStream.Close();
                    readStream.Dispose();
                }
                library = null;
                libraryLoadState = LoadState.Unknown;
                GC.Collect();
            }
        }

        #region private method
        /// <summary>
        /// The checks run in order: a running iTunes stops the load and drops any open resources, a
        /// missing file sets NotExsist, and a library that is already open is kept as it is. Only
        /// after that is the .itl copied over the working copy and opened.
        /// </summary>
        private static void LoadLibrary(string libraryPath)
        {
            Loger.WriteLine(string.Format("iTunes library path :{0}", libraryPath));
            if (IsiTunesStart())
            {
                libraryLoadState = LoadState.isRunning;
                DisResource();
                return;
            }
                if (!File.Exists(libraryPath))
                {
                    libraryLoadState = LoadState.NotExsist;
                    return;
                }

            if (readStream != null && library != null)
            {
                return;
            }

                try
                {
                    // A failed copy is only logged; the check below then decides whether any copy
                    // file exists to open.
                    File.Copy(libraryPath, iTunesLibaryCopyPath, true);
                }
                catch (Exception exception)
                {
                    Loger.Write(exception);
                }

            if (!File.Exists(iTunesLibaryCopyPath))
            {
                Loger.WriteLine(string.Format("iTunes library Copy path :{0} not exists", iTunesLibaryCopyPath));
                return;
            }

            try
            {
                LockItunesItl();
                // Other processes may read the copy but not write it; the stream stays open until
                // Save, Close or DisResource releases it.
                readStream = File.Open(iTunesLibaryCopyPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
				libraryLoadState = LoadState.Success;
            }
            catch (Exception e)
            {
                Loger.Write(e);
                libraryLoadState = LoadState.Occupation;
            }

            if (readStream != null)
            {
                if (libraryLoadState == LoadState.Success
					|| libraryLoadState != LoadState.Occupation)
                {
                    try
                    {
                        library = Syromex.iTunes.iTunesLibrary.FromStream(readStream, iTunesLibaryCopyPath);
                        // The stream is rewound after parsing so that later readers start at the
                        // beginning.
                        readStream.Position = 0;

                        if (library.Version < new Version("10.5.0.0"))
                        {
                            libraryLoadState = LoadState.VersionNoSupport;
                            Loger.WriteLine(string.Format("Parse iTunesLibrary VersionNoSupport,Version {0}", library.Version));
                            DisResource();

                        }
                    }
                    catch (Exception e)
                    {
                        Loger.WriteLine(string.Format("Parse iTunesLibrary Exception,Message {0}", e.Message));
                        libraryLoadState = LoadState.LoadException;
                        DisResource();
                        LockItunesItl();
                    }
                }
            }
        }

        /// <summary>
        /// On older systems drops the parsed library and closes readStream; libraryLoadState is
        /// left for the caller to set.
        /// </summary>
        private static void DisResource()
        {
			if (Global.hasBeyond1015System)
			{
				LibraryMgrHelper.disPose();
				return;
			}

            library = null;
            if (readStream != null)
            {
                readStream.Dispose();
                readStream = null;
            }
        }

        private static Stream readStream;
        #endregion

        /// <summary>
        /// Polls every 100 ms while a save is in progress and gives up after 60 seconds.
        /// </summary>
        public static void WaitiTunesLibarySaveFinished()
        {
            if (!isSaveing)
            {
                return;
            }

            int dt = Environment.TickCount;
            do
            {
                Thread.Sleep(100);
            } while (isSaveing && Environment.TickCount - dt < 1000 * 60);
        }

        public static int GetProductVersion(string itunesVersion)
        {
            int result = int.Parse(itunesVersion.Replace(".", ""));

            if (result > 10000)
            {
                return result / 100;
            }
            else if (result > 1000)
            {
                return result / 10;
            }
            return result;
        }

        /// <summary>
        /// Steps run in this order: release the working copy, back up the library, write library
        /// into the copy, then copy it back over the original .itl. Any state other than Success,
        /// or a save already running, returns false at once.
        /// </summary>
        public static bool Save()
        {
			if (Global.hasBeyond1015System)
				return LibraryMgrHelper.Save();

			Loger.WriteLine("==>iTunesLibrary save");
            if (libraryLoadState != LoadState.Success)
            {
                return false;
            }

            if (isSaveing)
            {
                Loger.WriteLine("==>>iTunesLibrary isSaveing");
                return false;
            }
            string backUpFilePath = string.Empty;
            try
            {
                isSaveing = true;
                if (readStream != null)
                {
                    readStream.Dispose();
                    readStream = null;
                }

                backUpFilePath = Backup();

                int time1 = Environment.TickCount; 
                Loger.WriteLine(string.Format("iTuneslibary Save begin {0}", time1));
                // File.Create truncates the copy, so if Library.Save throws, the copy is left
                // incomplete while the original .itl is not yet touched.
                using (Stream s = File.Create(iTunesLibaryCopyPath))
                {
                    Library.Save(s);
                    Trace.WriteLine("lib save finished");
                }

                Loger.WriteLine(string.Format("iTuneslibary Save end {0} time {1}", time1, Environment.TickCount - time1));

                UnLockItunesItl();
                try
                {
                    File.Copy(iTunesLibaryCopyPath, CuriTunesLibraryPath, true);
                }
                catch (Exception exception)
                {
                    Loger.Write(exception);
                    // The finally block below still runs on this return.
                    return false;
                }
                Loger.WriteLine("==>>iTunesLibrary save end");
                isSaveing = false;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("iTunesLibraryHelper save Except:", ex);
                GC.Collect();
                return false;
            }
            finally
            {
                GC.Collect();
                // The finally block clears the busy flag even when saving throws; the method then
                // returns false.
                isSaveing = false;
                // readStream is not reopened here, so a later LoadLibrary call gets past its
                // already-loaded check and reads the file again.
                LockItunesItl();
            }
            return true;
        }

        /// <summary>
        /// Copies the loaded library's file, or the .itl when nothing is loaded, to a timestamped
        /// name in the backup folder. Returns that path, or "" when the folder is missing or
        /// copying fails; the copy does not overwrite, so a second backup within the same second
        /// fails.
        /// </summary>
        private static string Backup()
        {
            string newFilePath = string.Empty;
            DiagnosticsBackupPath();
            if (Directory.Exists(BACKUP_ITUNESLIBRARY_DIR))
            {
                try
                {
                    newFilePath = String.Format(@"{0}/iTunes Library {1}.itl", BACKUP_ITUNESLIBRARY_DIR, DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss"));
                    if(library != null)
                    {
                        File.Copy(library.LibFilePath, newFilePath);
                    }
                    else
                    {
                        File.Copy(curiTunesLibraryPath, newFilePath);
                    }
                }
                catch (Exception e)
                {
                    Loger.WriteLine(String.Format("Backup Media Exception: {0}", e.Message), LogLevel.Error);
                    newFilePath = string.Empty;
                }
            }
            return newFilePath;
        }

        private static void DiagnosticsBackupPath()
        {
            try
            {
                if (!Directory.Exists(BACKUP_ITUNESLIBRARY_DIR))
                {
                    Directory.CreateDirectory(BACKUP_ITUNESLIBRARY_DIR);
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(String.Format("Back up itunes library dir create Exception:{0}", e.Message), LogLevel.Error);
            }
        }

        /// <summary>
        /// Maps the current LoadState to a message. When iTunes is running, a Yes answer closes it
        /// and Cancel is still returned; states not listed return Cancel without showing anything.
        /// </summary>
        public static DialogResult HandleResult(IWin32Window owner)
        {
            DialogResult ds = DialogResult.Cancel;
            switch (LoadState)
            {
                case LoadState.Occupation:
                case LoadState.isRunning:
                    {
                        if (IsiTunesStart())
                        {
							string name = Global.libraryAppName;
							if (MsgBox.ShowQuestion(String.Format(
                                DORLAVIO.Localization.ML.GetText("INF_LibraryRunningTips", "When transferring files to {0} or exporting files from {1} to the device, you need to close {2}. Do you want to close it?"),
                                name,
                                name,
                                name)) == DialogResult.Yes)
                            {
								if (Global.hasBeyond1015System)
									LibraryMgrHelper.terminateCurrentLibraryApp();
								else
								{
									foreach (NSRunningApplication app in NSRunningApplication.GetRunningApplications("com.apple.iTunes"))
									{
										app.Terminate();
									}
								}
							}
                        }
                        else
                        {
							ds = MsgBox.ShowInfo(string.Format(DORLAVIO.Localization.ML.GetText("INF_iTunesOccupy",
								"Your {0} Library is locked by other program. Please close the program and try again."), Global.libraryAppName));
                        }
                        break;
                    }

                case LoadState.NotExsist:
                case LoadState.LoadException:
                    {
                            string name = Global.libraryAppName;
							// The default text has no placeholders, so the name arguments only
							// matter for localized texts that use them.
							ds = MsgBox.ShowInfo(string.Format(DORLAVIO.Localization.ML.GetText("INF_iTunesLibraryWrong", "Something goes wrong with your iTunes Library, and transferring media to iTunes is not permitted. Please restart and then close iTunes to try again."),
								name,
								name,
								name));

                        break;
                    }
                case LoadState.VersionNoSupport:
                    ds = MsgBox.ShowInfo(DORLAVIO.Localization.ML.GetText("INF_iTunesVersionNoSupport", "A later version of iTunes is required. Please update iTunes before transferring media files to/from iTunes library."));
                    break;
            }
            return ds;
        }

        /// <summary>
        /// On older systems any running process with the iTunes bundle identifier counts.
        /// </summary>
        private static bool IsiTunesStart()
        {
			if (Global.hasBeyond1015System)
				return LibraryMgrHelper.hasRunningForCurrentLibrary;
			
			return NSRunningApplication.GetRunningApplications("com.apple.iTunes").Length != 0;
		}

		public static Version ITLVersion;

        /// <summary>
        /// Appends the counter to the name until the path is free, each time to the already changed
        /// name. Example: with "a.mp3" and "a1.mp3" both taken, the result is "a12.mp3".
        /// </summary>
        private static string GenerateNewName(string filePath)
        {
            int i = 0;
            while (true)
            {
                i++;
                if (!File.Exists(filePath))
                {
                    return filePath;
                }
                filePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + i.ToString()) + Path.GetExtension(filePath);
            }
        }

        /// <summary>
        /// Moves the track's file into a duplicate folder under ItunesMediaPath, then removes the
        /// track from the library and from every playlist. Does nothing unless a load ended in
        /// Success and the track id exists.
        /// </summary>
        internal static void DeleteTrackAndBackup(int trackId)
        {
            if (library == null || libraryLoadState != LoadState.Success)
            {
                return;
            }
            Track track = library.Tracks.Find(trackId);
            if (track == null)
                return;

            try
            {
                var dirPath = Path.Combine(ItunesMediaPath, @"TunesGo-Duplicate");
                DirectoryInfo di = new DirectoryInfo(dirPath);
                if (!di.Exists)
                    di.Create();
                var filepath = Path.Combine(dirPath, Path.GetFileName(track.Path));
                filepath = GenerateNewName(filepath);
                File.Copy(track.Path, filepath ,true);
                // The original is deleted only after the copy succeeds; any failure is logged and
                // the track is still removed below.
                File.Delete(track.Path);
            }
            catch (Exception e)
            {
                Loger.WriteLine("Delete iTunes library File Error:{0}", e);
            }

            if (Library.Tracks.Remove(trackId))
            {
                foreach (Playlist pl in Library.Playlists)
                {
                    pl.Items.Remove(trackId);
                }
            }
        }

        /// <summary>
        /// Same removal without a load-state check or file move; Library must be non-null here.
        /// </summary>
        internal static void RemoveTrack(int trackId)
        {
            if (Library.Tracks.Remove(trackId))
            {
                foreach (Playlist pl in Library.Playlists)
                {
                    pl.Items.Remove(trackId);
                }
            }
        }
    }
}
