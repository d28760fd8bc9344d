/*
 * Groups playable media under a caller-built key, so each key's list holds every item that shares
 * that key and lists longer than one mark duplicates.
 */
using System.Collections.Generic;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Music
{
	public class DeviceDuplicateMediaList
	{
		/// <summary>
		/// duplicate list.
		/// </summary>
		public Dictionary<string, List<IPlayableMedia>> duplicateMediaGroup = new Dictionary<string, List<IPlayableMedia>>();

		internal void AddDuplicateMedia(string key, IPlayableMedia curMedia)
		{
			if (duplicateMediaGroup.ContainsKey(key))
			{
				// Cloud media is inserted at index 0, so it leads its group; other media is
				// appended in the order it arrives.
				if (DeviceManagerUtil.IsCloudMedia(curMedia))
					duplicateMediaGroup[key]
						.Insert(0, curMedia);
				else
					duplicateMediaGroup[key]
						.Add(curMedia);
			}
			else
			{
				// A key seen for the first time gets a one-item list, so unique tracks also get a
				// group.
				duplicateMediaGroup
					.Add(key, new List<IPlayableMedia>() { curMedia });
			}
		}
	}
}
