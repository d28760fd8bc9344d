/*
 * Erases photo and media-library data from an iOS device over its AFC file service, as one
 * asynchronous task of a full wipe. OnWork only runs DelAllPhoto. That method first removes the
 * iTunes_Control database files and folder, then clears PhotoData, Photos and DCIM in that order,
 * reporting progress at 30, 50 and 100. Each photo folder is deleted recursively, deleted again if
 * it still holds files, and recreated empty if it is gone.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
	internal class EraserPhotosTask : AsyncTask
	{
		/// <summary>
		/// Wipe device that supplies the AFC file service.
		/// </summary>
		private WipeDevice owner;

		public EraserPhotosTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
		}

        protected override bool OnWork(object userstate)
        {
            return this.DelAllPhoto();
        }
        /// <summary>
        /// Returns false only when an exception is thrown, with the message stored in ErrorText; a
        /// folder that survives both deletions still yields true.
        /// </summary>
        private bool DelAllPhoto()
        {
            bool result = true;
            IOS.Protocols.AFCFileService afcFileService = this.owner.Device.BaseDevice.FileService;
            try
            {
                string PhotoData = "/PhotoData";
                string Photos = "/Photos";
                string DCIM = "/DCIM";
                string itunescdbFile = "/iTunes_Control/iTunes/iTunesCDB";
                string itunesdbFile = "/iTunes_Control/iTunes/iTunesDB";
                string iTunes_Control = "/iTunes_Control";
                // The two iTunes database files are deleted by name before their parent folder is
                // removed recursively.
                afcFileService.DeleteFile(itunescdbFile);
                afcFileService.DeleteFile(itunesdbFile);
                afcFileService.DeleteDirectory(iTunes_Control, true);
                afcFileService.DeleteDirectory(PhotoData, true);
                // A folder still present after the recursive delete is checked for plain files
                // (AFCFileType.File). It is deleted a second time only if any remain; an existing
                // folder with no files is left as is. A missing folder is recreated empty, so the
                // path exists afterwards.
                if (afcFileService.DirectoryExists(PhotoData))
                {
                    ICollection<string> files = afcFileService.GetFiles(PhotoData, IOS.Protocols.AFCFileType.File);
                    if (files != null && files.Count > 0)
                    {
                        afcFileService.DeleteDirectory(PhotoData, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(PhotoData);
                }
                // Progress steps are 30 after PhotoData, 50 after Photos and 100 after DCIM; the
                // iTunes cleanup reports none.
                base.OnProgress(30);
                afcFileService.DeleteDirectory(Photos, true);
                if (afcFileService.DirectoryExists(Photos))
                {
                    ICollection<string> files2 = afcFileService.GetFiles(Photos, IOS.Protocols.AFCFileType.File);
                    if (files2 != null && files2.Count > 0)
                    {
                        afcFileService.DeleteDirectory(Photos, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(Photos);
                }
                base.OnProgress(50);
                // DCIM goes through the same delete, recheck and recreate sequence as the two
                // folders above.
                afcFileService.DeleteDirectory(DCIM, true);
                if (afcFileService.DirectoryExists(DCIM))
                {
                    ICollection<string> files3 = afcFileService.GetFiles(DCIM, IOS.Protocols.AFCFileType.File);
                    if (files3 != null && files3.Count > 0)
                    {
                        afcFileService.DeleteDirectory(DCIM, true);
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    afcFileService.CreateDirectory(DCIM);
                }
                base.OnProgress(100);
            }
            catch (Exception ex)
            {
                // Any failure skips the folders not yet handled.
                this.ErrorText = "DelAllPhoto  failed: " + ex.Message;
                Loger.WriteLine(this.ErrorText, LogLevel.Error);
                result = false;
            }
            return result;
        }
	}
}
