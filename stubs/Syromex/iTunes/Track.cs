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
