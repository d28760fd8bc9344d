using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
	/// <summary>Result of a finished sync or task.</summary>
	public class SyncCompletedEventArgs : AsyncCompletedEventArgs
	{
		public SyncCompletedEventArgs(object userState, SyncResult result, int errorCode, string errorText)
			: this(userState, result, errorCode, errorText, null)
		{
		}

		public SyncCompletedEventArgs(object userState, SyncResult result, int errorCode, string errorText, Exception error)
			: base(error, result == SyncResult.Cancelled, userState)
		{
			this.Result = result;
			this.ErrorCode = errorCode;
			this.ErrorText = errorText ?? (error != null ? error.Message : null);
		}

		/// <summary>The fuller form some callers use; nothing reads the sync object, percent or sync result.</summary>
		public SyncCompletedEventArgs(object userState, object syncObject, SyncResult result, int errorCode, string errorText, Exception error, int percent, object syncResult)
			: this(userState, result, errorCode, errorText, error)
		{
		}

		public SyncResult Result { get; private set; }

		public int ErrorCode { get; private set; }

		public string ErrorText { get; private set; }

		public bool IsSuccessCompleted
		{
			get { return this.Result == SyncResult.Success; }
		}

		public TaskCompletedStatus Status
		{
			get
			{
				switch (this.Result)
				{
					case SyncResult.Success:
						return TaskCompletedStatus.Completed;
					case SyncResult.Cancelled:
						return TaskCompletedStatus.Cancelled;
					default:
						return TaskCompletedStatus.Failed;
				}
			}
		}
	}
}
