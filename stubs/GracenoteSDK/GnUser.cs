// Stand-in for the Gracenote SDK user: a serialized user string.
namespace GracenoteSDK
{
	public class GnUser
	{
		internal const string LocalPrefix = "local:";
		private readonly string serialized;
		private readonly GnUserOptions options = new GnUserOptions();

		public GnUser(string serializedUser, string clientId)
		{
			serialized = serializedUser;
		}

		public bool IsLocalOnly()
		{
			return serialized.StartsWith(LocalPrefix);
		}

		public GnUserOptions Options()
		{
			return options;
		}
	}
}
