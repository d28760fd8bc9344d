/*
 * Runs queued AsyncTask objects one at a time on a single background worker thread, in the order
 * they were queued. Start puts a task into the locked TransferQueue, makes sure the worker thread
 * and its AutoResetEvent exist, and then signals the event. The worker wakes, drains the queue and
 * runs each task synchronously, keeping the current one in workingItem so that IsWorking and
 * CancelWorking can see it. Cancel cancels every queued task and the running one. Dispose empties
 * the queue, sets the terminated flag, wakes and joins the worker, and closes the event.
 */
using System;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using ML = DORLAVIO.Localization.ML;

namespace ZALRELIN.Device.FolderBackup
{
    /// <summary>
    /// 异步通道
    /// </summary>
    public class AsyncChannel : IDisposable
    {
        // 队列
        public class TransferQueue : ICollection
        {
            // 定义队列.
            private Queue innerQueue;
            /// <summary>
            /// Captured once in the constructor and locked by every member, so locking stays on the
            /// same object even after Remove swaps innerQueue for a new Queue.
            /// </summary>
            private object root;

            /// <summary>
            /// 构造函数.
            /// </summary>
            public TransferQueue()
            {
                innerQueue = new Queue();
                root = innerQueue.SyncRoot;
            }

            public void Clear()
            {
                lock (root)
                {
                    object[] array = innerQueue.ToArray();
                    this.innerQueue.Clear();
                }
            }

            public object Clone()
            {
                lock (root)
                {
                    return this.innerQueue.Clone();
                }
            }

            public bool Remove(AsyncTask obj)
            {
                bool success = false;
                lock (root)
                {
                    // Rebuilds the queue in its original order and leaves out every entry that is
                    // the same reference as obj. success is true if at least one entry was
                    // dropped, so removing the same task a second time returns false.
                    Queue newQueue = new Queue();
                    while (innerQueue.Count > 0)
                    {
                        // 从队列中取出出来
                        object item = innerQueue.Dequeue();
                        // 不是要删除的
                        if (item != obj)
                        {
                            // 复制到新的队列
                            newQueue.Enqueue(item);
                        }
                        else
                        {
                            // 是要删除的
                            success = true;
                        }
                    }
                    this.innerQueue = newQueue;
                }
                return success;
            }

            public bool Contains(AsyncTask obj)
            {
                lock (root)
                {
                    return this.innerQueue.Contains(obj);
                }
            }

            public AsyncTask Dequeue()
            {
                lock (root)
                {
                    // Throws on an empty queue, as Queue.Dequeue does, so callers such as the
                    // worker loop check Count first.
                    return (AsyncTask)this.innerQueue.Dequeue();
                }
            }

            public void Enqueue(AsyncTask obj)
            {
                lock (root)
                {
                    this.innerQueue.Enqueue(obj);
                }
            }

            public AsyncTask Peek()
            {
                lock (root)
                {
                    // Like Dequeue, this throws when the queue is empty.
                    return (AsyncTask)this.innerQueue.Peek();
                }
            }

            public void CopyTo(Array array, int index)
            {
                lock (root)
                {
                    this.innerQueue.CopyTo(array, index);
                }
            }
            public IEnumerator GetEnumerator()
            {
                lock (root)
                {
                    return this.innerQueue.GetEnumerator();
                }
            }
            public int Count
            {
                get
                {
                    lock (root)
                    {
                        return this.innerQueue.Count;
                    }
                }
            }
            public bool IsSynchronized
            {
                get
                {
                    // Reports true because every member takes the lock on root. Code that needs
                    // several calls to act as one step can lock SyncRoot itself, as Cancel does.
                    return true;
                }
            }
            public object SyncRoot
            {
                get
                {
                    return this.root;
                }
            }
        }

        /// <summary>
        /// Used only as the Name of the worker thread.
        /// </summary>
        string channelName;
        // 传输队列
        TransferQueue queue;
        // 工作线程
        Thread workerThread;
        // 工作事件
        AutoResetEvent workEvent;
        // 透支流
        IAsyncTask workingItem;
        // 终结标志
        bool terminated;

        /// <summary>
        /// 构造
        /// </summary>
        public AsyncChannel()
            :this(string.Empty)
        { }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="channelName"></param>
        public AsyncChannel(string channelName)
        {
            this.channelName = channelName;
            queue = new TransferQueue();
        }


        /// <summary>
        /// 释放对象
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 释放对象.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // 清空队列
            queue.Clear();

