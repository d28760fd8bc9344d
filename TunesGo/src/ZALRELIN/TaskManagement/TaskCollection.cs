/*
 * Keeps the manager's list of TaskItem objects behind a ReaderWriterLock and tells the owning
 * TaskManager about additions and removals. Most queries and counts take the read lock. Add,
 * Insert, Remove, RemoveAt, RemoveById, Move and Clear take the write lock and host or unhost the
 * item inside it; apart from Clear, they raise TaskAdded or TaskRemoved on the manager after
 * releasing it. BeginRead/EndRead and BeginWrite/EndWrite are public so a caller such as the
 * manager can hold one lock across several calls. ReaderWriterLock lets the same thread take the
 * lock again, so those nested calls do not block themselves. Move and the indexer setters change
 * the list without raising events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace ZALRELIN.TaskManagement
{
    public class TaskCollection : IList
    {
        /// <summary>
        /// Owner passed to each added item through HostIt and the target of the added and removed
        /// notifications; when it is null, items are still hosted with null but no events are
        /// raised.
        /// </summary>
        TaskManager taskManager;
        ArrayList items;
        /// <summary>
        /// Guards items. Every acquisition waits with Timeout.Infinite, so each BeginRead or
        /// BeginWrite must be paired with EndRead or EndWrite, normally in a finally block as every
        /// method here does.
        /// </summary>
        ReaderWriterLock locker = new ReaderWriterLock();

        public TaskCollection(TaskManager taskManager)
        {
            items = new ArrayList();            
            this.taskManager = taskManager;
        }

        public void BeginRead()
        {
            locker.AcquireReaderLock(Timeout.Infinite);
        }

        public void EndRead()
        {
            locker.ReleaseReaderLock();
        }

        public void BeginWrite()
        {
            locker.AcquireWriterLock(Timeout.Infinite);
        }

        public void EndWrite()
        {
            locker.ReleaseWriterLock();
        }
        /// <summary>
        /// Holds the read lock for the whole pass. The finally releases it even if action throws,
        /// and writers on other threads wait until the pass ends.
        /// </summary>
        public void Foreach(Action<TaskItem> action)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    action(item);
                }
            }
            finally
            {
                EndRead();
            }
        }

        /// <summary>
        /// Works like Foreach(action) but calls action only for items where condition returns true;
        /// both delegates run while the read lock is held.
        /// </summary>
        public void Foreach(Predicate<TaskItem> condition, Action<TaskItem> action)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        action(item);
                    }
                }
            }
            finally
            {
                EndRead();
            }
        }

        /// <summary>
        /// Goes through Find, so the scan stops at the first matching item.
        /// </summary>
        public bool Exists(Predicate<TaskItem> condition)
        {
            return Find(condition) != null;
        }

        /// <summary>
        /// Returns the first item in list order for which condition is true, or null when none
        /// matches or the list is empty. Returning from inside the try still runs the finally, so
        /// the read lock is released on every path.
        /// </summary>
        public TaskItem Find(Predicate<TaskItem> condition)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        return item;
                    }
                }
            }
            finally
            {
                EndRead();
            }

            return null;
        }

        /// <summary>
        /// Same scan as Find, but it answers true or false and stops at the first match.
        /// </summary>
        public bool Contains(Predicate<TaskItem> condition)
        {
            BeginRead();
            try
            {
                foreach (TaskItem item in items)
                {
                    if (condition(item))
                    {
                        return true;
                    }
                }
            }
            finally
            {
                EndRead();
            }

            return false;
        }

        /// <summary>
        /// Counts items whose runtime type is TaskType or a subclass of it, because the is test
        /// accepts derived types.
        /// </summary>
        public int CountThat<TaskType>() where TaskType:TaskItem
        {
            return CountThat(item => item is TaskType);
        }

        public int CountThat(Predicate<TaskItem> condition)
        {
            int count = 0;
            BeginRead();
            try
            {
                // ToArray takes a snapshot, so the count walks a copy of the list rather than the
                // live list.
                foreach (TaskItem item in items.ToArray())
                {
                    if (condition(item))
                    {
                        count++;
                    }
                }
            }
            finally
            {
                EndRead();
            }

            return count;
        }

        /// <summary>
        /// Counts items that are working and also match condition. The &amp;&amp; short-circuits,
        /// so condition is evaluated only for items whose IsWorking is true.
        /// </summary>
        public int ActiveTaskCountThat(Predicate<TaskItem> condition)
        {
            return CountThat(item => item.IsWorking && condition(item));            
        }

        public int ActiveTaskCountThat<TaskType>() where TaskType:TaskItem
        {
            return ActiveTaskCountThat(item => item is TaskType);
        }

        /// <summary>
        /// Adds one item at a time, so each item takes and releases the write lock on its own and
        /// raises its own TaskAdded event. If one Add throws, the items before it stay added.
        /// </summary>
        public void AddRange(TaskItem[] values)
        {
            foreach (TaskItem item in values)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Appends value and returns its index, which ArrayList.Add reports as the count before the
        /// append; for example, it returns 3 when the list already held 3 items.
        /// </summary>
        public int Add(TaskItem value)
        {
            int index = -1;

            BeginWrite();
            try
            {
                index = items.Add(value);
                // Hosting happens inside the write lock, so no reader sees the item in the list
                // before it is bound to the manager.
                value.HostIt(taskManager);
            }
            finally
            {
                EndWrite();
            }

            // The event is raised after EndWrite, so TaskAdded handlers run without this method's
            // write lock; the lock is still held only if the caller holds it, as LoadFromXml does.
            if (taskManager != null)
            {
                taskManager.InvokeTaskAdded(new TaskListEventArgs(value, TaskListChangeType.Add, index));
            }

            return index;
        }

        public bool Contains(TaskItem value)
        {
            return items.Contains(value);
        }

        public int IndexOf(TaskItem value)
        {
            return items.IndexOf(value);
        }

        /// <summary>
        /// Linear scan for the first item with the given Id. Returns its position, or -1 when no
        /// item has that Id.
        /// </summary>
        public int IndexOfId(int id)
        {
            BeginRead();
            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (((TaskItem)items[i]).Id == id)
                    {
                        return i;
                    }
                }
            }
            finally
            {
                EndRead();
            }

            return -1;
        }

        /// <summary>
        /// Holds the write lock across both the lookup and the removal, so no other thread can
        /// shift the index in between. IndexOfId's read lock and RemoveAt's write lock nest inside
        /// it on the same thread. Returns the removed index, or -1 when nothing was removed.
        /// </summary>
        public int RemoveById(int id)
        {
            BeginWrite();
            try
            {
                int index = IndexOfId(id);
                if (index >= 0)
                {
                    // RemoveAt raises TaskRemoved while this method's outer write lock is still
                    // held.
                    RemoveAt(index);
                }

                return index;
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// Hosts and notifies the same way as Add, and the event reports the requested position. An
        /// index outside 0..Count throws from ArrayList.Insert before anything is hosted or raised.
        /// </summary>
        public void Insert(int index, TaskItem value)
        {
            BeginWrite();
            try
            {
                items.Insert(index, value);
                value.HostIt(taskManager);
            }
            finally
            {
                EndWrite();
            }

            if (taskManager != null)
            {
                taskManager.InvokeTaskAdded(new TaskListEventArgs(value, TaskListChangeType.Add, index));
            }
        }

        /// <summary>
        /// Moves one item without raising any event. The target index is adjusted after the
        /// removal. For [A,B,C,D], Move(0,2) removes A to give [B,C,D], decrements toIndex to 1,
        /// then inserts to give [B,A,C,D], so A lands just before C, the item that was at index 2.
        /// </summary>
        public void Move(int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex)
            {
                return;
            }
            BeginWrite();
            try
            {
                TaskItem item = (TaskItem)items[fromIndex];
                items.RemoveAt(fromIndex);

                if (fromIndex < toIndex)
                {
                    toIndex--;
                }

                items.Insert(toIndex, item);
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// Shared removal step; callers must already hold the write lock. It does nothing for a
        /// null item or a negative index. It raises TaskRemoved itself only when notify is true, so
        /// Remove and RemoveAt pass false and raise the event after releasing the lock.
        /// </summary>
        private void RemoveIt(TaskItem item, int index, bool notify)
        {
            if (item != null && index >= 0)
            {
                TaskManager tmpTaskManpager = taskManager;
                items.RemoveAt(index);
                // The item is unhosted only after it has left the list.
                item.UnHostIt();
                if (notify && tmpTaskManpager != null)
                {
                    tmpTaskManpager.InvokeTaskRemoved(new TaskListEventArgs(item, TaskListChangeType.Remove, index));
                }
            }
        }

        /// <summary>
        /// Looks up and removes the item under a single write lock. When value is not in the list,
        /// index stays -1 and nothing is removed, and TaskRemoved is still raised carrying index
        /// -1.
        /// </summary>
        public void Remove(TaskItem value)
        {
            TaskManager tmpTaskManpager = taskManager;
            int index = -1;
            BeginWrite();
            try
            {
                index = IndexOf(value);
                RemoveIt(value, index, false);
            }
            finally
            {
                EndWrite();
            }

            if (tmpTaskManpager != null)
            {
                tmpTaskManpager.InvokeTaskRemoved(new TaskListEventArgs(value, TaskListChangeType.Remove, index));
            }
        }

        /// <summary>
        /// Walks from the last index to the first, so each removal never shifts the positions still
        /// to be visited. Each removal raises TaskRemoved immediately, while the write lock is
        /// held.
        /// </summary>
        public void Clear()
        {
            BeginWrite();
            try
            {
                for(int i = items.Count - 1; i >= 0; i--)
                {
                    TaskItem item = (TaskItem)items[i];
                    RemoveIt(item, i, true);
                }
            }
            finally
            {
                EndWrite();
            }
        }

        /// <summary>
        /// An index outside the list throws from the ArrayList indexer inside the try; the finally
        /// still releases the lock, and no event is raised.
        /// </summary>
        public void RemoveAt(int index)
        {
            TaskItem item = null;
            BeginWrite();
            try
            {
                item = (TaskItem)items[index];
                RemoveIt(item, index, false);                
            }
            finally
            {
                EndWrite();
            }

            if (taskManager != null)
            {
                taskManager.InvokeTaskRemoved(new TaskListEventArgs(item, TaskListChangeType.Remove, index));
            }
        }

        /// <summary>
        /// The setter replaces the slot without hosting the new item, unhosting the old one or
        /// raising an event.
        /// </summary>
        public TaskItem this[int index]
        {
            get
            {
                return (TaskItem)items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        #region IList Members

        /// <summary>
        /// These non-generic entry points cast to TaskItem and forward to the typed methods, so a
        /// value of another type throws InvalidCastException.
        /// </summary>
        int IList.Add(object value)
        {
            return this.Add((TaskItem)value);
        }

        bool IList.Contains(object value)
        {
            return items.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return items.IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (TaskItem)value);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            this.Remove((TaskItem)value);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                items[index] = (TaskItem)value;
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            BeginRead();
            try
            {
                items.CopyTo(array, index);
            }
            finally
            {
                EndRead();
            }
        }

        /// <summary>
        /// Returns a new array holding the items as they stood while the read lock was held; later
        /// changes to the collection do not affect it.
        /// </summary>
        public TaskItem[] CopyTo()
        {
            BeginRead();
            try
            {
                TaskItem[] array = new TaskItem[items.Count];
                items.CopyTo(array);

                return array;
            }
            finally
            {
                EndRead();
            }
        }

        public int Count
        {
            get
            {
                BeginRead();
                try
                {
                    return items.Count;
                }
                finally
                {
                    EndRead();
                }
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return items.IsSynchronized; }
        }

        public object SyncRoot
        {
            get { return items.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            BeginRead();
            try
            {
                return items.GetEnumerator();
            }
            finally
            {
                EndRead();
            }
        }

        #endregion
    }
}
