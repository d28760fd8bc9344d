/*
 * Runs in the background to overwrite a device's free space. It chooses fill patterns from the
 * owner's wipe level and writes files into a fixed device directory until nearly all available
 * space is used, deleting them after each pattern. OnWork calls GetDateTypeList, FillData and then
 * DeleteFillData in that order. FillData splits the available space into files, and StartFillFile
 * runs one WriteFillDataTask per file, giving each its share of progress. Cancel sets the shared
 * cancelled flag, stops the current writer and removes the directory; both loops check that flag
 * before each pattern and before each file.
 */
namespace ZALRELIN.Device.DataEraser
{
	using System.IO;
	using System.Collections.Generic;
	using ZALRELIN.Device;
	using ZALRELIN.Device.IOS;
	using ZALRELIN.Device.IOS.Protocols;
	using ZALRELIN.Common;

	internal class FillDataTask : AsyncTask
	{

		/// <summary>
		/// Every fill file is written under this device path, so deleting the directory removes all
		/// of them at once.
		/// </summary>
		const string wipefileDir = "/ws_wipedata";

		WipeDevice owner;
		List<FillDataType> DateTypeList;
		/// <summary>
		/// Holds the most recent child writer so that Cancel can stop it mid-write.
		/// </summary>
		WriteFillDataTask fillTask;

		public FillDataTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
			: base(completed, userstate)
		{
			this.owner = owner;
			DateTypeList = new List<FillDataType>();
		}

		#region Override methods

		public override void Cancel()
		{
			base.IsCancelled = true;
			if (fillTask != null)
			{
				fillTask.Cancel();
			}
			base.Sleep(200);
			this.DeleteFillData();
		}

