namespace ZALRELIN.Device
{
	/// <summary>Outcome of a sync or task; the callers' spellings of one outcome share its value.</summary>
	public enum SyncResult
	{
		Success = 0,
		Succeeded = Success,
		Successed = Success,
		Successful = Success,
		Succeed = Success,
		OK = Success,
		Completed = Success,
		Done = Success,
		Finished = Success,
		Failed = 1,
		Cancelled = 2,
		Canceled = Cancelled,
		Abort = Cancelled,
		// The item was already there or had nothing to do, so it was left as it was.
		Skipped = 3,
		Ignored = Skipped,
		NothingToHappen = Skipped,
		Failed_Exists = Skipped,
		FailedInBlacklist = 4,
		Progress = 5,
	}
}
