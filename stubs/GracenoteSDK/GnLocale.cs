// Stand-in for the Gracenote SDK locale: metadata would come in English; nothing is downloaded.
namespace GracenoteSDK
{
	public class GnLocale
	{
		private static GnLocale groupDefault;
		private readonly GnLanguage language;

		public GnLocale(GnLocaleGroup group, GnLanguage language, GnRegion region, GnDescriptor descriptor, GnUser user, GnStatusEventsDelegate statusEvents)
		{
			this.language = language;
		}

		public void SetGroupDefault()
		{
			groupDefault = this;
		}
	}
}
