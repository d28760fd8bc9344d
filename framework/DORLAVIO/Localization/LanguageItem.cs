namespace DORLAVIO.Localization
{
	/// <summary>A language the program can show: its id (such as "ENG"), names and code page.</summary>
	public class LanguageItem
	{
		public LanguageItem(string id, string name, string localeName, int codePage)
		{
			Id = id;
			Name = name;
			LocaleName = localeName;
			CodePage = codePage;
		}

		public string Id { get; private set; }

		public string Name { get; private set; }

		public string LocaleName { get; private set; }

		public int CodePage { get; private set; }
	}
}
