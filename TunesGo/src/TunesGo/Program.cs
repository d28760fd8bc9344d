/*
 * Starts the desktop application in a fixed order, runs the main form, then cleans up on exit. The
 * single-instance check comes first, followed by loading a native helper library, the config file
 * and logging. Next come trial and registration helpers, the system language, app-wide setup
 * (crash reporting, device filters, visual styles, language and skin), usage data collection,
 * customization and product registration. InitConfigFile sets appDataPath and TGConfig.AppConfig,
 * which every later step reads, so it must run first. The language must be chosen before InitApp
 * loads its resources. After the main form closes, audio resources, the mutex and data collection
 * are released, and an exit handler deletes cache directories.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms; 
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ZALRELIN.Configuration;
using DORLAVIO.Configuration;
using ZALRELIN.Device;
using DORLAVIO.Forms; 
using DORLAVIO.Server;
using System.Drawing.Text;  
using System.Threading;
using DORLAVIO.Localization;
using TunesGo.DeviceRes.Music;
using static TunesGo.ToolBox.RingtoneMaker.WaveformControl;
using DORLAVIO.Engine;
 
using WsAppF   = Syromex.AppFramework.Foundation;
using WsLUpt = Syromex.LiveUpdate;
using DORLAVIO.Reg;
using Syromex.CBS;
using AppMD = ZALRELIN.Device.Android.Root.WsAndroidRL;
using USBDebugRes = Syromex.DrFone.USBDebugGuide.USBDebugResUpdateHelper;
using ZALRELIN.Device.Management;
using ZALRELIN;
using ZALRELIN.Common;
using ZALRELIN.UI.DataCollectUtil;

namespace TunesGo
{
    static class Program
    {
        /// <summary>
        /// Set once in Main just before Application.Run; it is null until then.
        /// </summary>
        static MainForm mainForm = null;

        public static MainForm MainForm
        {
            get { return Program.mainForm; }
        }

        /// <summary>
        /// Fallback language id, kept when the system language is empty or not in the map in
        /// updateLanWithSystem.
        /// </summary>
        private static string currentLan = "ENG";
        /// <summary>
        /// Set by InitConfigFile; InitApp reads it to load the default language resources.
        /// </summary>
        private static TGConfig appConfig;

        /// <summary>
        /// Set by InitConfigFile; InitLog builds the logs folder from it, so InitLog must run
        /// afterwards.
        /// </summary>
        public static string appDataPath;
        internal const string APPID = "com.syromex.mac-tunesgoretro";
        private const string googleTrackingID = "UA-00000000-0";
        /// <summary>
        /// Entry for application
        /// </summary>
        [STAThread]
        static void Main()
        { 
            //Prevent multiple initiation
            if (AppMutex.Enter("MobileGoiOS"))
            {
                // When Enter reports true, Main returns before any setup, so AppMutex.Exit is
                // never called for this process.
                return;
            }

            // If the library is missing but the .png-named copy beside the executable exists, the
            // copy is written under the .dylib name. The library is then loaded with dlopen and
            // flags 0.
            string executePath = Path.GetDirectoryName(Application.ExecutablePath);
            string sourceFile = Path.Combine(executePath, "libMonoPosixHelper.png");
            string libMonoPosixHelper = Path.Combine(executePath, "libMonoPosixHelper.dylib");
            if (File.Exists(sourceFile) && !File.Exists(libMonoPosixHelper))
            {
                File.Copy(sourceFile, libMonoPosixHelper, true);
            }
            if (File.Exists(libMonoPosixHelper))
            {
                ObjCRuntime.Dlfcn.dlopen(libMonoPosixHelper, 0);
            }

            // InitConfigFile must come first, because InitLog uses appDataPath and the remaining
            // steps read TGConfig.AppConfig.
            InitConfigFile(); 
            InitLog();  
            InitTryUse();
 
			//update lan before InitApp() init CrashReporter and some window title.  
			updateLanWithSystem();

			// InitApp loads language resources by DefaultLanguage, which updateLanWithSystem has
			// just set.
			InitApp(); 
            InitDeviceConnectDataCollect();
            InitCustomize();
            InitRegisterModule();

            StartDataCollection(); 
            USBDebugRes.Check();
            mainForm = new MainForm();
            // Blocks until the main form closes; the lines below run as shutdown.
            Application.Run(mainForm);
            // The audio library is released only if something set Global.IsInitBass.
            if (Global.IsInitBass)
            {
                WaveformHelper.DisposeBass();
            }
            AppMutex.Exit();
            ExitAppDataCollect();
            Trace.WriteLine("Program.Exit.");
        }

        /// <summary>
        /// Stops usage collection, signals exit and sends an "Exit" event. It then waits on the
        /// tracker with a bound of 3000, so pending work can finish before the process ends. Any
        /// exception is logged and shutdown continues.
        /// </summary>
        private static void ExitAppDataCollect()
        {
            Loger.WriteLine("Program.ExitAppDataCollect");
            try
            {
                WsAppF.USExpData.Stop();
                WsAppF.WAF.OnExit();
                GACollectHelper.CollectData("StartTG", "Exit", "");
                GATracker.Instance.WaitDone(3000);
            }
            catch (Exception e)
            {
                Loger.WriteLine("program WAF.OnExit Except:", e);
            }
        }

        private static void StartDataCollection()
        { 
            try
            {
                string sVer = new Version(Application.ProductVersion).ToString(3);
                GATracker.Init(googleTrackingID, sVer );
                GATracker.Init(googleTrackingID, string.Empty, Application.ProductName, sVer);
                PCInfo pc = new PCInfo("Start");
                // The same machine facts (system, language, country, screen size, DPI) are
                // reported through three channels: this experience-data call, the "Start" event
                // and the "PC" parameter set.
                SimpleDataCollectHelper.CollectExpData("Start", new KeyValuePair<string, string>[]{
                     SimpleDataCollectHelper.GetKeyValuePair("PCSystem", pc.SysOS),
                     SimpleDataCollectHelper.GetKeyValuePair("PCLanguage", pc.SysLanguage),
                     SimpleDataCollectHelper.GetKeyValuePair("PCCountry", pc.SysCountry),
                     SimpleDataCollectHelper.GetKeyValuePair("ScreenResolution", pc.SysScreenSize),
                     SimpleDataCollectHelper.GetKeyValuePair("PCDPI", Global.SystemDPI),
                     SimpleDataCollectHelper.GetKeyValuePair("HasiTunes", Global.CheckitunesInstall()?"1" : "0"),
                     SimpleDataCollectHelper.GetKeyValuePair("iTunesVersion", Global.ItunesVersion())

                });

                Dictionary<string, string> dicData = new Dictionary<string, string>();
                dicData.Add("Start", null);
                GACollectHelper.CollectDataByThread("Start", dicData);
 

                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("SysScreenSize", pc.SysScreenSize);
                parameters.Add("SysCountry", pc.SysCountry);
                parameters.Add("SysOS", pc.SysOS);
                parameters.Add("SysLanguage", pc.SysLanguage);
                parameters.Add("IfinstalliTunes", Global.CheckitunesInstall() ? "1" : "0");
                parameters.Add("iTunesVersion", Global.ItunesVersion());
                parameters.Add("PCDPI", Global.SystemDPI);
                GACollectHelper.CollectDataByThread("PC", parameters);

                GACollectHelper.CollectData("StartTG", "Start", "");
            }
			catch (Exception e)
            {
                // A failure is only traced; startup continues without data collection.
                Trace.WriteLine(string.Format("App start data collection ex:{0}", e));
            }
		}

        private static void InitDeviceConnectDataCollect()
        {
            try
            {
                // Failures are ignored so that startup is not blocked by usage tracking.
                WsAppF.USExpData.Start(APPID, TGConfig.AppConfig.System.ProductId, Application.ProductVersion);
            }
            catch { }
        }

        private static void StartWAF()
        {
            // InitAppAndWAF runs as an asynchronous task, with WAFInitCompletedHandler passed as
            // its completion handler.
            AsyncTask loadingDataTask = new AsyncTask(InitAppAndWAF, null, WAFInitCompletedHandler, null);
            loadingDataTask.Start();
        }

        public static void WAFInitCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
            // Any result other than Succeeded logs an error and kills the two helper processes.
            if (e.Result != SyncResult.Succeeded)
            {
                ZALRELIN.Common.Loger.WriteLine("WAFInitCompletedHandler except", ZALRELIN.Common.LogLevel.ERROR);
                Global.KillProcess("WsAppClient");
                Global.KillProcess("WsAppService");
            }
        }

        private static bool InitAppAndWAF(AsyncTask sender, Object userState)
        {
            try
            {
                Loger.WriteLine("Program InitAppAndWAF begin");

                bool bStart = false;
                // Makes up to 3 start attempts and kills both helper processes after each failure.
                // For example, fail, fail, succeed makes three calls and kills the processes
                // twice.
                for (int i = 0; !bStart && i < 3; i++)
                {
                    Loger.WriteLine("WAF.OnStart");
                    bStart = WsAppF.WAF.OnStart(Program.APPID, ML.ActiveLanguageId);
                    Loger.WriteLine("WAF.OnStart finished");
                    if (!bStart)
                    {
                        Global.KillProcess("WsAppClient");
                        Global.KillProcess("WsAppService");
                    }
                }

                if (bStart)
                {
                    Loger.WriteLine("Check WAF.HasLogon");
                    if (WSProductReg.Registered && !WsAppF.WAF.HasLogon)
                    {
                        Loger.WriteLine("Run WAF.Login ");
                        Loger.WriteLine("Run WAF.Login end");
                    }

                    //Set text color
                    WsAppF.WAF.Color = System.Drawing.Color.FromArgb(4, 159, 245);
                }

                Loger.WriteLine("Program InitAppAndWAF end");
            }
            catch (Exception e)
            {
                Loger.WriteLine("Program InitAppAndWAF except", e);
                return false;
            }
            return true;
        }

        public static void  InitRegisterModule()
        {
            Loger.WriteLine("Program.InitRegisterModule");

            //init register
            try
            {
                // Initializes registration from the key values in the config. An
                // UnauthorizedAccessException is rethrown and leaves Main. Any other error
                // switches to the compatible registration store and retries Init once; a second
                // failure is not caught.
                WSProductReg.Init(TGConfig.keyn, TGConfig.keyd, TGConfig.defaultGuid, TGConfig.tryDays);
                ZALRELIN.UI.Main.RegisterHelper.CheckRegisterMail();
            }
            catch (UnauthorizedAccessException uae)
            {
                Loger.WriteLine("Init Register Error:" + uae.ToString(), ZALRELIN.Common.LogLevel.ERROR);
                throw uae;
            }
            catch (Exception e)
            {
                Loger.WriteLine("Init Register Error:" + e.ToString(), ZALRELIN.Common.LogLevel.ERROR);
                WSProductReg.CompatibleRegStore = true;
                WSProductReg.Init(TGConfig.keyn, TGConfig.keyd, TGConfig.defaultGuid, TGConfig.tryDays);
            }

            //Restore the register code information for latest patch
            try
            {
                string sVersion = string.Empty;
                string sProductGUID = string.Empty;
                string sCode = string.Empty;
                string sCustom = string.Empty;

                // Applies a registration code saved with a downloaded update. This happens only
                // when the code is non-empty, the current product version string compares at or
                // above the stored one (String.CompareTo) and the product is not already
                // registered. Errors are only logged.
                if (WsLUpt.LiveUpdate.GetDownloadedVersionRegInfo(
                        ref sVersion,
                        ref sProductGUID,
                        ref sCode,
                        ref sCustom))
                {
                    string currentVer = WsLUpt.LiveUpdate.GetProcductVer();
                    if (!string.IsNullOrEmpty(sCode) &&
                        currentVer.CompareTo(sVersion) >= 0 &&
                        !WSProductReg.Registered)
                    {
                        WSProductReg.DoRegistration(sProductGUID, string.Empty, sCode);
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine(e.ToString(), LogLevel.ERROR);
            }
        }

        private static void InitCustomize()
        {
            // Goes two directories up from the executable before adding the relative path. For
            // example, /App/Contents/MacOS/TunesGo resolves to
            // /App/Contents/Resources/Customization.xml.
            string customizeFilePath = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)), "Resources/Customization.xml");

            CustomizeClient.Init(customizeFilePath, TGConfig.AppConfig.System.DefaultLanguage);
        }

        private static void InitApp()
        { 
            // prepareApp reads TGConfig.AppConfig, so the config must already be loaded.
            prepareApp();
            InitBugSplat();
            Loger.WriteLine("Program.InitApp");

            // Both platform flags are combined, so devices of either platform pass the connection
            // filter.
            ConnectionFilter.PlatformFilter = MobilePlatformID.iOS | MobilePlatformID.Android; 
            DeviceManager.RegisterDeviceSource(StandInPhones.GetDevices);
            SkinForm.DefaultTextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            SkinForm.DefaultTransition.AnimateType = WindowAnimateType.Fade;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The exit handler deletes temporary cache directories. The two exception hooks route
            // UI-thread and unhandled exceptions to CrashReporter.
            Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(CrashReporter.ApplicationThreadException);  //catch exception
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CrashReporter.AppDomainUnhandledExceptionHandler);
            CrashReporter.ExceptionHandled += OnBugSplatEvent;

            // Loads every *.dat language file with the config key, then activates the language
            // picked by updateLanWithSystem.
            ML.LoadDefaultLanguages("*.dat", TGConfig.encryptKey);
            ML.LoadLangResById(appConfig.System.DefaultLanguage);
            
            SkinEngine.ChangeSkin(TGConfig.AppConfig.System.DefaultSkin, TGConfig.encryptKey);
        }
        /// <summary>
        /// App generate files
        /// </summary>
        static void prepareApp()
        {
            // The driver package is copied into the per-user Drivers folder on every start,
            // overwriting any earlier copy. CreateDirectory does nothing if the folder already
            // exists.
            var appDrivePath = System.IO.Path.Combine(TGConfig.AppConfig.WorkingDirectory.ResourcesPath, "Driver/MGDaemon.apk");
            if (File.Exists(appDrivePath))
            {
                var appdata = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Syromex/TunesGo/Drivers");
                Directory.CreateDirectory(appdata);
                File.Copy(appDrivePath, System.IO.Path.Combine(appdata, @"MGDaemon.apk"), true);
            }

        }

        static void InitBugSplat()
        { 
            // Registers crash reporting under the executing assembly's name and version.
            String mDb = "BUGSPLAT_DATABASE";
            String mApplication = Assembly.GetExecutingAssembly().GetName().Name;
            String mVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (mVersion == null)
            {
                mVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            SyroMex.DrFoneBackpMac.DrFoneBugSplat.InitBugSplat(mDb,
                                           mApplication,
                                          mVersion);
            var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Attaches existing log files to crash reports: the raw log in the application data
            // folder, plus 0.log to 8.log (i from 0 to 8) in the company's TunesGo folder.
            var rawlog = System.IO.Path.Combine(appdata, @"dfdrawsprite.log");
            if (File.Exists(rawlog))
            {
                SyroMex.DrFoneBackpMac.DrFoneBugSplat.addAdditionalFile(rawlog);
            }

            var appDataSubPath = System.IO.Path.Combine(appdata, Application.CompanyName + "/TunesGo/");
            for (int i = 0; i < 9; i++)
            {
                var logPath = string.Format("{0}/{1}.log", appDataSubPath, i);
                if (File.Exists(logPath))
                {
                    SyroMex.DrFoneBackpMac.DrFoneBugSplat.addAdditionalFile(logPath);

                }
            }
        }
        static void updateLanWithSystem()
        {
            // Maps the system's two-letter code to the app's three-letter id. For example, "fr"
            // becomes "FRA", while a code that is not listed, or an empty one, leaves "ENG".
            Dictionary<string, string> lanId = new Dictionary<string,string>{ { "en", "ENG" },     {"fr", "FRA"}, {"de", "DEU"}, {"it", "ITA"}, {"nl", "NLD"},
                 {"pt", "PTG"},  {"ar", "ARA"},   {"es", "ESP"}, {"ja", "JPN"}};
            var slid = SyroMex.DrFoneBackpMac.DrFoneConKit.getSystemLan();
            if (!string.IsNullOrEmpty(slid) && lanId.ContainsKey(slid))
            {
                currentLan = lanId[slid];
            }
            // Written into the config so that InitApp and later readers use the chosen language.
            TGConfig.AppConfig.System.DefaultLanguage = currentLan;
        }

        public static void OnBugSplatEvent(Exception e)
        {
        }

   
        /// <summary>
        /// Delete temporary files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
			  
			// Closes all devices before deleting their cache directories. Everything is in one
			// try, so an exception on one directory skips the remaining deletions and is only
			// traced.
			try
			{ 
				DeviceManager.CloseAllDevice(false); 
				if (Directory.Exists(TGConfig.AppConfig.Converter.OutputDir))
					Directory.Delete(TGConfig.AppConfig.Converter.OutputDir, true);

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.MovieCachePath))
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.MovieCachePath, true);

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.MusicCachePath))
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.MusicCachePath, true);

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.ImageCachePath))
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.ImageCachePath, true);

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath))
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, true);

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.iOSCachePath))
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.iOSCachePath, true);

                if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.LastIOSBackupCacheFolder))
                    Directory.Delete(TGConfig.AppConfig.WorkingDirectory.LastIOSBackupCacheFolder, true);

				string ringToneTempPath = System.IO.Path.Combine(TGConfig.AppConfig.ConfigDir, "Ringtone Maker");
				if (Directory.Exists(ringToneTempPath))
					Directory.Delete(ringToneTempPath, true);

			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
        }

        private static void InitTryUse()
        {
            ZALRELIN.UI.Main.RegisterHelper.Init(); 

        }

        private static void InitConfigFile()
		{
            string executePath = Path.GetDirectoryName(Application.ExecutablePath);

			// The per-user application data folder is created if it is missing; InitLog later
			// writes its logs folder inside it.
			appDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TGConfig.AppDataFolder);
			if (!System.IO.Directory.Exists(appDataPath))
			{
				System.IO.Directory.CreateDirectory(appDataPath);
			}

			//Init configure.ini file
			string configFilename = System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";
			string configFile = System.IO.Path.Combine(appDataPath, configFilename);
			// The default ini beside the executable is copied only when the user copy is missing
			// and never overwritten. Its attributes are reset to Normal, which clears a read-only
			// flag carried over from the source.
			if (!File.Exists(configFile))
			{
                string defaultConfigFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), configFilename);
				if (File.Exists(defaultConfigFile))
				{
					File.Copy(defaultConfigFile, configFile, false);
                    File.SetAttributes(configFile, FileAttributes.Normal);  
				}
			}
            
			AppMD.SetRootFilesDir(System.IO.Path.GetFullPath(System.IO.Path.Combine(executePath, "root")));
            Global.InitEnvironmentPath(null, false, "TunesGoCommon");

			try
			{
				IniConfig ini = new IniConfig(configFile);
				// The "MGC" section is removed from the ini on every start before TGConfig reads
				// it; errors are ignored.
				ini.DeleteSection("MGC"); 
				ini.Dispose();
			}
			catch { }

			appConfig = new TGConfig(configFile);
			TGConfig.AppConfig = appConfig;

			// Forced off on every start, whatever the ini holds.
			TGConfig.AppConfig.Backup.IsEncryptBackupFile = false;
		}

        private static void InitLog()
		{
            string sLogPath = Path.Combine(appDataPath, "logs");
            if (!Directory.Exists(sLogPath))
            {
                Directory.CreateDirectory(sLogPath);
            }

            try
            {
                // A failure to initialize the root helper's log is traced and flushed, and logging
                // setup continues.
                WSRootClient.RootHelper.GetInstance().InitLog(sLogPath, Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath));
            }
            catch (Exception ex)
            {
                Trace.WriteLine("[Program] - InitLog() Exeption Expetion: " + ex.Message);
                Trace.Flush();
          }

            string sLogFile = Path.Combine(sLogPath, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log");

			// A log larger than 3 * 1024 * 1024 = 3,145,728 bytes is deleted before the listener
			// opens it, so the log starts over.
			DeleteLogFile(sLogFile, 3 * 1024 * 1024);
            TimeTextWriterTraceListener logFile = new TimeTextWriterTraceListener(sLogFile);
			logFile.TraceOutputOptions |= TraceOptions.DateTime;
			// AutoFlush writes each trace line to disk immediately, so the log survives a crash.
			Trace.AutoFlush = true;
			Trace.Listeners.Add(logFile);

			Trace.WriteLine("\r\n=======================================");
			Trace.WriteLine(string.Format("Program.Start Product={0}, Version={1}", Application.ProductName, Application.ProductVersion));
            
			Trace.WriteLine("Program.InitLog...");
		}


		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public static string GetWAFClentSign()
		{
			try
			{
				// If the key is missing, OpenSubKey returns null and the chained call throws. The
				// exception is logged and null is returned.
				return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Syromex\WAF").GetValue("ClientSign").ToString();
			}
			catch (Exception e)
			{
				Loger.Write(e);
				return null;
			}
		}


        /// <summary>
        /// if fileSize file than 3M delete file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileSize"></param>
        private static void DeleteLogFile(string fileName, long fileSize)
        {
            // Deletes only when the file is strictly larger than fileSize; a missing file or any
            // I/O error leaves things unchanged.
            if (!File.Exists(fileName))
                return;
            try
            {
                FileInfo LocalLogFile = new FileInfo(fileName);
                if (LocalLogFile.Length > fileSize)
                {
                    File.Delete(fileName);
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Prefixes each written line with the local time when the DateTime option is set. Null or
    /// empty messages are dropped. Lines containing "========", such as the separator InitLog
    /// writes, are written without a timestamp.
    /// </summary>
    internal class TimeTextWriterTraceListener : TextWriterTraceListener
    {
        public TimeTextWriterTraceListener(string fileName) : base(fileName)
        {
        }

        public override void WriteLine(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            if ((this.TraceOutputOptions & TraceOptions.DateTime) == TraceOptions.DateTime
                && message .IndexOf("========") == -1)
            {
                base.Write(DateTime.Now.ToString());
                base.Write(" ");
            }

            base.WriteLine(message);
        }
    }
}
