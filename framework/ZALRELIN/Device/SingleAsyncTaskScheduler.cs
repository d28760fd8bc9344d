using System.Collections.Generic;
using System.Threading;

namespace ZALRELIN.Device
{
	/// <summary>Runs its tasks one at a time, in the order they were started, on one worker thread.</summary>
	public class SingleAsyncTaskScheduler : IAsyncTaskScheduler
	{
		private readonly Queue<AsyncTask> queue = new Queue<AsyncTask>();
		private Thread worker;
		private AsyncTask running;

		public void Add(AsyncTask task)
		{
			task.Scheduler = this;
		}

		public void Start(AsyncTask task)
		{
			if (!task.TryMarkStarted())
			{
				return;
			}
			lock (this.queue)
			{
				this.queue.Enqueue(task);
				if (this.worker == null)
				{
					this.worker = new Thread(this.WorkProc);
					this.worker.IsBackground = true;
					this.worker.Name = "SingleAsyncTaskScheduler";
					this.worker.Start();
				}
			}
		}

		public void Clear()
		{
			List<AsyncTask> queued;
			AsyncTask current;
			lock (this.queue)
			{
				queued = new List<AsyncTask>(this.queue);
				this.queue.Clear();
				current = this.running;
			}
			if (current != null)
			{
				current.Cancel();
			}
			foreach (AsyncTask task in queued)
			{
				// A queued task still ends, as cancelled, so its waiters are released.
				task.Cancel();
				task.Run();
			}
		}

		private void WorkProc()
		{
			while (true)
			{
				AsyncTask task;
				lock (this.queue)
				{
					if (this.queue.Count == 0)
					{
						this.running = null;
						this.worker = null;
						return;
					}
					task = this.queue.Dequeue();
					this.running = task;
				}
				task.Run();
			}
		}
	}
}
