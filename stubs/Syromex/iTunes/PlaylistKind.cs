// Stand-in for the iTunes playlist kinds: the whole library, the library's built-in lists (Music, Movies, ...), and the user's own.
namespace Syromex.iTunes
{
	public enum PlaylistKind
	{
		General,
		Standard,
		User
	}
}
