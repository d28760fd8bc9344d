namespace ZALRELIN.Device
{
	/// <summary>A resource whose changes can be gathered and written to the device together.</summary>
	public interface IMobileTransaction
	{
		/// <summary>How many changes one commit writes at most.</summary>
		int BatchCount { get; }

		/// <summary>Starts gathering changes; false when no transaction could be started.</summary>
		bool BeginTransaction();

		/// <summary>Writes the gathered changes.</summary>
		IAsyncTask Commit(SyncCompletedHandler completed = null, object userState = null);

		/// <summary>Writes the gathered changes, the given number at a time.</summary>
		IAsyncTask Commit(int batchCount, SyncCompletedHandler completed, object userState = null);

		/// <summary>Drops the gathered changes.</summary>
		void Rollback();
	}
}
