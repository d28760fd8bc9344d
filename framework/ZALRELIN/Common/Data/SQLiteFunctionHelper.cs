using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace ZALRELIN.Common.Data
{
    public static class SQLiteFunctionHelper
    {
        private static readonly HashSet<Type> registered = new HashSet<Type>();

        /// <summary>
        /// Registers a SQLiteFunction class for connections opened from now on; a class already
        /// registered is skipped and a failure is logged, not thrown.
        /// </summary>
        public static void SafeRegisterFunction(Type functionType)
        {
            lock (registered)
            {
                if (registered.Contains(functionType))
                {
                    return;
                }
                try
                {
                    SQLiteFunction.RegisterFunction(functionType);
                    registered.Add(functionType);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("SafeRegisterFunction failed: " + functionType, ex);
                }
            }
        }
    }
}
