using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
	/// <summary>Work that runs apart from its caller and reports progress and completion.</summary>
	public interface IAsyncTask : IDisposable
	{
		event SyncCompletedHandler Completed;

		event ProgressChangedEventHandler ProgressChanged;

		event IAsyncTaskStepEventHandler StepChanged;

		object UserState { get; }

		bool IsCancelled { get; }

		bool IsCompleted { get; }

		void Start();

		void Cancel();

		/// <summary>Blocks until the task is done (starting it if needed); true when it succeeded.</summary>
		bool WaitDone();

		/// <summary>As WaitDone(), but gives up after the given milliseconds and returns false.</summary>
		bool WaitDone(int millisecondsTimeout);
	}
}
