namespace ZALRELIN.Device
{
	/// <summary>The state a caller expects a task to be in when the call that starts it returns.</summary>
	public enum ExpectTaskState
	{
		Waiting = 0,
		Running = 1,
		Synchronizing = Running,
		worker = Running,
		Completed = 2,
		ResetSetting = 3,
	}
}
