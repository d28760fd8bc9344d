/*
 * Tells callers whether ID3 info may be fixed; as written, AllowFixID3Info returns false.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace TunesGo.DeviceRes.Music
{
    class ID3FixSwitcher
    {
        private const string RegPath = @"SOFTWARE\TGInstallStatus\IsBelow964";

        ///<summary>
        ///switch for fix ID3 modify bug.
        ///</summary>
        public static bool AllowFixID3Info()
        {
            try
            {
				return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<TG_Version> error:" + ex.Message);
            }
            return true;
        }
    }
}
