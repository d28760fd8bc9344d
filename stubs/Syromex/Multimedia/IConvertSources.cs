// Stand-in for the multimedia library's list of conversion inputs.
using ZALRELIN.Device;

namespace Syromex.Multimedia
{
	public interface IConvertSources
	{
		IConvertSource Add(string name, IFileProvider provider, DEC_MODEL decodeModel, double timelineStart);
	}
}
