using System;
using System.Threading;
using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Framework
{
    public class AsyncTaskTests
    {
        class FailingTask : AsyncTask
        {
            public FailingTask(SyncCompletedHandler completed) : base(completed, "state") { }

            protected override bool OnWork(object workUserState)
            {
                throw new InvalidOperationException("broken");
            }
        }

        class WaitingTask : AsyncTask
        {
            public readonly ManualResetEvent Working = new ManualResetEvent(false);

            public WaitingTask(SyncCompletedHandler completed) : base(completed, null) { }

            protected override bool OnWork(object workUserState)
            {
                this.Working.Set();
                this.Sleep(60000);
                return true;
            }
        }

        [Fact]
        public void ExceptionInWorkCompletesAsFailedWithTheError()
        {
            SyncCompletedEventArgs result = null;
            var task = new FailingTask((s, e) => result = e);
            task.Start();

            Assert.False(task.WaitDone(10000));
            Assert.Equal(SyncResult.Failed, result.Result);
            Assert.IsType<InvalidOperationException>(result.Error);
            Assert.Equal("broken", result.ErrorText);
            Assert.Equal("state", result.UserState);
        }

        [Fact]
        public void CancelEndsTheRunningTaskAsCancelled()
        {
            SyncCompletedEventArgs result = null;
            var task = new WaitingTask((s, e) => result = e);
            task.Start();
            Assert.True(task.Working.WaitOne(10000));

            task.Cancel();

            Assert.False(task.WaitDone(10000));
            Assert.True(task.IsCompleted);
            Assert.Equal(SyncResult.Cancelled, result.Result);
            Assert.True(result.Cancelled);
        }
    }
}
