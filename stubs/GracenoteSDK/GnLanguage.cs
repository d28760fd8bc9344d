// Stand-in for the Gracenote SDK: metadata languages.
namespace GracenoteSDK
{
	public enum GnLanguage
	{
		kLanguageEnglish
	}
}
