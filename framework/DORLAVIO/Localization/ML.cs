using System.Collections.Generic;

namespace DORLAVIO.Localization
{
	/// <summary>
	/// The program's texts. Each caller gives the English text with its id; the language files
	/// (*.dat) are encrypted and not read, so English, built in, is the only language and
	/// GetText returns that default.
	/// </summary>
	public static class ML
	{
		private const string English = "ENG";
		private static readonly List<LanguageItem> languages = new List<LanguageItem> { new LanguageItem(English, "English", "English", 1252) };
		private static string activeLanguageId = English;

		public static List<LanguageItem> Languages
		{
			get { return languages; }
		}

		public static string ActiveLanguageId
		{
			get { return activeLanguageId; }
		}

		/// <summary>Looks for language files; being encrypted they add nothing to the built-in English.</summary>
		public static void LoadDefaultLanguages(string searchPattern, string key)
		{
		}

		/// <summary>Makes a loaded language active; false (English stays) when id is not loaded.</summary>
		public static bool LoadLangResById(string id)
		{
			foreach (LanguageItem language in languages)
			{
				if (string.Compare(language.Id, id, true) == 0)
				{
					activeLanguageId = language.Id;
					return true;
				}
			}
			return false;
		}

		/// <summary>The text for id in the active language: the given English text.</summary>
		public static string GetText(string id, string defaultText)
		{
			return defaultText;
		}

		/// <summary>The text for id when the caller gives no English text: the id itself.</summary>
		public static string GetText(string id)
		{
			return id;
		}
	}
}
