/*
 * Every deletion goes through the device's AFC file service in a fixed sequence. First a scratch
 * tree, then the iTunes database files and media folders, then the loose files in iTunes, then
 * Podcasts, Books and Purchases. Progress is reported between stages. Folders that are gone after
 * deletion are recreated empty, so the device keeps the same top-level layout. An exception at any
 * point ends the sequence, stores its message in ErrorText and makes OnWork report failure.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
	/// <summary>
	/// Deletes music, recordings, podcasts, books and purchases from an iOS device through its file
	/// service.
	/// </summary>
	internal class EraserMediaTask : AsyncTask
	{
		/// <summary>
		/// Gives access to the device whose BaseDevice.FileService does every deletion; set once in
		/// the constructor.
		/// </summary>
		private WipeDevice owner;

		public EraserMediaTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
		}
        protected override bool OnWork(object userstate)
        {
            Loger.WriteLine("Start EraserMediaTask", LogLevel.Free);
            // The task's success is exactly DelAllMedia's result, which turns false only when an
            // exception is caught.
            return this.DelAllMedia();
        }
        private bool DelAllMedia()
        {
            bool result = true;
            // Taken before the try block, so an exception while reading the file service is not
            // caught by this method and does not set ErrorText.
            IOS.Protocols.AFCFileService afcFileService = this.owner.Device.BaseDevice.FileService;
            try
            {
                // Removes the /ws_wipedata tree first; unlike the folders below, it is not
                // recreated afterwards.
                afcFileService.DeleteDirectory("/ws_wipedata", true);
                string itunescdbFile = "/iTunes_Control/iTunes/iTunesCDB";
                string itunesdbFile = "/iTunes_Control/iTunes/iTunesDB";
                // The iTunes database files are removed before the music and artwork they list.
                afcFileService.DeleteFile(itunescdbFile);
                afcFileService.DeleteFile(itunesdbFile);
                string Music = "/iTunes_Control/Music";
                string Artwork2 = "/iTunes_Control/Artwork";
                string Artwork3 = "/iTunes_Control/iTunes/Artwork";
                string SyncHistory = "/iTunes_Control/Sync";
                // This folder is never deleted as a whole; only its plain files are removed
                // further down, so subfolders other than Artwork stay.
                string iTunesOthers = "/iTunes_Control/iTunes";
                string Recordings = "/Recordings";
                // The results of these DeleteDirectory calls are not checked; a missing folder
                // does not stop the sequence unless the call throws.
                afcFileService.DeleteDirectory(Music, true);
                afcFileService.DeleteDirectory(Artwork2, true);
                afcFileService.DeleteDirectory(Artwork3, true);
                afcFileService.DeleteDirectory(SyncHistory, true);
                afcFileService.DeleteDirectory(Recordings, true);
                // Recordings is deleted and then recreated empty so the path still exists.
                if (!afcFileService.DirectoryExists(Recordings))
                {
                    afcFileService.CreateDirectory(Recordings);
                }
                // Only plain files in iTunes are removed; files whose name contains ".sidf" are
                // kept.
                if (afcFileService.DirectoryExists(iTunesOthers))
                {
                    ICollection<string> files = afcFileService.GetFiles(iTunesOthers, IOS.Protocols.AFCFileType.File);
                    if (files != null && files.Count > 0)
                    {
                        foreach (string file in files)
                        {
                            // string.Contains is ordinal and case-sensitive, so a name containing
                            // ".SIDF" in upper case is still deleted.
                            if (!file.Contains(".sidf"))
                            {
                                afcFileService.DeleteFile(file);
                            }
                        }
                    }
                    else
                    {
                        // result is still true here; the catch block is the only place that sets
                        // it to false.
                        result = true;
                    }
                }
                else
                {
                    // When iTunes is missing it is created empty.
                    afcFileService.CreateDirectory(iTunesOthers);
                }
                // Progress marks are fixed: 50 after the iTunes steps, then 70, 80 and 100 after
                // Podcasts, Books and Purchases.
                base.OnProgress(50);
                string Podcasts = "/Podcasts";
                // Each of Podcasts, Books and Purchases gets the same pattern: delete, and if the
                // directory still holds files delete again; if it is gone, recreate it empty.
                afcFileService.DeleteDirectory(Podcasts, true);
                if (afcFileService.DirectoryExists(Podcasts))
                {
                    ICollection<string> files2 = afcFileService.GetFiles(Podcasts, IOS.Protocols.AFCFileType.File);
                    if (files2 != null && files2.Count > 0)
                    {
                        // This second recursive delete is not checked; a folder that still exists
                        // after it is left in place and not recreated.
                        afcFileService.DeleteDirectory(Podcasts, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(Podcasts);
                }
                base.OnProgress(70);
                string Books = "/Books";
                afcFileService.DeleteDirectory(Books, true);
                if (afcFileService.DirectoryExists(Books))
                {
                    ICollection<string> files3 = afcFileService.GetFiles(Books, IOS.Protocols.AFCFileType.File);
                    if (files3 != null && files3.Count > 0)
                    {
                        afcFileService.DeleteDirectory(Books, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(Books);
                }
                base.OnProgress(80);
                string Purchases = "/Purchases";
                afcFileService.DeleteDirectory(Purchases, true);
                if (afcFileService.DirectoryExists(Purchases))
                {
                    ICollection<string> files4 = afcFileService.GetFiles(Purchases, IOS.Protocols.AFCFileType.File);
                    if (files4 != null && files4.Count > 0)
                    {
                        afcFileService.DeleteDirectory(Purchases, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(Purchases);
                }
                base.OnProgress(100);
            }
            catch (Exception ex)
            {
                // ErrorText keeps the exception message for the caller, alongside the log line.
                this.ErrorText = "DelAllMedia failed: " + ex.Message;
                Loger.WriteLine(this.ErrorText, LogLevel.Error);
                // Any exception returns false, so steps after the failed one are not run.
                result = false;
            }
            return result;
        }
	}
}
