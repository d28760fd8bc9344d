/*
 * Orders backup entries by their files' last write time, newest first, with null entries placed
 * last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;

namespace TunesGo.ToolBox.BackupAndRestore.Restore
{
	public class BackupFileInfoCompare : IComparer<IBackupFileInfo>
	{
		public int Compare(IBackupFileInfo x, IBackupFileInfo y)
		{
			// A null sorts after any non-null entry, and two nulls are equal.
			if (x == null)
			{
				if (y != null)
				{
					return 1;
				}
				return 0;
			}
			else if (y == null)
			{
				if (x != null)
				{
					return -1;
				}
				return 0;
			}
			DateTime modifiedYTime = File.GetLastWriteTime(y.FilePath);
		    DateTime modifiedXTime = File.GetLastWriteTime(x.FilePath);
		    // Comparing y to x reverses ascending order.
		    return modifiedYTime.CompareTo(modifiedXTime);
		}
	}
}