            // 终止线程
            EventWaitHandle hEvent = this.workEvent;
            // The event and thread are copied to locals so the fields can be cleared before
            // waiting on the thread.
            Thread thread = this.workerThread;
            // 线程存在
            if (workerThread != null)
            {
                // 使线程停止
                this.workerThread = null;
                // Set before the event is signalled, so the woken worker leaves both loops instead
                // of taking more tasks. After Join the event is reset so it is not left signalled.
                terminated = true;
                // 如果线程在工作状态
                if (thread.IsAlive)
                {
                    // 设置线程的事件，使其结束
                    hEvent.Set();
                    // 等待线程结束
                    thread.Join();
                    // 复原
                    hEvent.Reset();
                }
            }

            // 关闭工作事件
            hEvent = this.workEvent;
            if (hEvent != null)
            {
                this.workEvent = null;
                hEvent.Close();
            }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void Cancel()
        {
            // 清空队列
            lock (queue.SyncRoot)
            {
                // Count and Dequeue also lock root, and Monitor locks are reentrant, so holding
                // SyncRoot here stops Start on another thread from adding between the check and
                // the dequeue. Every queued item must be a BaseAsyncTask, or the cast throws.
                while (queue.Count > 0)
                {
                    BaseAsyncTask task = (BaseAsyncTask)queue.Dequeue();
                    task.Cancel();
                }
            }

            // 设置事件
            EventWaitHandle hEvent = this.workEvent;
            // Wakes a waiting worker. With the queue now empty, it finds nothing to run and waits
            // again.
            if (hEvent != null)
            {
                // 使透支流继续工作
                hEvent.Set();
            }

            // 撤销正在工作的异步流
            CancelWorking();
        }

        // 启动异步流
        public void Start(AsyncTask item)
        {
            // 放进队列
            queue.Enqueue(item);

            // 确定线程启动
            InitThread();
        }

        // 初始化线程
        private void InitThread()
        {
            // 工作线程没有工作
            if (this.workEvent == null)
            {
                // Created lazily on the first Start, and again after Dispose has closed it.
                this.workEvent = new AutoResetEvent(false);
            }

            // 启动线程
            if (workerThread == null || !workerThread.IsAlive)
            {
                // A new thread is needed when none was started or the previous one has ended,
                // because ThreadWorkProc clears workerThread on exit. As a background thread it
                // does not keep the process alive.
                this.workerThread = new Thread(new ThreadStart(this.ThreadWorkProc));
                workerThread.Name = channelName;
                workerThread.IsBackground = true;
                workerThread.TrySetApartmentState(ApartmentState.MTA);
                workerThread.Start();
            }

            // 设置线程为激活状态
            this.workEvent.Reset();
            // Reset followed by Set leaves the auto-reset event signalled exactly once. The worker
            // wakes, now or when it next waits, and drains everything queued so far, so several
            // Starts before it wakes still give a single pass.
            this.workEvent.Set();
        }

        /// <summary>
        /// 线程工作执行过程
        /// </summary>
        private void ThreadWorkProc()
        {
            try
            {
                // 事件被触发，才能继续执行
                while (!terminated && workEvent.WaitOne())
                {
                    //工作队列里不是空的
                    while (!terminated && queue.Count > 0)
                    {
                        // 从队列出取一个流
                        AsyncTask task = queue.Dequeue();
                        // 开始工作
                        workingItem = task;
                        // Start(true) runs the task on this thread, so the next task begins only
                        // after this one returns. An exception from one task is traced and the
                        // loop goes on with the next task, and workingItem is cleared in finally
                        // either way.
                        try
                        {
                            // 开始执行(跳过异步启动)
                            task.Start(true);
                        }
                        catch (Exception ex)
                        {
                            // 启动任务发生异常
                            Trace.WriteLine(string.Format("Async Channel happend Exception {0}", ex.Message));
                        }
                        finally
                        {
                            workingItem = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Async Channel happend Exception {0}", ex.Message));
            }
            // Cleared on exit so the next InitThread sees no live worker and starts a new one.
            workerThread = null;
        }

        /// <summary>
        /// 获取指定的透支流是否工作
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsWorking(AsyncTask item)
        {
            // A reference comparison with the task the worker is running right now. It is false
            // for tasks still in the queue and when the worker is idle.
            return (item == workingItem);
        }

        /// <summary>
        /// 撤销正在进行中的异步过程
        /// </summary>
        public bool CancelWorking()
        {
            // Read once into a local so the worker clearing workingItem in its finally block
            // cannot make it null between the check and the Cancel call. Returns false when
            // nothing is running.
            IAsyncTask task = workingItem;
            if (task != null)
            {
                task.Cancel();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 传输队列
        /// </summary>
        public TransferQueue Queue
        {
            get
            {
                return queue;
            }
        }
    }
}
