// Stand-in for the Gracenote SDK manager: it needs its licence file to start, and the Gracenote service cannot be reached, so no online user can be registered.
using System.IO;

namespace GracenoteSDK
{
	public class GnManager
	{
		public GnManager(string libraryPath, string licensePath, GnLicenseInputMode mode)
		{
			if (!File.Exists(licensePath))
			{
				throw new FileNotFoundException("Gracenote licence file not found", licensePath);
			}
		}

		/// <summary>A local-only user is made here; online registration needs the service, which is not reachable.</summary>
		public GnString UserRegister(GnUserRegisterMode mode, string clientId, string clientIdTag, string applicationVersion)
		{
			if (mode != GnUserRegisterMode.kUserRegModeLocalOnly)
			{
				throw new IOException("The Gracenote service cannot be reached");
			}
			return new GnString(GnUser.LocalPrefix + clientId);
		}
	}
}
