using System;
using System.ComponentModel;

namespace ZALRELIN.Device
{
	/// <summary>
	/// A task whose work is OnWork or a work callback. Its progress runs from 0 to 100 and is shared
	/// out by weights (fractions of the whole) given to its steps and to the child tasks it executes.
	/// </summary>
	public class AsyncTask : BaseAsyncTask
	{
		private readonly AsyncTaskWorkCallback work;
		private readonly object workUserState;
		private readonly object childLock = new object();
		private IAsyncTask currentChild;
		private double doneWeight;

		public AsyncTask()
			: this(null, null, null, null)
		{
		}

		public AsyncTask(SyncCompletedHandler completed, object userState)
			: this(null, null, completed, userState)
		{
		}

		public AsyncTask(AsyncTaskWorkCallback work, object workUserState)
			: this(work, workUserState, null, null)
		{
		}

		public AsyncTask(AsyncTaskWorkCallback work, object workUserState, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			this.work = work;
			this.workUserState = workUserState;
		}

		/// <summary>A new, not started task that runs func.</summary>
		public static AsyncTask NewTask(string name, AsyncTaskFunc func, SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = new AsyncTask((t, s) => func(t), null, completed, userState);
			task.Name = name;
			return task;
		}

		/// <summary>A new, not started task that runs func with the two arguments.</summary>
		public static AsyncTask NewTask<T1, T2>(string name, AsyncTaskFunc<T1, T2> func, T1 arg1, T2 arg2, SyncCompletedHandler completed, object userState)
		{
			AsyncTask task = new AsyncTask((t, s) => func(t, arg1, arg2), null, completed, userState);
			task.Name = name;
			return task;
		}

		/// <summary>The scheduler that runs this task once started, if any.</summary>
		public IAsyncTaskScheduler Scheduler { get; internal set; }

		/// <summary>With a count set, each ExecuteTask(task) without a weight fills 1/StepCount of the progress.</summary>
		public int StepCount { get; set; }

		/// <summary>The part of the whole progress not yet given to steps.</summary>
		public double RemainWeight
		{
			get { return Math.Max(0.0, 1.0 - this.doneWeight); }
		}

		/// <summary>RemainWeight in percent.</summary>
		public double RemainingProgressPercentage
		{
			get { return this.RemainWeight * 100; }
		}

		internal override object WorkUserState
		{
			get { return this.workUserState; }
		}

		internal override bool QueueToScheduler()
		{
			if (this.Scheduler == null)
			{
				return false;
			}
			this.Scheduler.Start(this);
			return true;
		}

		protected override bool OnWork(object workUserState)
		{
			return this.work == null || this.work(this, workUserState);
		}

		public override void Cancel()
		{
			base.Cancel();
			IAsyncTask child;
			lock (this.childLock)
			{
				child = this.currentChild;
			}
			if (child != null)
			{
				child.Cancel();
			}
		}

		/// <summary>Cancels the task with the child task it runs.</summary>
		public void CancelAll()
		{
			this.Cancel();
		}

		/// <summary>Runs the task to its end as a step of this one (see StepCount for its progress).</summary>
		public override bool ExecuteTask(IAsyncTask task)
		{
			return this.StepCount > 0 ? this.Execute(task, 1.0 / this.StepCount, true) : this.Execute(task, 0.0, false);
		}

		/// <summary>Runs the task as a step worth the given weight; its progress fills that share.</summary>
		public bool ExecuteTask(IAsyncTask task, double weight)
		{
			return this.Execute(task, weight, true);
		}

		/// <summary>As ExecuteTask(task, weight), then reports the named step with the task's outcome.</summary>
		public bool ExecuteTask(IAsyncTask task, string stepName, object step, double weight)
		{
			bool success = this.Execute(task, weight, true);
			TaskCompletedStatus status = success ? TaskCompletedStatus.Completed : (this.IsCancelled ? TaskCompletedStatus.Cancelled : TaskCompletedStatus.Failed);
			this.OnStepChanged(stepName, step, status);
			return success;
		}

		private bool Execute(IAsyncTask task, double weight, bool weighted)
		{
			if (task == null)
			{
				return false;
			}
			double baseWeight = this.doneWeight;
			ProgressChangedEventHandler progress = (sender, e) =>
				this.OnProgress(Math.Min(100, (int)((baseWeight + weight * e.ProgressPercentage / 100.0) * 100)));
			if (weighted)
			{
				task.ProgressChanged += progress;
			}
			lock (this.childLock)
			{
				this.currentChild = task;
			}
			try
			{
				if (this.IsCancelled)
				{
					task.Cancel();
				}
				BaseAsyncTask child = task as BaseAsyncTask;
				if (child != null && !child.IsStarted)
				{
					child.Start(true);
				}
				return task.WaitDone();
			}
			finally
			{
				lock (this.childLock)
				{
					this.currentChild = null;
				}
				if (weighted)
				{
					task.ProgressChanged -= progress;
					this.OnStepChanged(weight);
				}
			}
		}

		/// <summary>Counts a step of the given weight as done and reports the progress.</summary>
		public void OnStepChanged(double weight)
		{
			this.doneWeight += weight;
			this.OnProgress(Math.Min(100, (int)(this.doneWeight * 100)));
		}

		/// <summary>Counts one of the StepCount steps as done.</summary>
		public void IncStep()
		{
			this.OnStepChanged(this.StepCount > 0 ? 1.0 / this.StepCount : 0.0);
		}

		/// <summary>Adds the given percent to the progress.</summary>
		public void OnProgressIncrement(double percent)
		{
			this.OnStepChanged(percent / 100);
		}

		public IAsyncTaskStepEventArgs OnStepChanged(string stepName, object step, TaskCompletedStatus status)
		{
			return this.OnStepChanged(new IAsyncTaskStepEventArgs(stepName, step, status));
		}

		/// <summary>Reports the named step and counts its weight as done.</summary>
		public IAsyncTaskStepEventArgs OnStepChanged(string stepName, object step, double weight, int lastPercent, TaskCompletedStatus status)
		{
			IAsyncTaskStepEventArgs e = this.OnStepChanged(stepName, step, status);
			this.doneWeight += weight;
			this.OnProgress(Math.Min(100, Math.Max(lastPercent, (int)(this.doneWeight * 100))));
			return e;
		}
	}
}
