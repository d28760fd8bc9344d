// Stand-in for the iOS backup protocol SDK's favorite-folder kinds: the two the photo page hides, numbered after the device model's FavoriteSubClass values.
namespace iBackupProtocolSdk
{
	public enum FavoriteFolderSubClass
	{
		Faces = 14,
		Last = 15
	}
}
