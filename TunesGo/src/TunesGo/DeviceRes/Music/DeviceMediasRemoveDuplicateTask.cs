/*
 * Scans a device's music in the background and groups tracks by a key built from the chosen
 * fields: title always, plus artist, album and size when checked. OnWork starts the scan only in
 * the ReadyScan or ReScan step. The scan runs on its own AsyncTask, sets the step to Scanning,
 * fills the shared DeviceDuplicateMediaList and then calls scanComplete. iOS and iOS backup
 * devices read MediaManager.Medias, filtered by category. Other platforms read
 * MusicManager.Musics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;
using DORLAVIO.Ctrls;

namespace TunesGo.DeviceRes.Music
{
	public class DeviceMediasRemoveDuplicateTask : AsyncTask
	{
		private DeviceRemoveDuplicateMediaStep operateStep = DeviceRemoveDuplicateMediaStep.ReadyScan;
		private DeviceDuplicateMediaList devDuplicateMedias;
		private IMobileDevice curDevice;
		/// <summary>
		/// Title matching is on by default and no constructor argument turns it off.
		/// </summary>
		private bool nameChecked = true;
		private bool artistChecked;
		private bool albumChecked;
		private bool sizeChecked;

		private GPhotoView listView = null;
		private SyncCompletedHandler scanComplete = null;
		private SyncCompletedHandler deleteComplete = null;
		private List<MediaCategoryType> categoryTypeList = null;

		public DeviceMediasRemoveDuplicateTask(IMobileDevice device,
			GPhotoView listView,
			bool artistChecked,
			bool albumChecked,
			bool sizeChecked,
			SyncCompletedHandler scanComplete,
			SyncCompletedHandler deleteComplete,
            List<MediaCategoryType> categoryList = null)
		{
			this.curDevice = device;
			this.listView = listView;
			this.artistChecked = artistChecked;
			this.albumChecked = albumChecked;
			this.sizeChecked = sizeChecked;
			this.scanComplete = scanComplete;
			this.deleteComplete = deleteComplete;
			this.devDuplicateMedias = new DeviceDuplicateMediaList();
			categoryTypeList = categoryList;
		}

		/// <summary>
		/// The setter raises OptStepChanged with the new step first and the old step second, even
		/// when both are the same.
		/// </summary>
		public DeviceRemoveDuplicateMediaStep OptStep
		{
			get { return operateStep; }
			set
			{
				DeviceRemoveDuplicateMediaStep oldStep = operateStep;
				operateStep = value;
				if (OptStepChanged != null)
				{
					OptStepChanged(value, oldStep);
				}
			}
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy; each new scan clears it.
		/// </summary>
		public Dictionary<string, List<IPlayableMedia>> DuplicateMediaGroup
		{
			get { return this.devDuplicateMedias.duplicateMediaGroup; }
		}

		public event DevDelDuplicateMediaStepEventHandler OptStepChanged;


		protected override bool OnWork(object workUserState)
		{
			if (operateStep == DeviceRemoveDuplicateMediaStep.ReadyScan
				|| operateStep == DeviceRemoveDuplicateMediaStep.ReScan)
			{
				// scanComplete runs when the inner scan task finishes, not when this task's OnWork
				// returns.
				AsyncTask scanRootTask = new AsyncTask(this.ScranDuplicateMedias, workUserState, scanComplete, null);
				scanRootTask.Start();
			}
			return base.OnWork(workUserState);
		}

		private bool ScranDuplicateMedias(AsyncTask sender, object userState)
		{
			OptStep = DeviceRemoveDuplicateMediaStep.Scanning;
			try
			{
				// Clearing first keeps a rescan from adding to groups left from the previous scan.
				devDuplicateMedias.duplicateMediaGroup.Clear();
				string index;
				if (curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS
					|| curDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOSBackup)
				{
					// The media library is loaded and waited on only when it is neither opened nor
					// synced yet.
					if (curDevice.MediaManager.SyncState != SyncState.Opened
						&& curDevice.MediaManager.SyncState != SyncState.SyncSuccessfully)
					{
						curDevice.MediaManager.Load()
							.WaitDone();
					}

					foreach (var media in curDevice.MediaManager.Medias)
					{
						// A null category list means all categories; the category filter is
						// applied only on this iOS path.
						if (categoryTypeList != null
							&& !categoryTypeList.Contains(media.Category))
							continue;

						if (media.MediaType == MediaType.Music)
						{
							// Cancelling stops the loop but keeps the groups built so far.
							if (IsCancelled)
							{
								break;
							}
							// A field that is unchecked or empty becomes an empty segment, so
							// title "Hello", artist "Adele", album unchecked and size unchecked
							// give the key "hello_adele__".
							index = (nameChecked && !String.IsNullOrEmpty(media.Title) ? media.Title.ToLower() : String.Empty) +
										"_" +
										(artistChecked && !String.IsNullOrEmpty(media.Artist) ? media.Artist.ToLower() : String.Empty) +
										"_" +
										(albumChecked && !String.IsNullOrEmpty(media.Album) ? media.Album.ToLower() : String.Empty) +
										"_" +
										(sizeChecked ? media.Size.ToString() : String.Empty);
							devDuplicateMedias.AddDuplicateMedia(index, media);
						}
					}
				}
				else
				{
					if (curDevice.MusicManager.SyncState != SyncState.Opened
						&& curDevice.MusicManager.SyncState != SyncState.SyncSuccessfully)
					{
						curDevice.MusicManager.Load()
							.WaitDone();
					}

					foreach (var music in curDevice.MusicManager.Musics)
					{
						if (music.MediaType == MediaType.Music)
						{
							if (IsCancelled)
							{
								break;
							}
							index = (nameChecked && !String.IsNullOrEmpty(music.Title) ? music.Title.ToLower() : String.Empty) +
										"_" +
										(artistChecked && !String.IsNullOrEmpty(music.Artist) ? music.Artist.ToLower() : String.Empty) +
										"_" +
										(albumChecked && !String.IsNullOrEmpty(music.Album) ? music.Album.ToLower() : String.Empty) +
										"_" +
										(sizeChecked ? music.Size.ToString() : String.Empty);
							devDuplicateMedias.AddDuplicateMedia(index, music);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged; the method still returns true, so scanComplete runs with
				// whatever groups were built.
				ZALRELIN.Common.Loger.Write(ex);
			}

			return true;
		}
	}
}
