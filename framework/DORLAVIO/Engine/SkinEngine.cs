using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DORLAVIO.Engine
{
	/// <summary>
	/// The active skin. Skin packages are encrypted and not read: an image is found only as a plain
	/// file in Skins/&lt;skin&gt;/ beside the program, and a missing one draws as a blank.
	/// </summary>
	public static class SkinEngine
	{
		private static string skinName = string.Empty;
		private static readonly Dictionary<string, Image> cache = new Dictionary<string, Image>();

		public static void ChangeSkin(string skinName, string key)
		{
			lock (cache)
			{
				SkinEngine.skinName = skinName ?? string.Empty;
				cache.Clear();
			}
		}

		/// <summary>A new copy of the skin image, owned by the caller; null when the skin has none.</summary>
		public static Image LoadImage(string name)
		{
			string path = FindFile(name);
			if (path == null)
				return null;
			using (FileStream stream = File.OpenRead(path))
				return new Bitmap(Image.FromStream(stream));
		}

		/// <summary>The shared skin image the controls draw, or null.</summary>
		internal static Image GetSkinImage(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			lock (cache)
			{
				Image image;
				if (!cache.TryGetValue(name, out image))
				{
					try
					{
						image = LoadImage(name);
					}
					catch (Exception)
					{
						image = null;
					}
					cache[name] = image;
				}
				return image;
			}
		}

		private static string FindFile(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skins", skinName);
			string path = Path.Combine(dir, name.Replace('\\', Path.DirectorySeparatorChar));
			if (File.Exists(path))
				return path;
			return File.Exists(path + ".png") ? path + ".png" : null;
		}
	}
}
