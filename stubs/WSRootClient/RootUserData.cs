// Stand-in for the native root client's callback data.
using System.Runtime.InteropServices;

namespace WSRootClient
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RootUserData
	{
	}
}
