// Stand-in for the iTunes library's track record: one entry of the library's Tracks dict.
using Foundation;

namespace Syromex.iTunes
{
	public class Track
	{
		internal readonly NSDictionary Entry;

		internal Track(NSDictionary entry)
		{
			Entry = entry;
		}

		public int TrackId
		{
			get { return iTunesLibrary.GetInt(Entry, "Track ID"); }
		}

		public string Name
		{
			get { return Text("Name"); }
		}

		public string Artist
		{
			get { return Text("Artist"); }
		}

		/// <summary>The size the library records, or else that of the track's file.</summary>
		public long Size
		{
			get
			{
				NSNumber size = Entry.ObjectForKey(new NSString("Size")) as NSNumber;
				if (size != null)
				{
					return System.Convert.ToInt64(size.Value);
				}
				string file = Path == null ? null : (System.Uri.IsWellFormedUriString(Path, System.UriKind.Absolute) ? new System.Uri(Path).LocalPath : Path);
				return file != null && System.IO.File.Exists(file) ? new System.IO.FileInfo(file).Length : 0;
			}
		}

		private string Text(string key)
		{
			NSObject value = Entry.ObjectForKey(new NSString(key));
			return value == null ? string.Empty : value.ToString();
		}

		/// <summary>The track's Location, a file URL as the library stores it.</summary>
		public string Path
		{
			get
			{
				NSObject location = Entry.ObjectForKey(new NSString("Location"));
				return location == null ? null : location.ToString();
			}
			set { Entry.Entries["Location"] = new NSString(value); }
		}
	}
}
