/*
 * Holds the signed-in Kik account's profile fields as a plain object with settable properties
 * behind IKikAccount.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.AppData.Data.Kik.AndroidKik;

namespace ZALRELIN.Device.AppData.Data.Kik
{
    class KikAccount : IKikAccount
    {
        /// <summary>
        /// Copies each field from the loaded account data. A null input yields an account whose
        /// strings are null and whose LoginTime is default(DateTime), so callers always get an
        /// account object back.
        /// </summary>
        public static KikAccount FromData(KikAccountData data)
        {
            KikAccount account = new KikAccount();
            if (data != null)
            {
                account.UserName = data.UserName;
                account.Email = data.Email;
                account.PhoneNumber = data.PhoneNumber;
                account.FirstName = data.FirstName;
                account.LastName = data.LastName;
                account.FullName = data.FullName;
                account.LoginTime = data.LoginTime;
            }
            return account;
        }
        #region IKikAccount

        public string UserName
        {
            get;
            set;
        }
        public string Email
        {
            get;
            set;
        }
        public string PhoneNumber
        {
            get;
            set;
        }
        public string FirstName
        {
            get;
            set;
        }
        public string LastName
        {
            get;
            set;
        }
        public string FullName
        {
            get;
            set;
        }
        public DateTime LoginTime
        {
            get;
            set;
        }

        #endregion
    }
}
