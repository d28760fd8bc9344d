/*
 * Loads the contacts from a BlackBerry 10 PIM SQLite database inside an unpacked backup folder
 * into a ContactManager. The constructor fixes the database path from the VersionKind. OnWork
 * checks that the file exists and then LoadContact empties the owner's contacts, groups and
 * accounts, opens a ContactOperation on the database and adds each contact it builds.
 * ContactOperation runs one query for the contact rows, then one query per contact for each of
 * names, dates, organization, notes, phone, fax, email, website, addresses, IM, profile and photo,
 * using the SQL in ContactSql and enum member names as the kind and subkind text. The owner's
 * SyncState ends as READY whether the load succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Data;
using System.Data.SQLite;

using DORLAVIO.Localization;

using ZALRELIN.Common;
using ZALRELIN.Common.Data;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// contacts database task.
    /// </summary>
    internal class LoadContactDBTask: AsyncTask
    {
        #region member variables

        /// <summary>
        /// Database folder used for every VersionKind except V10_3_1; both folders are relative to
        /// the unzip root and are written with forward slashes.
        /// </summary>
        private const string DB_DIR_below10_3_1 = "S/settings/accounts/1000/sysdata/pim/db"; //different from old sqlite contacts.  
        private const string DB_DIR_10_3_1 = "S/settings/accounts/1000/_startup_data/sysdata/pim/db";
        /// <summary>
        /// GetImageData tries this photo folder first and falls back to CONTACTPHOTODATAPATH_10_3_1
        /// for any version, so the version passed to the constructor does not decide where photos
        /// are looked for.
        /// </summary>
        private const string CONTACTPHOTODATAPATH_below10_3_1 = "S/settings/accounts/1000/_startup_data/pimdata/contacts/2";
        private const string CONTACTPHOTODATAPATH_10_3_1 = "S/settings/accounts/1000/pimdata/contacts/2";
        private const string CONTACT_DB_FILENAME = "2-pim.db";
        /// <summary>
        /// Manager whose Contacts, Groups and Accounts are cleared and refilled by LoadContact, and
        /// whose Labels collect every label seen while reading.
        /// </summary>
        private ContactManager owner;
        private string dbPath;
        private VersionKind version;
        private string rootPath;
        #endregion

        #region constructors

        /// <summary>
        /// unzipPath is the root of the extracted backup. Example: "/tmp/bk" with V10_3_1 gives
        /// "/tmp/bk/S/settings/accounts/1000/_startup_data/sysdata/pim/db/2-pim.db". A VersionKind
        /// that does not match the backup's layout yields a path that OnWork finds missing.
        /// </summary>
        public LoadContactDBTask(ContactManager owner, string unzipPath, VersionKind version,
            SyncCompletedHandler callback, object userState)
            : base(callback, userState)
        {
            this.owner = owner;
            this.version = version;
            this.rootPath = unzipPath;

            string subDir = string.Empty;
            if (version == VersionKind.V10_3_1)
            {
                subDir = DB_DIR_10_3_1;
            }
            else {
                subDir = DB_DIR_below10_3_1;
            }
            this.dbPath = Path.Combine(rootPath, Path.Combine(subDir, CONTACT_DB_FILENAME));

            // Off Windows any backslashes, for example ones coming in with unzipPath, become the
            // platform separator so that File.Exists and SQLite see a valid path.
            if (!OSUtils.IsWindows)
            {
                this.dbPath = this.dbPath.Replace('\\', Path.DirectorySeparatorChar);
            }
        }

        #endregion

        #region override methods

        /// <summary>
        /// The &amp;&amp; short-circuits: when the database file is missing LoadContact never runs,
        /// false is returned and the owner's lists and sync states are left as they were.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            return File.Exists(this.dbPath) && LoadContact();
        }

        private bool LoadContact()
        {
            try
            {
                // If the ContactOperation constructor throws, the catch below runs before any list
                // is cleared; the using block closes the SQLite helper once every contact has been
                // read.
                using (ContactOperation contactOperation = new ContactOperation(this, this.owner))
                {
                    // Accounts and groups are emptied and marked READY, but only contacts are
                    // filled again by this task.
                    owner.Contacts.ListClear();
                    owner.Groups.ListClear();
                    owner.Accounts.Clear();
                    this.owner.Accounts.SyncState = SyncState.READY;
                    this.owner.Groups.SyncState = SyncState.READY;

                    // GetContacts has read and converted every row before the first contact is
                    // added, so the database work is done before the owner's list starts to grow.
                    foreach (Contact item in contactOperation.GetContacts())
                    {
                        this.owner.Contacts.ListAdd(item);
                        // ConvertToContact already calls AcceptChanges before the contact is in
                        // the list; it is called again here after ListAdd.
                        item.AcceptChanges();
                    }
                }
                // Contacts.SyncState is set only on this success path; the catch sets just the
                // owner's own state.
                owner.Contacts.SyncState = SyncState.READY;
                owner.SyncState = SyncState.READY;
                return true;
            }
            catch
            {
                // Any exception ends here, including the ArgumentException from ContactOperation.
                // The lists may already be cleared or partly filled, and Contacts.SyncState is
                // left unchanged.
                owner.SyncState = SyncState.READY;
                return false;
            }
        } 
        #endregion

        #region Properties
        public string ContactDBPath
        {
            get { return this.dbPath; }
        }

        public string RootPath
        {
            get { return this.rootPath; }
        }

        #endregion

        /// <summary>
        /// Owns one SqliteHelper on the contacts database for the duration of a single load;
        /// LoadContact creates it in a using block so Dispose closes the helper.
        /// </summary>
        private class ContactOperation : IDisposable
        {
            private SqliteHelper contactsHelper = null;
            private ContactManager manager = null;
            private List<ContactAccountRecord> allAccounts = null;

            private LoadContactDBTask task;
            private List<string> accountNameList;
            private int otherAccountCount;

            /// <summary>
            /// Repeats the file check because the file could be gone by the time the operation
            /// opens; the ArgumentException it throws is caught in LoadContact, which then returns
            /// false.
            /// </summary>
            public ContactOperation(LoadContactDBTask task, ContactManager manager)
            {
                if (!File.Exists(task.ContactDBPath))
                {
                    throw new ArgumentException("The path of ContactDB does't exit!");
                }
                
                this.manager = manager;
                this.task = task;
                this.contactsHelper = new SqliteHelper(task.ContactDBPath);
                this.accountNameList = new List<string>();
            }

            #region destructor
            ~ContactOperation()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Closes the helper whether called from Dispose or from the finalizer, and sets it to
            /// null so a second call does nothing.
            /// </summary>
            public void Dispose(bool disposing)
            {
                if (contactsHelper != null)
                {
                    contactsHelper.Close();
                    contactsHelper = null;
                }
            }
            #endregion

            /// <summary>
            /// An exception while converting a row skips only that row. An exception from the
            /// main query returns the contacts converted so far.
            /// </summary>
            public List<Contact> GetContacts()
            {
                // Starts empty, so a failure before any row is converted returns an empty list
                // rather than null.
                List<Contact> retContacts = new List<Contact>();
                try
                {
                    DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper, ContactSql.CONTACTS);
                    // GetDatarows returns null when the helper gives back no table; that case is
                    // treated the same as zero contacts.
                    if (dataRows != null)
                    {
                        foreach (DataRow dataRow in dataRows)
                        {
                            try
                            {
                                Contact contact = ConvertToContact(dataRow);
                                retContacts.Add(contact);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                return retContacts;
            }

            /// <summary>
            /// Each name row's subkind chooses the field it fills; a later row with the same
            /// subkind overwrites the earlier one, except nicknames, which accumulate when
            /// non-empty. Rows whose subkind cannot be parsed become SubKind.none and match no
            /// case, and an exception inside one row skips only that row.
            /// </summary>
            private void SetPhoneNames(Contact item, PropertyKind kind)
            {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", item.Id));
                sqlParams.Add(new SQLiteParameter("kind", kind.ToString()));

                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_NAME, sqlParams.ToArray());
                if (dataRows != null)
                {
                    foreach (DataRow dataRow in dataRows)
                    {
                        try
                        {
                            SubKind subKind = GetSubKind(dataRow);
                            string result = BBS10Util.SafeGetStr(dataRow, "name");
                            string resultPhonetic = BBS10Util.SafeGetStr(dataRow, "pronunciation");
                            switch (subKind)
                            {
                                case SubKind.surname:
                                    item.FamilyName = result;
                                    break;
                                case SubKind.given:
                                    //NOTICE:Did not use pronunciation.
                                    item.GivenName = result;
                                    break;
                                case SubKind.middle:
                                    item.MiddleName = result;
                                    break;
                                case SubKind.prefix:
                                    item.Prefix = result;
                                    break;
                                case SubKind.suffix:
                                    item.Suffix = result;
                                    break;
                                case SubKind.nickname:
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        item.NickNames.Add(result);
                                    }
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }                     
                    }
                }
            }

            /// <summary>
            /// Dates are not wrapped in a try. A value that Convert.ToDateTime cannot parse goes up
            /// through ConvertToContact and makes GetContacts skip that contact.
            /// </summary>
            private void SetContactDate(Contact item) {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", item.Id));
                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_DATE, sqlParams.ToArray());
                if (dataRows != null)
                {
                    foreach (DataRow dataRow in dataRows)
                    {
                        // The subkind text, for example "birthday" or "anniversary", is used as
                        // the label as it stands; an empty subkind becomes the localized "Other".
                        string label = BBS10Util.SafeGetStr(dataRow, "subkind");                        
                        string typeLabel = this.SetLabel(label);
                        // A parsed value of Unspecified kind is treated as UTC by ToLocalTime, so
                        // the round trip returns the same clock time with its Kind set to Utc.
                        DateTime localTime = Convert.ToDateTime(dataRow["birthday"]).ToLocalTime();                        
                        DateTime dateTime = localTime.ToUniversalTime();
                        Contact.DateProperty dateProperty = new Contact.DateProperty(typeLabel, dateTime);

                        item.Dates.Add(dateProperty);
                    }
                }
            }

            /// <summary>
            /// Null or empty labels become the localized "Other" text, with "Other" as fallback.
            /// Every label returned, empty or not, is also passed to manager.Labels.CheckAdd with
            /// MASK_ALL.
            /// </summary>
            private string SetLabel(string label) {
                string typeLabel = string.Empty;
                if (string.IsNullOrEmpty(label))
                {
                    typeLabel = ML.GetText("INF_Other", "Other");
                }
                else
                {
                    typeLabel = label;
                }

                manager.Labels.CheckAdd(typeLabel, PropertyLabelType.MASK_ALL);

                return typeLabel;
            }

            /// <summary>
            /// Phone, fax, IM and profile rows take their label from the label column; email and
            /// website rows take it from subkind. T is built by Activator with (label, value), so T
            /// needs a public constructor taking two strings, or the exception propagates and
            /// GetContacts skips the whole contact. Example: an email row with subkind "work" and
            /// value "x" gives new NormalProperty("work", "x").
            /// </summary>
            private T ConvertToNormalItem<T>(DataRow row, PropertyKind kind)
            {
                string labelName = BBS10Util.SafeGetStr(row, "label");
                if (kind == PropertyKind.website || kind == PropertyKind.email)
                {
                    labelName = BBS10Util.SafeGetStr(row, "subkind");
                }
                labelName = this.SetLabel(labelName);

                string value = BBS10Util.SafeGetStr(row, "value");

                return (T)Activator.CreateInstance(typeof(T), labelName, value);;
            }

            /// <summary>
            /// Enum.Parse is case-sensitive here, so text has to match a member name exactly.
            /// Example: "org_name" gives SubKind.org_name, while "Org_Name", empty or unknown text
            /// is caught and gives SubKind.none.
            /// </summary>
            private SubKind GetSubKind(DataRow row)
            {
                SubKind result = SubKind.none;
                try
                {
                    result = (SubKind)Enum.Parse(typeof(SubKind),
                        BBS10Util.SafeGetStr(row, "subkind"));
                }
                catch (Exception)
                {
                }

                return result;
            }

            private void SetNormalProperties(Contact contact, PropertyKind kind)
            {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", contact.Id));
                sqlParams.Add(new SQLiteParameter("@kind", kind.ToString()));
                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_NAMEPROPERTY, sqlParams.ToArray());
                if (dataRows != null)
                {
                    foreach (DataRow row in dataRows)
                    {
                        SubKind subKind = GetSubKind(row);
                        // Fax rows are added to the phone numbers.
                        // Phone and fax are separate kind values in the query.
                        switch (kind)
                        {
                            case PropertyKind.phone:
                            case PropertyKind.fax:
                                Contact.NormalProperty phone = this.ConvertToNormalItem<Contact.NormalProperty>(row, kind);
                                contact.PhoneNumbers.Add(phone);
                                break;
                            case PropertyKind.email:
                                Contact.NormalProperty email = this.ConvertToNormalItem<Contact.NormalProperty>(row, kind);
                                contact.Emails.Add(email);
                                break;
                            case PropertyKind.instant_messaging:
                                // Rows with subkind bbm_pin are dropped; every other
                                // instant-messaging row and every profile row is added to
                                // IMAddresses.
                                if (subKind != SubKind.bbm_pin)
                                {
                                    Contact.IMProperty im = this.ConvertToNormalItem<Contact.IMProperty>(row, kind);                                    
                                    contact.IMAddresses.Add(im);
                                }
                                break;
                            case PropertyKind.profile:
                                Contact.IMProperty socialNetworking = this.ConvertToNormalItem<Contact.IMProperty>(row, kind);
                                contact.IMAddresses.Add(socialNetworking);
                                break;
                            case PropertyKind.website:
                                Contact.NormalProperty web = this.ConvertToNormalItem<Contact.NormalProperty>(row, kind);
                                contact.Websites.Add(web);
                                break;
                        }
                    }
                }
            }
            
            /// <summary>
            /// All org_affiliation rows of a contact are merged into at most one
            /// OrganizationProperty labelled with the localized "Work". For each of org_name,
            /// department and title the last row wins. Example: rows org_name "A" and title "B"
            /// give one organization with company "A", title "B" and an empty department. When all
            /// three stay empty, nothing is added.
            /// </summary>
            private void SetOrganization(Contact item) {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", item.Id));

                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_ORGNANIZATION, sqlParams.ToArray());
                if (dataRows != null)
                {
                    string company = string.Empty;
                    string department = string.Empty;
                    string title = string.Empty;
                    foreach (DataRow item2 in dataRows)
                    {
                        SubKind subKind = this.GetSubKind(item2);
                        string result = BBS10Util.SafeGetStr(item2, "value");
                        switch (subKind)
                        {
                            case SubKind.org_name:
                                company = result;
                                break;
                            case SubKind.department:
                                department = result;
                                break;
                            case SubKind.title:
                                title = result;
                                break;
                        }
                    }

                    if (!string.IsNullOrEmpty(company) || !string.IsNullOrEmpty(department) || !string.IsNullOrEmpty(title))
                    {
                        Contact.OrganizationProperty org = new Contact.OrganizationProperty
                            (ML.GetText("INF_Work", "Work"), company, string.Empty);
                        org.Title = title;
                        org.Department = department;

                        item.Organizations.Add(org);
                    }
                }
            }

            /// <summary>
            /// Each row becomes one address. The label is the raw subkind text and does not pass
            /// through SetLabel, so it is neither registered in manager.Labels nor replaced by
            /// "Other". Street is line1 followed directly by line2, for example "1 Main St" and
            /// "Apt 2" give "1 Main StApt 2".
            /// </summary>
            private void SetAddresses(Contact contact)
            {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", contact.Id));
                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_ADDRESS, sqlParams.ToArray());
                if (dataRows != null)
                {
                    foreach (DataRow dataRow in dataRows)
                    {
                        Contact.AddressProperty item = new Contact.AddressProperty(BBS10Util.SafeGetStr(dataRow, "label"));                        
                        item.Country = BBS10Util.SafeGetStr(dataRow, "country");
                        item.Province = BBS10Util.SafeGetStr(dataRow, "region");
                        item.City = BBS10Util.SafeGetStr(dataRow, "city");
                        item.Street = BBS10Util.SafeGetStr(dataRow, "address") + BBS10Util.SafeGetStr(dataRow, "address1");
                        item.PostalCode = BBS10Util.SafeGetStr(dataRow, "postalcode");

                        contact.Addresses.Add(item);
                    }
                }
            }

            #region getImageData
            /// <summary>
            /// Looks up the contact's small photo and loads the whole image file into PictureData.
            /// When there is no photo row, no file name or no file in either photo folder,
            /// PictureData is left untouched.
            /// </summary>
            private void GetImageData(Contact item)
            {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", item.Id));
                DataRowCollection dataRows = SqliteMethods.GetDatarows(this.contactsHelper,
                    ContactSql.CONTACT_PHOTODATA, sqlParams.ToArray());
                if (dataRows != null && dataRows.Count > 0)
                {
                    // When a contact has several photo rows, only the last one returned is used.
                    DataRow dataRow = dataRows[dataRows.Count - 1];
                    if (dataRow != null)
                    {
                        string tmpPath = BBS10Util.SafeGetStr(dataRow, "path");
                        if (!OSUtils.IsWindows)
                        {
                            tmpPath = tmpPath.Replace("\\", "/");
                        }
                        else
                        {
                            tmpPath = tmpPath.Replace('/', '\\');
                        }
                        // Only the file name is kept; the folder stored in the database is
                        // replaced by the photo folders inside the backup root.
                        string imageName = Path.GetFileName(tmpPath);

                        string imagepath = string.Empty;
                        if (!string.IsNullOrEmpty(imageName))
                        {
                            imagepath = Path.Combine(this.task.rootPath, Path.Combine(CONTACTPHOTODATAPATH_below10_3_1, imageName));
                            if (!OSUtils.IsWindows)
                            {
                                imagepath = imagepath.Replace("\\", "/");
                            }

                            // The fallback is taken only when the first folder has no file with
                            // that name; the result may still not exist, which the check below
                            // handles.
                            if (!File.Exists(imagepath)){
                                 imagepath = Path.Combine(this.task.rootPath, Path.Combine(CONTACTPHOTODATAPATH_10_3_1, imageName));
                            }

                            if (!OSUtils.IsWindows)
                            {
                                imagepath = imagepath.Replace("\\", "/");
                            }
                            if (File.Exists(imagepath))
                            {
                                // Reads the whole file into a buffer sized from the stream length,
                                // which is cast to int for the read.
                                using (FileStream fs = File.Open(imagepath, FileMode.Open))
                                {
                                    item.PictureData = new byte[fs.Length];
                                    fs.Read(item.PictureData, 0, (int)fs.Length);
                                    fs.Close();
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// Each non-empty note row adds one entry to Notes; rows whose note is empty are
            /// skipped.
            /// </summary>
            private void SetNote(Contact contact, PropertyKind kind)
            {
                List<SQLiteParameter> sqlParams = new List<SQLiteParameter>();
                sqlParams.Add(new SQLiteParameter("@id", contact.Id));
                sqlParams.Add(new SQLiteParameter("@kind", kind.ToString()));
                DataRowCollection dataRows = SqliteMethods.GetDatarows(contactsHelper,
                    ContactSql.CONTACT_NOTE, sqlParams.ToArray());
                if (dataRows != null)
                {
                    foreach (DataRow dataRow in dataRows)
                    {
                        string note = BBS10Util.SafeGetStr(dataRow, "note");
                        if (!string.IsNullOrEmpty(note)) { contact.Notes.Add(note); };
                    }
                }
                
            }

            /// <summary>
            /// Builds the display name from the parts in given-then-family order. It relies on
            /// SetPhoneNames having filled those parts first.
            /// </summary>
            private string GetFullName(Contact item)
            {
                return ContactName.GetFullName(item.FullName, item.GivenName, item.MiddleName, item.FamilyName,
                    item.Prefix, item.Suffix, true, NameOrder.GivenFamily);
            }

            /// <summary>
            /// Builds one Contact from a contact row and its related rows. Any exception raised
            /// here, such as a bad date or a createTime that is not a DateTime, aborts this contact
            /// only, because GetContacts catches it per row.
            /// </summary>
            private Contact ConvertToContact(DataRow row)
            {
                Contact item = new Contact(manager);
                // Set first because every later query binds @id to item.Id; SafeGetInt reads it
                // from the id column.
                item.Id = BBS10Util.SafeGetInt(row, "id");
                // DBNull becomes DateTime.MinValue; any other value must already be a DateTime or
                // the cast throws.
                item.CreateTime = row["createTime"] is DBNull ? DateTime.MinValue : ((DateTime)row["createTime"]);
                item.ModifiedTime = row["modifyTime"] is DBNull ? DateTime.MinValue : ((DateTime)row["modifyTime"]);

                this.SetPhoneNames(item, PropertyKind.name);

                // Must follow SetPhoneNames, which fills the name parts that GetFullName combines.
                item.FullName = GetFullName(item);

                // Date
                this.SetContactDate(item);

                // Organization
                this.SetOrganization(item);

                // Note
                this.SetNote(item, PropertyKind.note);

                //PhoneNumbers
                this.SetNormalProperties(item, PropertyKind.phone);
                // Fax rows go into the same PhoneNumbers list as phones; running phone first puts
                // fax entries after the phone entries.
                this.SetNormalProperties(item, PropertyKind.fax);
                //set emails
                SetNormalProperties(item, PropertyKind.email);

                //Websites
                SetNormalProperties(item, PropertyKind.website);

                //Address
                SetAddresses(item);

                // instant_messaging
                SetNormalProperties(item, PropertyKind.instant_messaging);

                // profile
                SetNormalProperties(item, PropertyKind.profile);

                GetImageData(item);

                item.AcceptChanges();
                return item;
            }
        }

        /// <summary>
        /// Query helpers over SqliteHelper: each call runs the SQL with parameters when they are
        /// given and without them when null.
        /// </summary>
        private class SqliteMethods
        {
            public static List<object> GetObjList(SqliteHelper sqlHelper, string sql, string param)
            {
                return GetObjList(sqlHelper, sql, null, param);
            }
            /// <summary>
            /// Collects the value of column param from each row; no rows gives an empty list, while
            /// no table at all throws ArgumentException carrying the SQL text.
            /// </summary>
            public static List<object> GetObjList(SqliteHelper sqlHelper, string sql, SQLiteParameter[] sqlParams, string param)
            {
                List<object> objList = new List<object>();
                DataTable dataTable;
                if (sqlParams != null)
                {
                    dataTable = sqlHelper.ExecuteDataTable(sql, sqlParams);
                }
                else
                {
                    dataTable = sqlHelper.ExecuteDataTable(sql);
                }

                if (dataTable != null)
                {
                    if (dataTable.Rows != null && dataTable.Rows.Count > 0)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            objList.Add(dataRow[param]);
                        }
                    }

                    return objList;
                }
                else
                {
                    throw new ArgumentException("获取列表失败！: " + sql);
                }
            }

            public static DataRowCollection GetDatarows(SqliteHelper sqlHelper, string sql)
            {
                return GetDatarows(sqlHelper, sql, null);
            }

            /// <summary>
            /// Returns the table's rows, or null when the helper gives back no table; the callers
            /// in ContactOperation test for null before looping.
            /// </summary>
            public static DataRowCollection GetDatarows(SqliteHelper sqlHelper, string sql, SQLiteParameter[] sqlParams)
            {
                DataTable dataTable;
                if (sqlParams != null)
                {
                    dataTable = sqlHelper.ExecuteDataTable(sql, sqlParams);
                }
                else
                {
                    dataTable = sqlHelper.ExecuteDataTable(sql);
                }

                if (dataTable != null && dataTable.Rows != null)
                {
                    return dataTable.Rows;
                }
                return null;

            }
        }

        private static class ContactSql
        {


            /// <summary>
            /// ConvertToContact casts createTime and modifyTime straight to DateTime, so these
            /// columns must come back as DateTime or DBNull.
            /// </summary>
            public static readonly string CONTACTS = @"select Contact.id as id, Contact.next_enhancement as createTime, Contact.modification_date as modifyTime from Contact";
            public static readonly string CONTACT_NAME = "select value as name, normalized_value as pronunciation, subkind from ContactAttribute where contact_id =@id and kind=@kind";
            public static readonly string CONTACT_DATE = "select value as birthday, subkind from ContactAttribute where contact_id =@id and kind ='date'";
            public static readonly string CONTACT_ORGNANIZATION = "select value, subkind from ContactAttribute where contact_id =@id and kind ='org_affiliation'";
            public static readonly string CONTACT_NAMEPROPERTY = "select label, value ,subkind from ContactAttribute where contact_id =@id and kind=@kind";
            public static readonly string CONTACT_ADDRESS = "select country, region, city, line1 as address, line2 as address1, subkind as label, post_code as postalcode from ContactPostalAddress where contact_id=@id";

            public static readonly string CONTACT_PHOTODATA = "select photo_path_small as path from ContactPhoto where contact_id=@id";
            public static readonly string CONTACT_NOTE = "select value as note from ContactAttribute where contact_id =@id and kind=@kind";
        }

        [Obfuscation]
        private enum PropertyKind
        {
            date,
            email,
            fax,
            instant_messaging,
            name,
            org_affiliation,
            phone,
            profile,
            note,
            website
        }

        /// <summary>
        /// Parsed from the subkind column by GetSubKind, with none as the fallback for unparsable
        /// text. Only surname, given, middle, prefix, suffix, nickname, bbm_pin, org_name,
        /// department and title change what is loaded; other members parse but match no case.
        /// </summary>
        [Obfuscation]
        private enum SubKind
        {
            none,
            aim,
            anniversary,
            bbm_pin,
            birthday,
            department,
            detail,
            facebook,
            given,
            google_talk,
            home,
            jobber,
            middle,
            mobile,
            msn,
            nickname,
            org_name,
            other,
            personal,
            prefix,
            skype,
            suffix,
            surname,
            title,
            tsx,
            twitter,
            work,
            yahoo_messenger,
        }
    }
}
