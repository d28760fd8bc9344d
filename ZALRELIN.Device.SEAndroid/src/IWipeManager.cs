namespace ZALRELIN.Device.SEAndroid
{
    /// <summary>
    /// The older wipe manager of an Android phone: a full wipe by category, reporting each step.
    /// (The data eraser part has a newer IWipeManager of its own; this one is the one WipeManager's members fit.)
    /// </summary>
    public interface IWipeManager
    {
        IAsyncTask FullWipe(WipeLevel level, WipeCategory category, SyncCompletedHandler callback, WipeStepChangedEventHandler stepChanged, object state);

        IAsyncTask PartWipe(WipeLevel level, WipeSomeCategory somecategory, SyncCompletedHandler callback, WipeStepChangedEventHandler stepChanged, object state);

        bool DeEncryBackup(string backupPassword);
    }
}
