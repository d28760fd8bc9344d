// Stand-in for the multimedia library's media converter component.
using Syromex.COM;
using ZALRELIN.Device;

namespace Syromex.Multimedia
{
	public interface IRemoteMediaConverter
	{
		IMediaConvertProgress Progress { get; set; }
		string OutputFile { get; set; }
		IFileConsumer OutputStorage { get; set; }
		IConvertSources Sources { get; }
		IMediaEncodeParams EncodeParams { get; }
		EncodeClipTime ClipTime { get; set; }
		COMReturns Start();
		void Stop();
	}
}
