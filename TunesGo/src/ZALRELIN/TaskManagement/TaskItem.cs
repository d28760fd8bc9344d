using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Xml;

namespace ZALRELIN.TaskManagement
{
    /// <summary>
    /// A job the TaskManager lists and schedules. Start queues it; when the schedulers let it run
    /// (DoScheduleStart), OnWork runs on a worker thread and the job ends with Complete, a
    /// failure, Stop or Cancel, raising Completed once. Save/Load keep an unfinished job in the
    /// manager's file, named by its class.
    /// </summary>
    public abstract class TaskItem : ITaskSerializable
    {
        private static int lastId;
        private readonly object sync = new object();
        private TaskManager taskManager;
        private TaskState state;
        private bool started;
        private volatile bool cancelled;
        /// <summary>The text StateText shows, e.g. why the job failed.</summary>
        protected string saveStateText = string.Empty;

        public event TaskEventHandler StateTextChanged;
        public event TaskStateChangedEventHandler StateChanged;
        public event TaskCompletedEventHandler Completed;
        public event ProgressChangedEventHandler ProgressChanged;

        protected TaskItem(string category, string name)
        {
            Id = Interlocked.Increment(ref lastId);
            Category = category;
            Name = name;
        }

        /// <summary>Restores a job saved by Save.</summary>
        protected TaskItem(XmlElement node)
        {
            Id = Interlocked.Increment(ref lastId);
            Load(node);
        }

        /// <summary>Tells the manager's jobs apart.</summary>
        public int Id { get; private set; }

        public string Category { get; private set; }

        public string Name { get; private set; }

        public TaskState State
        {
            get { return state; }
        }

        public string StateText
        {
            get { return saveStateText; }
        }

        public bool IsCancelled
        {
            get { return cancelled; }
        }

        /// <summary>Queued or running.</summary>
        public bool IsWorking
        {
            get { return state == TaskState.Waiting || state == TaskState.Running; }
        }

        /// <summary>Counts in the manager's WorkingTaskCount while it runs.</summary>
        public virtual bool CountWorking
        {
            get { return true; }
        }

        public void Start()
        {
            cancelled = false;
            SetState(TaskState.Waiting);
            if (taskManager != null)
                taskManager.DoSchedule(this, TaskScheduleReason.TaskStart);
            else
                DoScheduleStart();
        }

        /// <summary>Runs the job now, on a worker thread.</summary>
        public void DoScheduleStart()
        {
            lock (sync)
            {
                if (state != TaskState.Waiting)
                    return;
                started = true;
            }
            SetState(TaskState.Running);
            if (taskManager != null)
                taskManager.InvokeTaskStarted(new TaskEventArgs(this));
            ThreadPool.QueueUserWorkItem(args =>
            {
                try
                {
                    OnWork(args);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Task {0} failed: {1}", Name, ex));
                    Fail(ex.Message);
                }
            });
        }

        protected abstract void OnWork(object args);

        /// <summary>The job has done its work.</summary>
        protected void Complete()
        {
            End(TaskState.Finished);
        }

        protected void Fail(string stateText)
        {
            saveStateText = stateText ?? string.Empty;
            End(TaskState.Failed);
        }

        public virtual void Cancel()
        {
            cancelled = true;
            End(TaskState.Cancelled);
        }

        /// <summary>Stops the job; a saved stopped job starts again at RestartResume.</summary>
        public virtual void Stop()
        {
            End(TaskState.Stopped);
        }

        /// <summary>Starts again a job that was stopped (e.g. one restored from the manager's file).</summary>
        public virtual void RestartResume()
        {
            if (state == TaskState.Stopped || state == TaskState.Paused || state == TaskState.None)
                Start();
        }

        public void NotifyStateChanged()
        {
            OnStateChanged(new TaskStateChangedEventArgs(this));
        }

        internal void HostIt(TaskManager taskManager)
        {
            this.taskManager = taskManager;
        }

        internal void UnHostIt()
        {
            taskManager = null;
        }

        protected void SetStateText(string text)
        {
            saveStateText = text ?? string.Empty;
            OnStateTextChanged(new TaskEventArgs(this));
        }

        protected virtual void OnStateTextChanged(TaskEventArgs e)
        {
            TaskEventHandler handler = StateTextChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnProgressChanged(ProgressChangedEventArgs e)
        {
            ProgressChangedEventHandler handler = ProgressChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnStateChanged(TaskStateChangedEventArgs e)
        {
            TaskStateChangedEventHandler handler = StateChanged;
            if (handler != null)
                handler(this, e);
            if (taskManager != null)
                taskManager.InvokeTaskStateChanged(e);
        }

        public virtual bool Save(XmlElement node)
        {
            node.SetAttribute("ClassName", GetType().FullName);
            node.SetAttribute("Category", Category);
            node.SetAttribute("Name", Name);
            node.SetAttribute("State", (IsWorking ? TaskState.Stopped : state).ToString());
            return true;
        }

        public virtual bool Load(XmlElement node)
        {
            TaskState saved;
            Category = node.GetAttribute("Category");
            Name = node.GetAttribute("Name");
            if (Enum.TryParse(node.GetAttribute("State"), out saved))
                state = saved;
            return true;
        }

        private void SetState(TaskState value)
        {
            if (state == value)
                return;
            state = value;
            OnStateChanged(new TaskStateChangedEventArgs(this));
        }

        /// <summary>Ends a working job once; later calls do nothing.</summary>
        private void End(TaskState endState)
        {
            bool wasStarted;
            lock (sync)
            {
                if (!IsWorking)
                    return;
                wasStarted = started;
                started = false;
                state = endState;
            }
            OnStateChanged(new TaskStateChangedEventArgs(this));
            TaskCompletedEventArgs e = new TaskCompletedEventArgs(this, endState);
            TaskCompletedEventHandler handler = Completed;
            if (handler != null)
                handler(this, e);
            if (taskManager != null && wasStarted)
                taskManager.InvokeTaskCompleted(e);
        }
    }
}
