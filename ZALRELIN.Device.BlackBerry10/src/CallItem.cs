/*
 * Holds one call-log entry for a CallManager, either empty or filled from a number, time, duration
 * and type.
 */
using System;

namespace ZALRELIN.Device.BlackBerry
{
    class CallItem : ZALRELIN.Device.Base.BaseCalllog<ZALRELIN.Device.Base.BaseCalllogRecord>
    {
        private CallManager owner;

        public CallItem(CallManager owner)
        {
            this.owner = owner;
        }

        public CallItem(CallManager owner, string number, DateTime time, TimeSpan duration, CallType calltype)
        {
            this.owner = owner;
            Record.number = number;
            Record.time = time;
            Record.duration = duration;
            Record.calltype = calltype;
            // The id is random, and new entries are marked read.
            Record.id = new Random(Guid.NewGuid().GetHashCode()).Next();
            Record.read = true;

        }
    }
}
