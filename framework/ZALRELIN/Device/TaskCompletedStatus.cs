namespace ZALRELIN.Device
{
	/// <summary>How a task or one of its steps ended.</summary>
	public enum TaskCompletedStatus
	{
		None = 0,
		Completed = 1,
		Normal = Completed,
		Success = Completed,
		Successed = Completed,
		OK = Completed,
		Done = Completed,
		Failed = 2,
		Error = Failed,
		Faulted = Failed,
		Cancelled = 3,
		InteractiveError = 4,
		Timeout = 5,
	}
}
