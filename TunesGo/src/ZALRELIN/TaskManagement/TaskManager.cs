/*
 * Holds the single process-wide task list, turns its changes into events and scheduling passes,
 * and stores the list as XML. Each addition, removal, state change or completion raises its
 * matching event and then ActiveTaskCountChanged. All of these except additions then ask the
 * registered schedulers to act, and additions, removals and completions also rewrite the
 * persistence file. LoadFromXml is the only method that sets the file name, so Save has nowhere to
 * write before it runs. StopAllTask can set a shutdown flag that turns the automatic saves off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Reflection;

namespace ZALRELIN.TaskManagement
{
    public class TaskManager
    {
        public const string RootNodeName = "TaskManagement";
        public const string TasksNodeName = "Tasks";

        /// <summary>
        /// The single shared instance; the constructor is private, so every caller works with this
        /// object.
        /// </summary>
        public static readonly TaskManager Instance = new TaskManager();

        TaskCollection tasks;

        TaskStateChangedEventHandler taskStateChanged;
        TaskListEventHandler taskAdded;
        TaskListEventHandler taskRemoved;
        TaskCompletedEventHandler taskCompleted;
        EventHandler activeTaskCountChanged;

        List<TaskScheduler> schedulerList;
        /// <summary>
        /// Changed only by InvokeTaskStarted and InvokeTaskCompleted, and only for tasks with
        /// CountWorking; read back through WorkingTaskCount.
        /// </summary>
        int workingTaskCount = 0;
        bool scheduleSuspended;
        /// <summary>
        /// Set by LoadFromXml, even when the file does not exist yet. Save does nothing while it is
        /// null or empty.
        /// </summary>
        string persistentFileName;
        /// <summary>
        /// True only while LoadFromXml runs, so that each task re-added from the file does not
        /// trigger a save.
        /// </summary>
        bool loading = false;
        /// <summary>
        /// Set by StopAllTask. While it is true, additions, removals and completions stop saving
        /// the file.
        /// </summary>
        bool isAppExited = false;

        /// <summary>
        /// Cache mapping the ClassName attribute text to that type's constructor taking an
        /// XmlElement. LoadFromXml fills it on first use, so later entries of the same class skip
        /// the type lookup; it is static and therefore kept across calls.
        /// </summary>
        static Dictionary<string, ConstructorInfo> ItemConstructors = new Dictionary<string, ConstructorInfo>();

        private TaskManager()
        {
            tasks = new TaskCollection(this);
            schedulerList = new List<TaskScheduler>();
        }

        #region Public Methods
        /// <summary>
        /// Writes the list to the file named by LoadFromXml. Any exception is traced and turned
        /// into false, and a missing file name also gives false.
        /// </summary>
        public bool Save()
        {
            if (!String.IsNullOrEmpty(persistentFileName))
            {
                try
                {
                    return SaveToXml(persistentFileName);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Save TaskPersistent File Error:" + ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the whole document under the read lock, so no task is added or removed halfway
        /// through. The document has a TaskManagement root holding a Tasks element, with one Task
        /// child for each item whose Save returns true; items returning false are left out.
        /// Exceptions are not caught here and reach the caller.
        /// </summary>
        public bool SaveToXml(String filename)
        {
            tasks.BeginRead();
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement rootNode = doc.CreateElement(RootNodeName);
                doc.AppendChild(rootNode);

                XmlElement tasksNode = doc.CreateElement(TaskManager.TasksNodeName);
                rootNode.AppendChild(tasksNode);

                // Enumerating Tasks takes the read lock again, which ReaderWriterLock allows on
                // the same thread.
                foreach (TaskItem item in this.Tasks)
                {
                    XmlElement node = doc.CreateElement("Task");
                    if (item.Save(node))
                    {
                        tasksNode.AppendChild(node);
                    }
                }

                // Locking on the manager keeps two SaveToXml calls from writing the file at the
                // same time.
                lock (this)
                {
                    doc.Save(filename);
                }
            }
            finally
            {
                tasks.EndRead();
            }

            return true;
        }

        /// <summary>
        /// Returns the first direct child whose name matches, ignoring case, or null if none
        /// matches; deeper descendants are not searched.
        /// </summary>
        internal static XmlNode FindChildNode(XmlElement ParentNode, String childNodeName)
        {
            foreach (XmlNode node in ParentNode.ChildNodes)
            {
                if (String.Compare(node.Name, childNodeName, true) == 0)
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Remembers filename for later saves, then rebuilds the tasks from it. Returns false for a
        /// missing or empty file, a root element not named TaskManagement, or malformed XML (the
        /// XmlException is traced). Returns true otherwise, including when there is no Tasks
        /// element. Other exceptions propagate, but loading is reset in every case.
        /// </summary>
        public bool LoadFromXml(String filename)
        {
            try
            {
                loading = true;
                persistentFileName = filename;
                if (File.Exists(filename) && new System.IO.FileInfo(filename).Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.Load(filename);

                    XmlElement rootNode = doc.DocumentElement;
                    if (rootNode.Name != TaskManager.RootNodeName)
                    {
                        return false;
                    }

                    XmlNode tasksXmlNode = FindChildNode(rootNode, TaskManager.TasksNodeName);
                    if (tasksXmlNode != null)
                    {
                        // One write lock covers the whole load. Each Tasks.Add nests inside it, so
                        // TaskAdded handlers run while the list is still write-locked.
                        this.Tasks.BeginWrite();
                        try
                        {
                            foreach (XmlNode itemNode in tasksXmlNode.ChildNodes)
                            {
                                // Text, comments and other non-element children are skipped, and
                                // so are elements without a ClassName attribute.
                                if (itemNode.NodeType == XmlNodeType.Element)
                                {
                                    XmlElement itemElement = (XmlElement)itemNode;
                                    string itemClassName = itemElement.GetAttribute("ClassName");
                                    if (!string.IsNullOrEmpty(itemClassName))
                                    {
                                        ConstructorInfo constructorInfo;
                                        if (ItemConstructors.TryGetValue(itemClassName, out constructorInfo))
                                        {
                                            // Each task class must supply a constructor taking its
                                            // XmlElement. Finished tasks are built and then
                                            // dropped instead of being added.
                                            TaskItem item = (TaskItem)constructorInfo.Invoke(new object[] { itemElement });

                                            if (item.State != TaskState.Finished)
                                            {
                                                Tasks.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            // Type.GetType with a name that is not
                                            // assembly-qualified searches only the assembly
                                            // holding this code and the core library, so the
                                            // calling assembly and then the entry assembly are
                                            // tried next. A name that none of them resolves, or a
                                            // type without the XmlElement constructor, is skipped
                                            // without an error.
                                            Type type = Type.GetType(itemClassName);
                                            if (type == null)
                                            {
                                                type = Assembly.GetCallingAssembly().GetType(itemClassName);
                                            }

                                            if (type == null)
                                            {
                                                type = Assembly.GetEntryAssembly().GetType(itemClassName);
                                            }

                                            if (type != null)
                                            {
                                                constructorInfo = type.GetConstructor(new Type[] { typeof(XmlElement) });
                                                if (constructorInfo != null)
                                                {
                                                    // The cache is filled only after a constructor is
                                                    // found, so an unresolved name is looked up again
                                                    // for every entry that uses it.
                                                    ItemConstructors.Add(itemClassName, constructorInfo);

                                                    TaskItem item = (TaskItem)constructorInfo.Invoke(new object[] { itemElement });

                                                    if (item.State != TaskState.Finished)
                                                    {
                                                        Tasks.Add(item);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            this.Tasks.EndWrite();
                        }
                    }

                    return true;
                    
                }
            }
            catch (XmlException ex)
            {
                Trace.WriteLine(ex.Message);
            }
            finally
            {
                loading = false;
            }

            return false;
        }

        public void SuspendSchedule()
        {
            scheduleSuspended = true;
        }

        public void ResumeSchedule()
        {
            ResumeSchedule(true);
        }

        /// <summary>
        /// Acts only if scheduling was suspended. With performSchedule true, it runs one pass with
        /// no task and reason SchedulePolicyChange.
        /// </summary>
        public void ResumeSchedule(bool performSchedule)
        {
            if (scheduleSuspended)
            {
                scheduleSuspended = false;
                if (performSchedule)
                {
                    DoSchedule(new TaskScheduleEventArgs(null, TaskScheduleReason.SchedulePolicyChange));
                }
            }
        }

        /// <summary>
        /// Schedulers are consulted in the order they were added; each is given its manager before
        /// it joins the list.
        /// </summary>
        public void AddScheduler(TaskScheduler scheduler)
        {            
            scheduler.Host(this);
            schedulerList.Add(scheduler);
        }

        public void RemoveScheduler(TaskScheduler scheduler)
        {
            scheduler.UnHost();
            schedulerList.Remove(scheduler);
        }

        public void DoSchedule(TaskItem taskItem, TaskScheduleReason reason)
        {
            TaskScheduleEventArgs e = new TaskScheduleEventArgs(taskItem, reason);
            DoSchedule(e);
        }

        /// <summary>
        /// Asks each scheduler in order until one sets Handled. If none does and the reason is
        /// TaskStart, the task starts itself through DoScheduleStart, so with no schedulers
        /// registered every TaskStart request starts at once. Other unhandled reasons are dropped,
        /// and a TaskStart request needs a non-null TaskItem.
        /// </summary>
        public void DoSchedule(TaskScheduleEventArgs e)
        {
            if (scheduleSuspended)
            {
                return;
            }

            foreach (TaskScheduler scheduler in schedulerList)
            {
                scheduler.DoSchedule(e);
                if (e.Handled)
                {
                    break;
                }
            }

            if (!e.Handled)
            {
                if (e.Reason == TaskScheduleReason.TaskStart)
                {
                    e.TaskItem.DoScheduleStart();
                }
            }
        }

        #endregion

        /// <summary>
        /// Walks backwards so each RemoveAt leaves the indexes still to be visited unchanged. Every
        /// removal raises TaskRemoved, which also runs a scheduling pass and a save.
        /// </summary>
        public void ClearFinishedTask()
        {
            Tasks.BeginWrite();
            try
            {
                for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i].State == TaskState.Finished)
                    {
                        tasks.RemoveAt(i);
                    }
                }
            }
            finally
            {
                Tasks.EndWrite();
            }
        }

        private void ClearCancelledTask()
        {
            Tasks.BeginWrite();
            try
            {
                for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i].IsCancelled)
                    {
                        tasks.RemoveAt(i);
                    }
                }
            }
            finally
            {
                Tasks.EndWrite();
            }
        }

        /// <summary>
        /// RestartResume runs for every task under the read lock. Cancelled tasks are removed
        /// afterwards, once Foreach has released that lock, because removal takes the write lock.
        /// </summary>
        public void RestartResumeAllTask()
        {
            Tasks.Foreach(item =>
            {
                item.RestartResume();
            });

            ClearCancelledTask();
        }

        /// <summary>
        /// Copies the list while scheduling is suspended, resumes without running a pass, then
        /// stops tasks from last to first. Stop runs on the copy outside the lock, so the loop is
        /// unaffected if stopping removes tasks from the list. Passing true turns off the automatic
        /// saves until a later call passes false.
        /// </summary>
        public void StopAllTask(bool isAppExited)
        {
            this.isAppExited = isAppExited;
            SuspendSchedule();
            Tasks.BeginRead();
            TaskItem[] copyTasks;
            try
            {
                copyTasks = tasks.CopyTo();
            }
            finally
            {
                Tasks.EndRead();
                // This runs in the finally before any Stop call, so scheduling is active again
                // while the tasks are being stopped.
                ResumeSchedule(false);
            }

            for (int i = copyTasks.Length - 1; i >= 0; i--)
            {
                copyTasks[i].Stop();
            }
        }

        public void NotifyAllTaskStateChanged()
        {
            Tasks.BeginRead();
            try
            {
                foreach (TaskItem item in Tasks)
                {
                    item.NotifyStateChanged();
                }
            }
            finally
            {
                Tasks.EndRead();
            }
        }

        #region Internal Methods
        internal void InvokeTaskAdded(TaskListEventArgs e)
        {
            OnTaskAdded(e);
        }

        internal void InvokeTaskRemoved(TaskListEventArgs e)
        {
            OnTaskRemoved(e);
        }

        internal void InvokeTaskStateChanged(TaskStateChangedEventArgs e)
        {
            OnTaskStateChanged(e);
        }

        /// <summary>
        /// Decremented only for jobs with CountWorking, as InvokeTaskStarted counts only those,
        /// so the two need to be raised in matching pairs.
        /// </summary>
        internal void InvokeTaskCompleted(TaskCompletedEventArgs e)
        {
            if (e.TaskItem.CountWorking)
            {
                workingTaskCount--;
            }
            OnTaskCompleted(e);
        }

        /// <summary>
        /// Raises no event of its own; it only counts tasks with CountWorking, so WorkingTaskCount
        /// rises by one per such started task.
        /// </summary>
        internal void InvokeTaskStarted(TaskEventArgs e)
        {
            if (e.TaskItem.CountWorking)
            {
                workingTaskCount++;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Each handler field is copied to a local before the null check, so an unsubscribe on
        /// another thread between the check and the call cannot leave a null delegate to invoke.
        /// The save that follows is skipped while loading or after shutdown.
        /// </summary>
        protected void OnTaskAdded(TaskListEventArgs e)
        {
            TaskListEventHandler handler = taskAdded;
            if (handler != null)
            {
                handler(this , e);
            }

            OnActiveTaskCountChanged(e);
            if (!loading && !isAppExited)
            {
                this.Save();
            }
        }
        /// <summary>
        /// After the handlers, a scheduling pass runs with reason TaskFinish for the removed task.
        /// Unlike OnTaskAdded, the save here checks only the shutdown flag.
        /// </summary>
        protected void OnTaskRemoved(TaskListEventArgs e)
        {
            TaskListEventHandler handler = taskRemoved;
            if (handler != null)
            {
                handler(this, e);
            }

            OnActiveTaskCountChanged(e);
            DoSchedule(new TaskScheduleEventArgs(e.TaskItem, TaskScheduleReason.TaskFinish));
            if (!isAppExited)
            {
                this.Save();
            }
        }

        public bool Loading
        {
            get { return loading; }
        }
    
        /// <summary>
        /// State changes run a scheduling pass with reason TaskStateChange but never save.
        /// </summary>
        protected void OnTaskStateChanged(TaskStateChangedEventArgs e)
        {
            TaskStateChangedEventHandler handler = taskStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            OnActiveTaskCountChanged(e);

            DoSchedule(e.Item, TaskScheduleReason.TaskStateChange);
        }

        /// <summary>
        /// Follows the same order as removal: handlers, then the count notification, then a
        /// TaskFinish scheduling pass, then a save unless shutting down.
        /// </summary>
        protected void OnTaskCompleted(TaskCompletedEventArgs e)
        {
            TaskCompletedEventHandler handler = taskCompleted;
            if (handler != null)
            {
                handler(this, e);
            }

            OnActiveTaskCountChanged(e);

            DoSchedule(e.TaskItem, TaskScheduleReason.TaskFinish);
            if (!isAppExited)
            {
                this.Save();
            }
        }

        protected void OnActiveTaskCountChanged(EventArgs e)
        {
            EventHandler handler = activeTaskCountChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        public int WorkingTaskCount
        {
            get { return workingTaskCount; }
        }

        public TaskCollection Tasks
        {
            get { return tasks; }
        }

        #region Event Definition
        public event TaskListEventHandler TaskAdded
        {
            add { taskAdded += value; }
            remove { taskAdded -= value; }
        }
        public event TaskListEventHandler TaskRemoved
        {
            add { taskRemoved += value; }
            remove { taskRemoved -= value; }
        }

        public event TaskStateChangedEventHandler TaskStateChanged
        {
            add { taskStateChanged += value; }
            remove { taskStateChanged -= value; }
        }


        public event TaskCompletedEventHandler TaskCompleted
        {
            add { taskCompleted += value; }
            remove { taskCompleted -= value; }
        }

        public event EventHandler ActiveTaskCountChanged
        {
            add { activeTaskCountChanged += value; }
            remove { activeTaskCountChanged -= value; }
        }       
        #endregion
    }
}
