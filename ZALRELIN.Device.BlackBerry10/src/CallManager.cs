/*
 * Exposes the call log of one BlackBerry10Device through ICallManager, backed by a CallItemList
 * that refers back to this manager, and reports the extracted data path through UnzipPath. It
 * advertises no call capabilities, and Reset forwards to the list's Reset.
 */
using System;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.BlackBerry
{
    class CallManager : ICallManager, IMobileResManager
    {
        private const CallCapacitabilities capacitabilities = CallCapacitabilities.None;
        /// <summary>
        /// the device this manager blongs to
        /// </summary>
        private BlackBerry10Device device;
        private CallItemList list;
        private string dbPath;

        public CallManager(BlackBerry10Device device, string dbPath)
        {
            this.device = device;
            this.list = new CallItemList(this);
            this.dbPath = dbPath;
        }

        internal void Reset()
        {
            this.list.Reset();
        }

        #region ICallManager Members

        public CallItemList CallLog
        {
            get { return this.list; }
        }

        public IBlockedCallList BlockedList
        {
            // Blocked calls are not available here; every read throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The interface property returns the same list as the public typed CallLog.
        /// </summary>
        ICallItemList ICallManager.CallLog
        {
            get { return this.list; }
        }

        public CallCapacitabilities Capacitabilities
        {
            get { return capacitabilities; }
        }

        public event CallInEventHandler CallInNotification;

        #endregion

        #region IMobileResManager Members

        public BlackBerry10Device Device
        {
            get { return device; }
        }

        /// <summary>
        /// Returns the path given to the constructor unchanged.
        /// </summary>
        public string UnzipPath
        {
            get { return dbPath; }
        }

        #endregion
    }//class CallManager : ICallManager
}//namespace ZALRELIN.Device.BlackBerry
