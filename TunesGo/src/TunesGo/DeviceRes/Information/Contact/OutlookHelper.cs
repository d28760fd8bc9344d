using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>
    /// Reads the contacts of the PC's Outlook, to save them as vCards or import them to a phone;
    /// OutlookOffice is the one for Office's Outlook.
    /// </summary>
    public abstract class OutlookHelper
    {
        public abstract bool Init();

        public abstract bool IsOutlookExists();

        /// <summary>Reads the contacts; the index of SaveContact2VCard runs up to the count.</summary>
        public abstract int GetContactsCount();

        public abstract bool SaveContact2VCard(int index, string vCardFilePath);

        public abstract void Dispose();

        public abstract void ImportContactsToDevice(IMobileDevice device, string accountName, string accountType, SyncCompletedHandler OnCompleted, CancelableProgressChangedEventHandler<AndroidCancelableProgressEventArgs> OnProgressChanged);
    }
}
