/*
 * Carries the outcome of a decryption run to event handlers. It adds the backup package being
 * processed and the secret key that was used to the common completion data held by
 * SyncCompletedEventArgs.
 */
using System;

using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry.Archive;


namespace ZALRELIN.Device.BlackBerry
{
    public class DecryptCompletedEventArgs : SyncCompletedEventArgs
    {
        private string secretKey;
        private IBBBackupFileInfo curPacket;
        /// <summary>
        /// Shortest form. It passes no sync object, error or sync result, and fixes progress at
        /// 100.
        /// </summary>
        public DecryptCompletedEventArgs(IBBBackupFileInfo curPacket, string secretKey, object userState, SyncResult result, int errorCode, string errorText)
            : this(curPacket, secretKey, userState, null, result, errorCode, errorText, null, 100, null)
        {
        }

        /// <summary>
        /// Adds the sync object and the exception. Progress is still reported as 100.
        /// </summary>
        public DecryptCompletedEventArgs(IBBBackupFileInfo curPacket, string secretKey, object userState, object syncObject,
            SyncResult result, int errorCode, string errorText, Exception error)
            : this(curPacket, secretKey, userState, syncObject, result, errorCode, errorText, error, 100, null)
        {
        }

        /// <summary>
        /// Every other constructor chains here. The common fields go to the base class, and only
        /// the packet and the key are stored in this class.
        /// </summary>
        public DecryptCompletedEventArgs(IBBBackupFileInfo curPacket, string secretKey, object userState, object syncObject,
            SyncResult result, int errorCode, string errorText, Exception error, int percent, object syncResult)
            : base(userState, syncObject, result, errorCode, errorText, error, percent, syncResult)
        {
            this.curPacket = curPacket;
            this.secretKey = secretKey;
        }

        public string SecretKey
        {
            get { return secretKey; }
        }

        /// <summary>
        /// This property has no access modifier, so it is private. Only the key is exposed to
        /// handlers.
        /// </summary>
        IBBBackupFileInfo Packet
        {
            get { return curPacket; }
        }


    }
}
