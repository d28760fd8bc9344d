namespace DORLAVIO.Ctrls
{
	/// <summary>How a thumbnail fills its cell: cropped to fill it, or zoomed to fit inside.</summary>
	public enum GPhotoSizeMode
	{
		ZoomToFit,
		AutoFill
	}
}