		protected override bool OnWork(object userstate)
		{
			Loger.WriteLine("Start FillDataTask", LogLevel.ALL);
			GetDateTypeList();
			FillData();
			DeleteFillData();
			base.Sleep(1000);
			Loger.WriteLine("End FillDataTask", LogLevel.ALL);
			// The result is false only when the task was cancelled; write failures inside child
			// tasks do not change it.
			if (this.IsCancelled)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		#endregion

		#region Private Methods

		private void FillData()
		{
			Loger.WriteLine("Start Fill Data", LogLevel.ALL);
			// Keeps 100 MiB free. The L on the last factor of maxfilelen makes the final
			// multiplication long, so 11 GiB (11,811,160,064 bytes) does not overflow int.
			long spaceleft = 100 * 1024 * 1024;
			long maxfilelen = 11 * 1024 * 1024 * 1024L;
			string sErrorMsg = string.Empty;
			int fileNumber = 0;
			long filelen = 0l;
			int TNum = DateTypeList.Count;			
			long onefilesize = 0l;

			// Storage info is reloaded before the largest available storage is chosen, so the byte
			// count reflects the current state.
			ExecuteTask(owner.Device.StorageInfos.Load(), 0);
			IStorageSpaceInfo ispacesinfo = owner.Device.StorageInfos.GetMaxAvailableStorage();

            filelen = ispacesinfo.Available;
            // With 100 MiB or less available, nothing is written.
            if (ispacesinfo.Available > spaceleft)
			{
                // Each pattern gets an equal share of progress; High has three patterns, so each
                // gets 1/3. TNum is never zero because GetDateTypeList adds at least one pattern
                // in every case.
                double stepweight = 1.0 / TNum;
                filelen = ispacesinfo.Available - spaceleft;
				foreach (FillDataType eachtype in DateTypeList)
				{
					// if cancele
					if (this.IsCancelled)
					{
						Loger.WriteLine("Fill Data Canceled", LogLevel.ALL);
						return;
					}
					// create wipe file directory
					if (Device.FileService.CreateDirectory(wipefileDir) == true)
					{
						// how many file to fill
						if (eachtype == FillDataType.File)
						{
							// The File pattern always uses 200 files, whatever the space.
							fileNumber = 200;
						}
						else
						{
							// Other patterns use enough files to keep each one under 11 GiB; for
							// example, 30 GiB gives 30/11 = 2, plus 1, which makes 3 files.
							fileNumber = (int)(filelen / maxfilelen) + 1;
						}						
						// get each file size
						onefilesize = filelen / fileNumber + 1;
						// write fill data
                        StartFillFile(eachtype,fileNumber,onefilesize,stepweight);
					}
					// Delete Write File
					DeleteFillData();
				}
			}
		}

        private void StartFillFile(FillDataType dtype,int fillFileNum,long fillFileSize,double stepWeight)
        {
            Loger.WriteLine("Eraser level is : " + dtype.ToString(), LogLevel.ALL);
            // Splits the pattern's share across its files; 1/3 over 200 files gives about 0.00167
            // per file.
            double perprogress = stepWeight / fillFileNum;
            for (int filenum = 0; filenum < fillFileNum; filenum++)
            {
                // if cancele
                if (this.IsCancelled)
                {
                    Loger.WriteLine("Fill Data Canceled", LogLevel.ALL);
                    return;
                }
                string fileName = GetFillFilePath(dtype, filenum);
                this.fillTask = new WriteFillDataTask(this.owner.Device, dtype, fileName, fillFileSize, null, null);
                this.ExecuteTask(fillTask, perprogress); 
            }
        }

		private void DeleteFillData()
		{
			Loger.WriteLine("Delete Fill Data", LogLevel.ALL);
			if (Device != null && Device.FileService.DirectoryExists(wipefileDir))
				Device.FileService.DeleteDirectory(wipefileDir);
		}

		private void GetDateTypeList()
		{
			Loger.WriteLine("Get Fill Data Files", LogLevel.ALL);
			DateTypeList.Clear();
			// Lower writes zeros, Medium writes imitation files, and High makes three passes of
			// zeros, 0x31 bytes and random data; any other level writes zeros.
			switch (owner.Level)
			{
				case WipeLevel.Lower:
					DateTypeList.Add(FillDataType.Zero);
					break;
				case WipeLevel.Medium:
					DateTypeList.Add(FillDataType.File);
					break;
				case WipeLevel.High:
					DateTypeList.Add(FillDataType.Zero);
					DateTypeList.Add(FillDataType.One);
					DateTypeList.Add(FillDataType.Rand);
					break;
				default:
					DateTypeList.Add(FillDataType.Zero);
					break;
			}
		}
		/// <summary>
		/// fill data file
		/// </summary>
		/// <param name="dtype"> fill data type</param>
		/// <param name="filenum">file number</param>
		/// <returns>file path</returns>
		private string GetFillFilePath(FillDataType dtype, int filenum)
		{
			// For the File pattern, indexes 0 to 9 get fixed database-style names and later
			// indexes get .JPG names. WriteFillDataTask picks the file content from these
			// extensions.
			string FilePath = string.Empty;
			if (dtype == FillDataType.File)
			{
				if (filenum < 10)
				{
					string filename = string.Empty;
					switch (filenum)
					{
						case 0:
							filename = "MediaLibrary.sqlitedb";
							break;
						case 1:
							filename = "Photos.sqlitedb";
							break;
						case 2:
							filename = "Recordings.db";
							break;
						case 3:
							filename = "downloads.28.sqlitedb";
							break;
						case 4:
							filename = "sms.db";
							break;
						case 5:
							filename = "AddressBook.sqlitedb";
							break;
						case 6:
							filename = "call_history.db";
							break;
						case 7:
							filename = "Bookmarks.db";
							break;
						case 8:
							filename = "Calendar.sqlitedb";
							break;
						case 9:
							filename = "Extras.db";
							break;
						default:
							filename = "notes.sqlitedb";
							break;
					}
					FilePath = wipefileDir + "/" + filename;
				}
				else
				{
					// For example, filenum 57 gives /ws_wipedata/IMG_57.JPG.
					FilePath = wipefileDir + "/" + "IMG_" + filenum.ToString() + ".JPG";
				}
			}
			else
			{
				// For example, the first Zero-pattern file is /ws_wipedata/safeEraser_0.
				FilePath = wipefileDir + "/" + "safeEraser_" + filenum.ToString();
			}
			return FilePath;
		}

		#endregion

		#region public Properties

		/// <summary>
		/// Null when there is no owner; DeleteFillData checks for this before touching the file
		/// service.
		/// </summary>
		public AMDevice Device
		{
			get
			{
				if (owner != null)
				{
					return owner.Device.BaseDevice;
				}
				return null;
			}
		}

		#endregion
	}
}
