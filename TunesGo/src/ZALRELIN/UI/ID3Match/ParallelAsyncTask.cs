using ZALRELIN.Device;

namespace ZALRELIN.UI.ID3Match
{
    /// <summary>Tasks that run side by side, waited on together.</summary>
    public class ParallelAsyncTask
    {
        public ParallelAsyncTask(IAsyncTask[] tasks)
        {
        }

        /// <summary>Returns once every task has ended; true when all succeeded.</summary>
        public bool WaitAll(IAsyncTask[] tasks)
        {
            bool success = true;
            foreach (IAsyncTask task in tasks)
            {
                success &= task.WaitDone();
            }
            return success;
        }
    }
}
