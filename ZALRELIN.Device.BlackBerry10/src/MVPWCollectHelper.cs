/*
 * Gathers photo, audio, voice-memo and video file paths from the media tree at "<root>/M/media"
 * and sorts the files into lists by extension. Each public Get method rebuilds its own list and
 * feeds its folder scans through UpdateList. UpdateList classifies each file and hands it to
 * AddToList. AddToList drops small files, then either copies a renamed file into a NewPhoto,
 * NewAudio or NewVideo folder and lists the copy, or lists the original path. The scan of the
 * "documents" folder is cached in otherFileList, and later Get calls reuse it once it holds any
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
	public class MVPWCollectHelper
	{
		/// <summary>
		/// Result lists. Each is replaced by a new list at the start of its Get method and is null
		/// before that; AddToList writes into whichever one matches the media type code.
		/// </summary>
		private List<string> photoList;
		private List<string> musicList;
		private List<string> videoList;
		private List<string> voiceMemoList;

		/// <summary>
		/// Every scanned folder and the three output folders sit below this combined "M/media"
		/// path.
		/// </summary>
		private string mediaRootPath;
		private string newPhotoPath;
		private string newMusicPath;
		private string newVideoPath;
		private string rootPath;

		/// <summary>
		/// Cached recursive listing of the "documents" folder, shared by all three Get methods; it
		/// is rescanned only while it is null or empty.
		/// </summary>
		private List<FileInfo> otherFileList;
		/// <summary>
		/// These lists are tested with string Contains, so any substring of the semicolon-separated
		/// text matches. UpdateList tries photo, then video, then audio, and the first match
		/// decides.
		/// </summary>
		public string photoFormat = ".bmp;.jpg;.jpeg;.gif;.png;.tif;.tiff;";
		public string audioFormat = ".mp3;.aac;.ac3;.ape;.aif;.aiff;.amr;.au;.flac;.m4a;.mka;.mpa;.mp2;.ogg;.wav;.wma;.3g2;.m4r;.cue;.m4b";
		public string videoFormat = ".mp4;.m4v;.3gp;.mpeg;.mpg;.dat;.avi;.mov;.asf;.wmv;.vob;.mkv;.flv;.3gs";

		public MVPWCollectHelper(string rootPath)
		{
			this.rootPath = rootPath;
			mediaRootPath = System.IO.Path.Combine(rootPath, @"M/media");
			if (!OSUtils.IsWindows)
			{
				// On non-Windows hosts, backslashes become forward slashes so the path uses one
				// separator throughout.
				mediaRootPath = mediaRootPath.Replace("\\", "/");
			}

			// Constructing the helper creates the three output folders on disk at once, so
			// AddToList can copy into them without checking.
			CreateDirectory();
		}

		private void CreateDirectory()
		{
			newPhotoPath = System.IO.Path.Combine(mediaRootPath, "NewPhoto");
			newMusicPath = System.IO.Path.Combine(mediaRootPath, "NewAudio");
			newVideoPath = System.IO.Path.Combine(mediaRootPath, "NewVideo");

			if (!Directory.Exists(newPhotoPath))
			{
				Directory.CreateDirectory(newPhotoPath);
			}
			if (!Directory.Exists(newMusicPath))
			{
				Directory.CreateDirectory(newMusicPath);
			}
			if (!Directory.Exists(newVideoPath))
			{
				Directory.CreateDirectory(newVideoPath);
			}
		}

		#region Get List
		public List<string> GetMusics(bool addVoiceMemo)
		{
			System.Diagnostics.Trace.WriteLine("<MT_BB> start get musicList...");
			// Both lists are replaced on every call, even when addVoiceMemo is false, so
			// VoiceMemoArray is empty rather than null afterwards.
			this.musicList = new List<string>();
			this.voiceMemoList = new List<string>();
			DirectoryInfo musicDirectory = null;
			string musicPath = System.IO.Path.Combine(mediaRootPath, @"music");
			if (System.IO.Directory.Exists(musicPath))
			{
				musicDirectory = new DirectoryInfo(musicPath);
				// The music folder is searched recursively and only audio files are kept; audio
				// files found under "documents" are added after them.
				FileInfo[] fis = musicDirectory.GetFiles("*", SearchOption.AllDirectories);
				UpdateList(fis, false, false, true);
				AddTooLongPathFile(true, false, false);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("<MT_BB>GetMusics path does not exist: " + musicPath);
			}

			if (addVoiceMemo)
			{
				string voicePath = System.IO.Path.Combine(mediaRootPath, @"voice");
				if (System.IO.Directory.Exists(voicePath))
				{
					DirectoryInfo voiceDirectory = new DirectoryInfo(voicePath);
					// Voice memos come only from the top level of "voice" and need an audio
					// extension. They go through media type 3 into voiceMemoList, which is then
					// appended to musicList, so each memo appears in both lists.
					FileInfo[] fis = voiceDirectory.GetFiles("*", SearchOption.TopDirectoryOnly);
					foreach (FileInfo fi in fis)
					{
						string newName = BlackBerry10Utils.ConvertFileName(fi.Name);
						if (audioFormat.Contains(fi.Extension.ToLower()))
						{
							AddToList(3, fi, newName);
						}
					}
					musicList.AddRange(voiceMemoList);
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("<MT_BB>GetMusics path does not exist: " + voicePath);
				}
			}

			System.Diagnostics.Trace.WriteLine("<MT_BB> end get musicList..." + this.musicList.Count);
			return musicList;
		}

		public List<string> GetPhotos(bool addWallPaper)
		{
			System.Diagnostics.Trace.WriteLine("<MT_BB> start get photoList...");
			photoList = new List<string>();
			// Photos are gathered in this order: "documents" photos, top-level "camera" photos,
			// the recursive "photos" folder, then wallpapers when requested.
			AddTooLongPathFile(false,false,true);
			AddCamera(true, false);
			AddSyncPhotos();

			if (addWallPaper)
			{
				AddWallPapers();
			}
			
			System.Diagnostics.Trace.WriteLine("<MT_BB> end get photoList..." + this.photoList.Count);
			return photoList;
		}

		public List<string> GetVideos()
		{
			System.Diagnostics.Trace.WriteLine("<MT_BB> start get videoList...");
			videoList = new List<string>();
			// Videos are gathered in this order: top-level "camera" videos, "documents" videos,
			// then the recursive "videos" folder.
			AddCamera(false, true);
			AddTooLongPathFile(false,true,false);
	
			DirectoryInfo videoDirectory = null;
			string videoPath = System.IO.Path.Combine(mediaRootPath, @"videos");
		    if (System.IO.Directory.Exists(videoPath))
			{
				videoDirectory = new DirectoryInfo(videoPath);
				FileInfo[] fis = videoDirectory.GetFiles("*", SearchOption.AllDirectories);
				UpdateList(fis, false, true, false);
		    }
		    else
		    {
		        System.Diagnostics.Trace.WriteLine("<MT_BB>GetVideos path does not exist: " + videoPath);
		    }

			System.Diagnostics.Trace.WriteLine("<MT_BB> end get videoList..." + this.videoList.Count);
			return videoList;
		}

		private void AddTooLongPathFile(bool addAudio,bool addVideo,bool addPhoto)
		{
			// Example: if the first call finds "documents" missing, the cache stays empty, so the
			// next Get call checks the folder again.
			if (otherFileList == null || otherFileList.Count == 0)
			{
				otherFileList = new List<FileInfo>();
				string otherFilePath = Path.Combine(mediaRootPath, @"documents");
			    if (System.IO.Directory.Exists(otherFilePath))
			    {
			        DirectoryInfo otherDirectory = new DirectoryInfo(otherFilePath);
			        otherFileList.AddRange(otherDirectory.GetFiles("*", SearchOption.AllDirectories));
			    }
			    else
			    {
			        System.Diagnostics.Trace.WriteLine("<MT_BB>AddTooLongPathFile path does not exist: " + otherFilePath);
			    }
			}

			// The same cached files are filtered again with this call's flags, so a document
			// enters only the lists that were asked for.
			UpdateList(otherFileList.ToArray(), addPhoto, addVideo, addAudio);
		}

		private void AddWallPapers()
		{
			string walPaperPath = Path.Combine(mediaRootPath, @"protected_media/wallpaper");
			if (!OSUtils.IsWindows)
			{
				walPaperPath = walPaperPath.Replace("\\", "/");
			}

            if (System.IO.Directory.Exists(walPaperPath))
            {
                DirectoryInfo walpaperDirectory = new DirectoryInfo(walPaperPath);
                foreach (FileInfo fi in walpaperDirectory.GetFiles("*", SearchOption.AllDirectories))
                {
                    // A ".jpgp" wallpaper is copied beside its source as ".jpg", overwriting any
                    // file of that name, and the copy path goes straight into photoList without
                    // AddToList's size limit or duplicate check. Example: "a.jpgp" yields "a.jpg"
                    // in the same folder.
                    if (fi.Extension.ToLower() == ".jpgp")
                    {
                        string newPath = Path.Combine(fi.DirectoryName, Path.GetFileNameWithoutExtension(fi.FullName) + ".jpg");
                        File.Copy(fi.FullName, newPath, true);
                        photoList.Add(newPath);
                    }
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("<MT_BB>AddWallPapers path does not exist: " + walPaperPath);
            }
		}

		private void AddSyncPhotos()
		{
			DirectoryInfo syncPhotosDirectory = null;
			string syncPhotosPath = System.IO.Path.Combine(mediaRootPath, @"photos");
            if (System.IO.Directory.Exists(syncPhotosPath))
			{
				syncPhotosDirectory = new DirectoryInfo(syncPhotosPath);
				FileInfo[] fis = syncPhotosDirectory.GetFiles("*", SearchOption.AllDirectories);
				UpdateList(fis, true, false, false);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("<MT_BB>AddSyncPhotos path does not exist: " + syncPhotosPath);
            }
		}


		private void AddCamera(bool addPhoto,bool addVideo)
		{
			DirectoryInfo cameraDirectory = null;
			string cameraPath = System.IO.Path.Combine(mediaRootPath, @"camera");
            if (System.IO.Directory.Exists(cameraPath))
			{
				cameraDirectory = new DirectoryInfo(cameraPath);
				// GetFiles with no arguments lists only the top level of "camera", unlike the
				// recursive scans of the other folders.
				FileInfo[] fis = cameraDirectory.GetFiles();
				UpdateList(fis, addPhoto, addVideo, false);
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("<MT_BB>AddCamera path does not exist: " + cameraPath);
            }
		}
		#endregion

		#region base method

		/// <summary>
		/// A file is skipped when its extension matches none of the three lists, or when its
		/// matched kind is not requested by its flag.
		/// </summary>
		private void UpdateList(FileInfo[] files, bool addPhoto, bool addVideo, bool addAudio)
		{
		    foreach (FileInfo fi in files)
		    {
                string newName = BlackBerry10Utils.ConvertFileName(fi.Name);
                string lowExti = fi.Extension.ToLower();
                if (photoFormat.Contains(lowExti)) //photo
                {
                    if (!addPhoto)
                    {
                        continue;
                    }
                    AddToList(1, fi, newName);
                }
                else if (videoFormat.Contains(fi.Extension.ToLower()))//video
                {
                    if (!addVideo)
                    {
                        continue;
                    }
                    AddToList(4, fi, newName);
                }
                else if (audioFormat.Contains(lowExti)) //audio
                {
                    if (!addAudio)
                    {
                        continue;
                    }
                    AddToList(2, fi, newName);
                }
		    }
		}

		private void AddToList(int mediaType, FileInfo file, string newName)
		{
			// Files of 1024 bytes or fewer are dropped before any copy.
			if (file.Length <= 1024) //file is too little can ignore
			{
				return;
			}

			string newPath = string.Empty;
			List<string> list = null;
			// Codes 1, 2, 3 and 4 select photo, music, voice memo and video; voice memos share the
			// NewAudio folder with music.
			switch (mediaType) //media type :photo->1  music->2 video->4
			{
				case 1:
					newPath = newPhotoPath;
					list = photoList;
					break;
				case 2:
					newPath = newMusicPath;
					list = musicList;
					break;
				case 3:
					newPath = newMusicPath;
					list = voiceMemoList;
					break;
				case 4:
					newPath = newVideoPath;
					list = videoList;
					break;
			}

			// If ConvertFileName changes the name and the result has no "?", the file is copied
			// under the new name with overwrite and the copy path is listed. A failed copy is
			// swallowed and the file is left out. If the name is unchanged, the original full path
			// is listed instead.
			if (file.Name != newName && !newName.Contains("?")) //if file name include "?", we can't create a file like it.so skip
			{
				try
				{
					string toPath = Path.Combine(newPath, newName);
					File.Copy(file.FullName, toPath,true);

					// Two sources that convert to the same name share one target path; the later
					// copy overwrites the earlier one, and Contains keeps that path listed once.
					if (!list.Contains(toPath))
					{
						list.Add(toPath);
					}
				}
				catch
				{ }
			}
			else
			{
				if (!list.Contains(file.FullName))
				{
					list.Add(file.FullName);
				}
			}
		}
		#endregion

		#region properity
		//get list
		public string[] PhotoArray
		{
			// Each array is a snapshot of its list. The backing list is null until its Get method
			// has run, so reading the array earlier throws NullReferenceException.
			get { return photoList.ToArray(); }
		}

		public string[] MusicArray
		{
			get { return musicList.ToArray(); }
		}

		public string[] VideoArray
		{
			get { return videoList.ToArray(); }
		}

		public string[] VoiceMemoArray
		{
			get { return voiceMemoList.ToArray(); }
		}

		#endregion
	}
}
