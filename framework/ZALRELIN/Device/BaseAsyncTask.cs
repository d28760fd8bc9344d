using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace ZALRELIN.Device
{
	/// <summary>
	/// Runs OnWork once, on a worker thread or inline, and raises Completed with the outcome: a cancel
	/// gives Cancelled, an exception Failed with the error, otherwise OnWork's answer.
	/// </summary>
	public abstract class BaseAsyncTask : IAsyncTask, IAsyncTaskExecution, ISyncTaskEvents, IDisposable
	{
		private readonly ManualResetEvent doneEvent = new ManualResetEvent(false);
		private readonly ManualResetEvent cancelEvent = new ManualResetEvent(false);
		private int started;
		private int ending;
		private volatile bool cancelled;
		private volatile bool completed;
		private SyncCompletedEventArgs completedArgs;

		protected BaseAsyncTask(SyncCompletedHandler completed, object userState)
		{
			this.UserState = userState;
			if (completed != null)
			{
				this.Completed += completed;
			}
		}

		public event SyncCompletedHandler Completed;

		public event ProgressChangedEventHandler ProgressChanged;

		public event IAsyncTaskStepEventHandler StepChanged;

		public string Name { get; set; }

		/// <summary>What the work produced; a SyncResult set here is the outcome reported.</summary>
		public object Result { get; set; }

		/// <summary>Reported with the outcome.</summary>
		public int ErrorCode { get; set; }

		/// <summary>Reported with the outcome.</summary>
		public string ErrorText { get; set; }

		/// <summary>Whether WaitDone starts a task that was not started yet.</summary>
		public bool AutoStart { get; set; } = true;

		public object UserState { get; protected set; }

		public bool IsCancelled
		{
			get { return this.cancelled; }
			protected set
			{
				this.cancelled = value;
				if (value)
				{
					this.cancelEvent.Set();
				}
			}
		}

		public bool IsStarted
		{
			get { return this.started != 0; }
		}

		public bool IsCompleted
		{
			get { return this.completed; }
		}

		/// <summary>The percent last reported through ProgressChanged.</summary>
		public int LastPercent { get; private set; }

		/// <summary>The outcome, once the task is done.</summary>
		internal SyncCompletedEventArgs CompletedArgs
		{
			get { return this.completedArgs; }
		}

		public void Start()
		{
			this.Start(false);
		}

		/// <summary>Starts the task; synchronous runs it on the calling thread and returns when done.</summary>
		public virtual void Start(bool synchronous)
		{
			if (!synchronous && this.QueueToScheduler())
			{
				return;
			}
			if (!this.TryMarkStarted())
			{
				return;
			}
			if (synchronous)
			{
				this.Run();
			}
			else
			{
				Thread thread = new Thread(this.Run);
				thread.IsBackground = true;
				thread.Name = this.Name ?? this.GetType().Name;
				thread.Start();
			}
		}

		/// <summary>Starts the task and, for ExpectTaskState.Completed, waits until it is done.</summary>
		public IAsyncTask Start(ExpectTaskState state)
		{
			this.Start(state == ExpectTaskState.Completed);
			return this;
		}

		/// <summary>Hands an asynchronous start to a scheduler; false when there is none.</summary>
		internal virtual bool QueueToScheduler()
		{
			return false;
		}

		/// <summary>Marks the task started; false when it already was.</summary>
		internal bool TryMarkStarted()
		{
			return Interlocked.Exchange(ref this.started, 1) == 0;
		}

		public virtual void Cancel()
		{
			this.IsCancelled = true;
		}

		public bool WaitDone()
		{
			return this.WaitDone(Timeout.Infinite);
		}

		public bool WaitDone(int millisecondsTimeout)
		{
			if (this.AutoStart)
			{
				this.Start();
			}
			if (!this.doneEvent.WaitOne(millisecondsTimeout))
			{
				return false;
			}
			return this.completedArgs.Result == SyncResult.Success;
		}

		public abstract bool ExecuteTask(IAsyncTask task);

		protected abstract bool OnWork(object workUserState);

		internal virtual object WorkUserState
		{
			get { return null; }
		}

		internal void Run()
		{
			SyncCompletedEventArgs args;
			try
			{
				bool success = !this.cancelled && this.OnWork(this.WorkUserState);
				args = this.GetCompletedEventArgs(success);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("{0} failed: {1}", this.GetType().Name, ex));
				args = new SyncCompletedEventArgs(this.UserState, SyncResult.Failed, -1, ex.Message, ex);
			}
			this.Complete(args);
		}

		/// <summary>The outcome a task that ended with the given success would report.</summary>
		public SyncCompletedEventArgs GetCompletedEventArgs(bool success)
		{
			SyncResult result = this.cancelled ? SyncResult.Cancelled : (success ? SyncResult.Success : SyncResult.Failed);
			if (this.Result is SyncResult)
			{
				result = (SyncResult)this.Result;
			}
			return new SyncCompletedEventArgs(this.UserState, result, this.ErrorCode, this.ErrorText);
		}

		/// <summary>Ends the task now, from its work, with the given success; later ends are ignored.</summary>
		protected void DoComplete(bool success)
		{
			this.Complete(this.GetCompletedEventArgs(success));
		}

		/// <summary>Waits the given milliseconds, or less when the task is cancelled meanwhile.</summary>
		protected void Sleep(int millisecondsTimeout)
		{
			this.cancelEvent.WaitOne(millisecondsTimeout);
		}

		/// <summary>Records the outcome, raises Completed, then releases the waiters.</summary>
		protected void Complete(SyncCompletedEventArgs args)
		{
			if (Interlocked.Exchange(ref this.ending, 1) != 0)
			{
				return;
			}
			this.started = 1;
			this.completedArgs = args;
			this.completed = true;
			try
			{
				this.OnCompleted(args);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("{0} completed handler failed: {1}", this.GetType().Name, ex));
			}
			finally
			{
				this.doneEvent.Set();
			}
		}

		protected virtual void OnCompleted(SyncCompletedEventArgs e)
		{
			SyncCompletedHandler handler = this.Completed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public void OnProgress(int percent)
		{
			this.OnProgress(new ProgressChangedEventArgs(percent, this.UserState));
		}

		/// <summary>Callers that work out the percent as a fraction pass it whole; it is cut to an int.</summary>
		public void OnProgress(double percent)
		{
			this.OnProgress((int)percent);
		}

		public void OnProgress(ProgressChangedEventArgs e)
		{
			this.LastPercent = e.ProgressPercentage;
			ProgressChangedEventHandler handler = this.ProgressChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected IAsyncTaskStepEventArgs OnStepChanged(IAsyncTaskStepEventArgs e)
		{
			IAsyncTaskStepEventHandler handler = this.StepChanged;
			if (handler != null)
			{
				handler(this, e);
			}
			if (e.Cancel)
			{
				this.Cancel();
			}
			return e;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
