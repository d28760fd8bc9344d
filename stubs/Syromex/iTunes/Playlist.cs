// Stand-in for an iTunes playlist: one entry of the library's Playlists array.
using Foundation;
using ZALRELIN.Device;

namespace Syromex.iTunes
{
	public class Playlist
	{
		internal readonly NSDictionary Entry;
		private readonly PlaylistItemCollection items = new PlaylistItemCollection();

		internal Playlist(NSDictionary entry)
		{
			Entry = entry;
			NSArray list = entry.ObjectForKey(new NSString("Playlist Items")) as NSArray;
			if (list != null)
			{
				foreach (NSObject item in list.Items)
				{
					NSDictionary dict = item as NSDictionary;
					if (dict != null)
					{
						items.Add(new PlaylistItem(iTunesLibrary.GetInt(dict, "Track ID")));
					}
				}
			}
		}

		public string Name
		{
			get
			{
				NSObject name = Entry.ObjectForKey(new NSString("Name"));
				return name == null ? string.Empty : name.ToString();
			}
		}

		public string Title
		{
			get { return Name; }
		}

		/// <summary>The built-in list this is (e.g. 4 Music, 2 Movies, 10 Podcasts), 0 for none.</summary>
		public int DistinguishedKind
		{
			get { return iTunesLibrary.GetInt(Entry, "Distinguished Kind"); }
		}

		public PlaylistKind Kind
		{
			get
			{
				if (Entry.ObjectForKey(new NSString("Master")) != null)
				{
					return PlaylistKind.General;
				}
				return DistinguishedKind != 0 ? PlaylistKind.Standard : PlaylistKind.User;
			}
		}

		public PlaylistType Type
		{
			get { return Entry.ObjectForKey(new NSString("Smart Info")) != null ? PlaylistType.PlaylistSmart : PlaylistType.Common; }
		}

		public PlaylistItemCollection Items
		{
			get { return items; }
		}

		public int ItemCount
		{
			get { return items.Count; }
		}

		public void AddTrack(int trackId)
		{
			items.Add(new PlaylistItem(trackId));
		}

		internal void WriteItems()
		{
			NSArray list = new NSArray();
			foreach (PlaylistItem item in items)
			{
				NSDictionary dict = new NSDictionary();
				dict.Entries["Track ID"] = new NSNumber((long)item.TrackId);
				list.Items.Add(dict);
			}
			Entry.Entries["Playlist Items"] = list;
		}
	}
}
