namespace DORLAVIO.Forms
{
	/// <summary>The thumbnail a photo view asks its items for.</summary>
	public enum ThumbnailSize
	{
		Microscopic,
		Large,
		Thumb180x180
	}
}
