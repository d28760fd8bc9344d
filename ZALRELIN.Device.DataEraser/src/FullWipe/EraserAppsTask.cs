/*
 * Removes apps from an iOS device during a full wipe, and holds helpers that clear the root of the
 * device's AFC file area. OnWork reads the owner device's app list, loading it first when it is
 * empty. It then tries to uninstall, one at a time, the apps not flagged as developed, and reloads
 * the list at the end. DelOtherFiles deletes every root folder outside a fixed keep list, plus all
 * root files. DelAllDownAndInstallFailed deletes a fixed set of folders and recreates two of them.
 */
namespace ZALRELIN.Device.DataEraser.FullWipe
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using ZALRELIN.Common;
	using ZALRELIN.Device.IOS;
	using ZALRELIN.Device.IOS.Apps;
	using ZALRELIN.Device.IOS.Protocols;
	using ZALRELIN.Device.IOS.Protocols.Tasks;
	internal class EraserAppsTask : AsyncTask
	{
		/// <summary>
		/// Device whose app manager and AFC file service the methods here work on.
		/// </summary>
		private WipeDevice owner;

		public EraserAppsTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
		{
			this.owner = owner;
		}
        /// <summary>
        /// Returns false only when an app's second uninstall attempt fails; a null app list, a
        /// cancellation or failed first attempts all still return true.
        /// </summary>
        protected override bool OnWork(object userstate)
        {
            bool result = true;
            Loger.WriteLine("Start EraserAppsTask", LogLevel.Free);
            if (this.owner.Device.AppManager.Applications != null)
            {
                // An empty list is loaded through the base task before iterating, so a list that
                // was never loaded is not treated as a device with no apps.
                if (this.owner.Device.AppManager.Applications.Count <= 0)
                {
                    base.ExecuteTask(this.owner.Device.AppManager.Applications.Load(), 0.5);
                }
                foreach (iOSAppItem item in this.owner.Device.AppManager.Applications)
                {
                    // Cancellation is checked once per app and leaves result unchanged, so the
                    // final reload still runs.
                    if (base.IsCancelled)
                    {
                        break;
                    }
                    // Apps with the DevelopedApp bit set are skipped in both attempts.
                    if ((item.AppAttributes & AppAttributes.DevelopedApp) != AppAttributes.DevelopedApp)
                    {
                        if (!base.ExecuteTask(new UnInstallAppTask(item, null, null, null), 0.0))
                            Loger.WriteLine("UnInstall app failed: " + item.DisplayName, LogLevel.Error);
                    }
                    // After a 10 ms pause the same app gets a second uninstall attempt. Only a
                    // failure here marks the task failed and ends the loop, which leaves the later
                    // apps in place.
                    base.Sleep(10);
                    if ((item.AppAttributes & AppAttributes.DevelopedApp) != AppAttributes.DevelopedApp)
                    {
                        if (!base.ExecuteTask(new UnInstallAppTask(item, null, null, null), 0.0))
                        {
                            Loger.WriteLine("UnInstall app failed: " + item.DisplayName, LogLevel.Error);
                            result = false;
                            break;
                        }
                    }
                }
                // The list is reloaded with SyncReload so it reflects the device after the
                // removals, including after a break.
                base.ExecuteTask(this.owner.Device.AppManager.Applications.Load(SyncLoadKind.SyncReload));
            }
            return result;
        }

		/// <summary>
		/// Clears the AFC root except for a fixed set of media and staging folders. Any exception
		/// is logged and not rethrown, and it stops the remaining deletions.
		/// </summary>
		private void DelOtherFiles()
		{
            try
            {
                Loger.Trace("Start DelOtherFiles");
                string[] KeeyDirectorys = new string[]
				{
					"/AirFair",
					"/Airlock",
					"/ApplicationArchives",
					"/DCIM",
					"/Downloads",
					"/PhotoData",
					"/Photos",
					"/PhotoStreamsData",
					"/PublicStaging",
					"/Purchases",
					"/Radio",
					"/Recordings",
					"/Safari",
					"/HighlandPark",
					"/Podcasts"
				};
				AFCFileService afcFileService = this.owner.Device.BaseDevice.FileService;
				ICollection<string> directorys = afcFileService.GetDirectories("/");
				bool flag = false;
				foreach (string dir in directorys)
				{
					// flag ends true only if no keep entry matched: each entry sets it, and a
					// case-insensitive match clears it and breaks. For example "/dcim" matches
					// "/DCIM" and is kept, while a name outside the fifteen entries is deleted
					// recursively.
					flag = false;
					string[] array = KeeyDirectorys;
					for (int i = 0; i < array.Length; i++)
					{
						string keeydir = array[i];
						flag = true;
						if (string.Equals(dir, keeydir, StringComparison.InvariantCultureIgnoreCase))
						{
							flag = false;
							break;
						}
					}
					if (flag)
					{
						afcFileService.DeleteDirectory(dir, true);
					}
				}
				// All files directly at the root are removed regardless of name, after the folder
				// pass.
				foreach (string file in afcFileService.GetFiles("/"))
				{
					afcFileService.DeleteFile(file);
				}
			}
            catch (Exception ex)
            {
                Loger.WriteLine("DelOtherFiles failed: " + ex.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// Deletes four fixed root folders, then deletes /Downloads and /PublicStaging and
        /// recreates them when gone. Each DeleteDirectory call overwrites result, so the returned
        /// value reflects only the /PublicStaging deletion. An exception is logged, and whatever
        /// was last assigned is returned.
        /// </summary>
        private bool DelAllDownAndInstallFailed()
        {
            bool result = true;
            try
            {
                Loger.Trace("Start DelAllDownAndInstallFailed");
                AFCFileService afcFileService = this.owner.Device.BaseDevice.FileService;
                string dir = "/CommPlatform";
                result = afcFileService.DeleteDirectory(dir);
                dir = string.Empty;
                dir = "/MyDocuments";
                result = afcFileService.DeleteDirectory(dir);
                dir = string.Empty;
                dir = "/PandaSpace";
                result = afcFileService.DeleteDirectory(dir);
                dir = string.Empty;
                dir = "/jb-install";
                result = afcFileService.DeleteDirectory(dir);
                string downloads = "/Downloads";
                result = afcFileService.DeleteDirectory(downloads);
                // Recreated empty when the delete removed it.
                if (!afcFileService.DirectoryExists(downloads))
                {
                    afcFileService.CreateDirectory(downloads);
                }
                string staging = "/PublicStaging";
                result = afcFileService.DeleteDirectory(staging);
                if (!afcFileService.DirectoryExists(staging))
                {
                    afcFileService.CreateDirectory(staging);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("DelAllDownAndInstallFailed failed: " + ex.Message, LogLevel.Error);
            }
            return result;
        }
	}
}
