// Stand-in for the host media library kinds: which library (music, podcasts, TV) and which application holds it.
namespace ZALRELIN.Device
{
	public enum LibraryType
	{
		Music = 0,
		Library = Music,
		MusicLibrary = Music,
		Podcasts = 1,
		Podcast = Podcasts,
		PodcastLibrary = Podcasts,
		TVShows = 2,
		Movie = TVShows,
		TVShowLibrary = TVShows,
		iTunes = 3,
		iTunesHasOpened = 4,
		iTunesCommon = 5,
		BigSur = 6,
		Catalina = 7
	}
}
