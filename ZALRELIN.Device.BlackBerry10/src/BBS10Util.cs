/*
 * Static helpers for a BlackBerry backup: a native entry point in iMobileDevice.dylib, plus typed
 * readers that pull one column from a DataRow and turn DBNull or a failed conversion into a fixed
 * fallback value instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using ZALRELIN.Common;
using System.Data;

namespace ZALRELIN.Device.BlackBerry
{
     public static class BBS10Util
     {
         /// <summary>
         /// Returns an Int32 from the native library and hands back a string marshalled as a BSTR
         /// through the out parameter.
         /// </summary>
         [DllImport("iMobileDevice.dylib", ExactSpelling = true)]
         public static extern Int32 GetBerryBackupPath([MarshalAs(UnmanagedType.BStr)]out String outPath);
   
        public static int SafeGetInt(DataRow row, string name)
        {
            int result = 0;
            // The column lookup sits outside the try, so an unknown column name throws to the
            // caller instead of being logged.
            object obj = row[name];
            if (!(obj is DBNull))
            {
                try
                {
                    result = Convert.ToInt32(obj);
                }
                catch(Exception ex)
                {
                     Loger.WriteLine(string.Format("SafeGetInt error:{0}",ex.Message),LogLevel.ERROR);
                     // DBNull and a failed conversion both give Int32.MinValue, so callers must
                     // treat that value as no data; for example a stored value of "abc" fails to
                     // convert and yields it.
                     result = Int32.MinValue;
                }
               
            }
            else
            {
                result = Int32.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as SafeGetInt, with Int64.MinValue as the no-data value.
        /// </summary>
        public static long SafeGetLong(DataRow row, string name)
        {
            long result = 0;
            object obj = row[name];
            if (!(obj is DBNull))
            {
                try
                {
                    result = Convert.ToInt64(obj);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(string.Format("SafeGetLong error:{0}",ex.Message),LogLevel.ERROR);
                    result = Int64.MinValue;
                }
               
            }
            else
            {
                result = Int64.MinValue;
            }
            return result;
        }

        /// <summary>
        /// Here DBNull and a failed conversion both return false, which callers cannot tell apart
        /// from a stored false.
        /// </summary>
        public static bool SafeGetBoolean(DataRow row, string name)
        {
            bool result = false;
            object obj = row[name];
            if (!(obj is DBNull))
            {
                try
                {
                    result = Convert.ToBoolean(obj);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(string.Format("SafeGetBoolean error:{0}",ex.Message),LogLevel.ERROR);
                    result = false;
                }
               
            }
            return result;
        }

        /// <summary>
        /// DBNull and a failed conversion both return an empty string rather than null.
        /// </summary>
        public static string SafeGetStr(DataRow row, string name)
        {
            string result = String.Empty;
            object obj = row[name];
            if (!(obj is DBNull))
            {
                try
                {
                 result = Convert.ToString(obj);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(string.Format("SafeGetStr error:{0}",ex.Message),LogLevel.ERROR);
                    result = String.Empty;
                }
            }
            return result;
        }
     }
}
