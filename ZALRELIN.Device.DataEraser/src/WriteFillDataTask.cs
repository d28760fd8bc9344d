/*
 * Writes one fill file of a given size to the device in chunks of at most 2 MiB. The content
 * depends on the pattern: zeros, 0x31 bytes or random bytes. For the File pattern, the file's
 * extension selects a buffer that starts with a fixed header and continues with random bytes.
 * OnWork opens the file through FileManager and writes chunks, reporting progress after each,
 * until the size is reached or the task is cancelled. Errors are logged, and the task returns true
 * regardless.
 */
using System;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.DataEraser
{
	internal class WriteFillDataTask : AsyncTask
	{
		IOSDevice Device;
		string fileName;
		long fileSize;
        /// <summary>
        /// A separate FileManager is created for each task on the same device.
        /// </summary>
        FileManager fileManager;
        FillDataType dtype;

		public WriteFillDataTask(IOSDevice device, FillDataType dtype,string fileName, long fileSize,SyncCompletedHandler completed,object userstate)
			: base(completed, userstate)
		{
			this.Device = device;
			this.fileName = fileName;
			this.fileSize = fileSize;
            this.dtype = dtype;
			fileManager = new FileManager(this.Device);
		}

		#region Override methods

		protected override bool OnWork(object userstate)
		{
			try
			{
				Loger.WriteLine("Fill Data file : " + fileName, LogLevel.INFO);
				long writelen = 0;
				long sum = fileSize;
				byte[] data = new byte[1];
				double progress = this.GetPerProgress();

				// The using block closes the device stream even if a write throws.
				using (Stream ws = fileManager.Open(fileName, FileStreamAccess.AllAccess, FileOptions.Asynchronous))
				{
					do
					{
						if (this.IsCancelled)
						{
							break;
						}
						// For example, a 5 MiB file is written as chunks of 2, 2 and 1 MiB.
						if (sum > fileUnitSize)
						{
							writelen = fileUnitSize;
						}
						else
						{
							writelen = sum;
						}
						data = GetFillData(writelen);
						// writelen never exceeds fileUnitSize, so the int cast cannot truncate.
						ws.Write(data, 0, (int)writelen);
						sum -= writelen;
						base.OnProgress(progress);
						progress += progress;
					} while (sum > 0);
					ws.Close();
				}
				
			}
			catch (Exception ex)
			{
				Loger.WriteLine("WriteFillDataTask failed: ", ex);
			}
			// Returns true after exceptions and after cancellation alike, so callers cannot detect
			// a failed write from the result.
			return true;
		}
		#endregion

		byte[] GetFillData(long writelen)
		{
			// A new zero-filled buffer is allocated for every chunk, so the Zero case returns it
			// unchanged.
			byte[] buffer = new byte[writelen];
			try
			{
                switch (this.dtype)
                {
                    case FillDataType.Zero:
                        return buffer;
                    case FillDataType.One:
                        for (int i = 0; i < writelen; i++)
                        {
                            buffer[i] = 0x31;
                        }
                        break;
                    case FillDataType.File:
                        return GetFillFileData(writelen);
                    case FillDataType.Rand:
                        // A new generator is seeded from the clock ticks, cast to int, for each
                        // chunk.
                        Random rand = new Random((int)DateTime.Now.Ticks);
                        rand.NextBytes(buffer);
                        break;
                }
			}
			catch (Exception ex)
			{
				// After an exception, the buffer is returned as it stands.
				Loger.WriteLine("GetFillData failed", ex);
			}
			return buffer;
		}

        byte[] GetFillFileData(long len)
        {
            byte[] buffer = new byte[len];
            // The extensions come from FillDataTask.GetFillFilePath, so .db and .sqlitedb names
            // get the database header, .JPG names get the image header, and anything else gets
            // random bytes.
            string ext = UnixPath.GetExtension(fileName).ToLower();
            if (ext.Equals(".db", StringComparison.InvariantCultureIgnoreCase) || ext.Equals(".sqlitedb", StringComparison.InvariantCultureIgnoreCase))
            {
                buffer = this.CreateSQLiteDB(len);
            }
            else if (ext.Equals(".jpg", StringComparison.InvariantCultureIgnoreCase))
            {
                buffer = this.CreateJPG(len);
            }
            else
            {
                Random rand = new Random((int)DateTime.Now.Ticks);
                rand.NextBytes(buffer);
            }           
            return buffer;
        }

        byte[] CreateJPG(long len)
        {
            byte[] buffer = new byte[len];
            try
            {
                // This fixed 16-byte header is copied to the start of the buffer, and the
                // remainder is filled with random bytes.
                byte[] head = new byte[]{
                        0xFF,
                        0xD8,
                        0xFF,
                        0xE1,
                        0x2F,
                        0xFE,
                        0x45,
                        0x78,
                        0x69,
                        0x66,
                        0x00,
                        0x00,
                        0x4D,
                        0x4D,
                        0x00,
                        0x2A,

                        };
                // A chunk shorter than the header makes tailsize negative, so the allocation
                // throws; the error is logged and the all-zero buffer is returned.
                long tailsize = len - head.Length;
                byte[] tailbt = new byte[tailsize];
                Random rand = new Random((int)DateTime.Now.Ticks);
                rand.NextBytes(tailbt);


                Array.Copy(head, 0, buffer, 0, head.Length);
                Array.Copy(tailbt, 0, buffer, head.Length, tailsize);

            }
            catch (Exception ex)
            {
                Loger.WriteLine("CreateJPG failed: " + ex, LogLevel.ERROR);
            }
            return buffer;
        }

        //SQLite format 3
        byte[] CreateSQLiteDB(long len)
        {
            byte[] buffer = new byte[len];
            try
            {
                // This 32-byte header follows the same layout as in CreateJPG, and a chunk shorter
                // than 32 bytes produces the same logged all-zero result.
                byte[] head = new byte[]{
                        0x53,
                        0x51,
                        0x4C,
                        0x69,
                        0x74,
                        0x65,
                        0x20,
                        0x66,
                        0x6F,
                        0x72,
                        0x6D,
                        0x61,
                        0x74,
                        0x20,
                        0x33,
                        0x00,

                        0x10,
                        0x00,
                        0x02,
                        0x02,
                        0x00,
                        0x40,
                        0x20,
                        0x20,
                        0x00,
                        0x00,
                        0x00,
                        0x03,
                        0x00,
                        0x00,
                        0x00,
                        0x02,
                        };
                long tailsize = len - head.Length;
                byte[] tailbt = new byte[tailsize];
                Random rand = new Random((int)DateTime.Now.Ticks);
                rand.NextBytes(tailbt);


                Array.Copy(head, 0, buffer, 0, head.Length);
                Array.Copy(tailbt, 0, buffer, head.Length, tailsize);

            }
            catch (Exception ex)
            {
                Loger.WriteLine("CreateSQLiteDB failed: " + ex, LogLevel.ERROR);
            }
            return buffer;
        }

		/// <summary>
		/// Chunk size of 2 MiB, used both for writing and for computing the progress step.
		/// </summary>
		const int fileUnitSize = 2 * 1024 * 1024;
		double GetPerProgress()
		{
			double progress = 1;
			if (fileSize > fileUnitSize)
			{
				// The step is 100 divided by the chunk count; a 5 MiB file gives 100 / 2.5 = 40
				// per chunk. Files of 2 MiB or less report 1.
				progress = 100.0 / (fileSize / (double)fileUnitSize);
			}
			return progress;
		}
	}
}
