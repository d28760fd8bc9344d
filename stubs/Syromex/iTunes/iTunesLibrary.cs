// Stand-in for the iTunes host's library file: a library kept as an XML property list (the layout of iTunes' own library XML: Tracks dict, Playlists array).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace Syromex.iTunes
{
	public class iTunesLibrary
	{
		private readonly NSDictionary root;
		private readonly TrackCollection tracks = new TrackCollection();
		private readonly PlaylistCollection playlists = new PlaylistCollection();

		private iTunesLibrary(NSDictionary root, string path)
		{
			this.root = root;
			LibFilePath = path;
			NSDictionary trackDict = root.ObjectForKey(new NSString("Tracks")) as NSDictionary;
			if (trackDict != null)
			{
				foreach (NSObject entry in trackDict.Entries.Values)
				{
					if (entry is NSDictionary)
					{
						tracks.Add(new Track((NSDictionary)entry));
					}
				}
			}
			NSArray playlistArray = root.ObjectForKey(new NSString("Playlists")) as NSArray;
			if (playlistArray != null)
			{
				foreach (NSObject entry in playlistArray.Items)
				{
					if (entry is NSDictionary)
					{
						playlists.List.Add(new Playlist((NSDictionary)entry));
					}
				}
			}
		}

		/// <summary>Reads a library; throws when the stream holds no library.</summary>
		public static iTunesLibrary FromStream(Stream stream, string path)
		{
			NSDictionary root = NSDictionary.Load(stream);
			if (root == null)
			{
				throw new InvalidDataException("Not an iTunes library: " + path);
			}
			return new iTunesLibrary(root, path);
		}

		public string LibFilePath { get; private set; }

		/// <summary>The version of the application that wrote the library; 0.0 when it does not say.</summary>
		public Version Version
		{
			get
			{
				NSObject version = root.ObjectForKey(new NSString("Application Version"));
				Version result;
				return version != null && Version.TryParse(version.ToString(), out result) ? result : new Version(0, 0);
			}
		}

		public TrackCollection Tracks
		{
			get { return tracks; }
		}

		public PlaylistCollection Playlists
		{
			get { return playlists; }
		}

		public List<Track> MediaList
		{
			get { return tracks.ToList(); }
		}

		public List<Playlist> PlaylistList
		{
			get { return playlists.List.Where(p => p.Kind != PlaylistKind.General).ToList(); }
		}

		/// <summary>A new track for a file; its id follows the highest one in the library. As iTunes does, it is listed in the library's master list and its Music list (Distinguished Kind 4), when the library has them.</summary>
		public Track AddTrack(string path, string name, string artist, string album)
		{
			NSDictionary entry = new NSDictionary();
			entry.Entries["Track ID"] = new NSNumber((long)(tracks.Count == 0 ? 1 : tracks.Max(t => t.TrackId) + 1));
			entry.Entries["Name"] = new NSString(name ?? string.Empty);
			entry.Entries["Artist"] = new NSString(artist ?? string.Empty);
			entry.Entries["Album"] = new NSString(album ?? string.Empty);
			Track track = new Track(entry);
			track.Path = path;
			tracks.Add(track);
			foreach (Playlist playlist in playlists.List.Where(p => p.Kind == PlaylistKind.General || p.DistinguishedKind == 4))
			{
				playlist.AddTrack(track.TrackId);
			}
			return track;
		}

		/// <summary>A new user playlist, empty.</summary>
		public Playlist AddPlaylist(string name)
		{
			NSDictionary entry = new NSDictionary();
			entry.Entries["Name"] = new NSString(name ?? string.Empty);
			Playlist playlist = new Playlist(entry);
			playlists.List.Add(playlist);
			return playlist;
		}

		public void Save(Stream stream)
		{
			NSDictionary trackDict = new NSDictionary();
			foreach (Track track in tracks)
			{
				trackDict.Entries[track.TrackId.ToString()] = track.Entry;
			}
			root.Entries["Tracks"] = trackDict;
			NSArray playlistArray = new NSArray();
			foreach (Playlist playlist in playlists)
			{
				playlist.WriteItems();
				playlistArray.Items.Add(playlist.Entry);
			}
			root.Entries["Playlists"] = playlistArray;
			root.Save(stream);
		}

		public void Close()
		{
		}

		internal static int GetInt(NSDictionary dict, string key)
		{
			NSNumber number = dict.ObjectForKey(new NSString(key)) as NSNumber;
			return number == null ? 0 : Convert.ToInt32(number.Value);
		}
	}
}
