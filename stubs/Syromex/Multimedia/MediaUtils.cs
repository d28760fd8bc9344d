// Stand-in for the multimedia library's helpers.
namespace Syromex.Multimedia
{
	public static class MediaUtils
	{
		/// <summary>Packs four characters into a code, first character lowest: "WAV " -> 0x20564157.</summary>
		public static uint MakeFourCC(string code)
		{
			uint result = 0;
			for (int i = 3; i >= 0; i--)
			{
				result = (result << 8) | (byte)(i < code.Length ? code[i] : ' ');
			}
			return result;
		}
	}
}
