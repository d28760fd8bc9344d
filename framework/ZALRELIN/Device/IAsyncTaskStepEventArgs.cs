using System;

namespace ZALRELIN.Device
{
	/// <summary>A task reached a named step; handlers may answer through UserValue or ask to cancel.</summary>
	public class IAsyncTaskStepEventArgs : EventArgs
	{
		public IAsyncTaskStepEventArgs(string name, object step, TaskCompletedStatus status)
		{
			this.Name = name;
			this.Step = step;
			this.Status = status;
		}

		public string Name { get; private set; }

		public object Step { get; private set; }

		public TaskCompletedStatus Status { get; private set; }

		public string ErrorText { get; set; }

		public bool Cancel { get; set; }

		public bool Handled { get; set; }

		public object UserValue { get; set; }
	}
}
