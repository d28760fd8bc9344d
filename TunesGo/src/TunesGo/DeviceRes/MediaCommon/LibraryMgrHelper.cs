// Stand-in for the host's media-library framework (the Music, Podcasts and TV libraries): each library is the stand-in library file beside the iTunes one.
using System;
using System.Diagnostics;
using System.IO;
using AppKit;
using Syromex.iTunes;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    public static class LibraryMgrHelper
    {
        public static LibraryType libraryType = LibraryType.Music;

        public static bool isLoadiTunesLibWithNoiTunes;

        private static iTunesLibrary library;
        private static LoadState loadState = LoadState.Unknown;

        public static iTunesLibrary currentLibraryManager
        {
            get { return library; }
        }

        public static LoadState currentLoadState
        {
            get { return loadState; }
        }

        public static string currentLibraryTitle
        {
            get { return libraryName(libraryType); }
        }

        /// <summary>The library file of the current library type, e.g. "Music Library.xml" in the iTunes library folder.</summary>
        public static string currentLibraryPath
        {
            get { return Path.Combine(Global.CurriTunesLibPath, currentLibraryTitle + " Library.xml"); }
        }

        public static string currentLibraryRootPath
        {
            get { return Path.GetDirectoryName(currentLibraryPath); }
        }

        public static bool checkCurrentAppInstall
        {
            get { return checkInstall(libraryType); }
        }

        public static bool hasRunningForCurrentLibrary
        {
            get { return NSRunningApplication.GetRunningApplications(currentLibraryTitle).Length != 0; }
        }

        public static string libraryName(LibraryType type)
        {
            switch (type)
            {
                case LibraryType.Music:
                    return "Music";
                case LibraryType.Podcasts:
                    return "Podcasts";
                case LibraryType.TVShows:
                    return "TV";
                default:
                    return "iTunes";
            }
        }

        /// <summary>A library's application counts as installed when its library file is there.</summary>
        public static bool checkInstall(LibraryType type)
        {
            return File.Exists(Path.Combine(Global.CurriTunesLibPath, libraryName(type) + " Library.xml"));
        }

        public static void loadCurrentLibrary()
        {
            disPose();
            string path = currentLibraryPath;
            if (!File.Exists(path))
            {
                loadState = LoadState.NotExsist;
                return;
            }
            try
            {
                using (Stream stream = File.OpenRead(path))
                {
                    library = iTunesLibrary.FromStream(stream, path);
                }
                loadState = LoadState.Success;
            }
            catch (Exception e)
            {
                Trace.WriteLine("LibraryMgrHelper.loadCurrentLibrary " + path + ": " + e.Message);
                loadState = LoadState.LoadException;
            }
        }

        public static bool Save()
        {
            if (library == null)
            {
                return false;
            }
            using (Stream stream = File.Create(library.LibFilePath))
            {
                library.Save(stream);
            }
            return true;
        }

        public static void disPose()
        {
            library = null;
            loadState = LoadState.Unknown;
        }

        public static void terminateCurrentLibraryApp()
        {
            foreach (NSRunningApplication app in NSRunningApplication.GetRunningApplications(currentLibraryTitle))
            {
                app.Terminate();
            }
        }
    }
}
