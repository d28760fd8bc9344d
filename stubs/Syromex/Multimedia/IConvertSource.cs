// Stand-in for the multimedia library's conversion input.
namespace Syromex.Multimedia
{
	public interface IConvertSource
	{
		/// <summary>Duration in seconds.</summary>
		double TimeLength { get; }
	}
}
