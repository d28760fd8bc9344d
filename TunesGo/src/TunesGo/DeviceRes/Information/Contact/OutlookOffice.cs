/*
 * Connects a local Outlook installation, through COM interop, with a mobile device's contact
 * manager. It reads Outlook contacts, distribution lists and calendar items, writes contacts and
 * appointments into Outlook, and exports Outlook folders as vCard and iCalendar files. Init
 * creates the Application, logs on to the MAPI namespace and resets the avatar temp folder, and
 * most other members depend on the namespace it sets up. Many methods first resolve a default
 * folder into the shared mapiFolders field and then walk it, so the last call decides what that
 * field holds. GetContactsCount fills the contact and distribution-list lists that
 * ImportContactsToDevice later copies to the device. AddNewContact works the other way, fitting a
 * device contact into Outlook's fixed field slots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Trace = System.Diagnostics.Trace;
using Exception = System.Exception;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;

namespace TunesGo.DeviceRes.Information.Contact
{
    /// <summary>
    /// Holds one Outlook session per instance. The isInitialed flag lets Init do its work once, so
    /// later calls reuse the same Application, namespace and lists until Init fails and is retried.
    /// </summary>
    public class OutlookOffice : OutlookHelper
    {
        /// <summary>
        /// Cached result of the registry version check. CurrentOutlookVersion replaces it only
        /// while it equals OutLookVersion.NULL.
        /// </summary>
        private OutLookVersion _currentOutlookVersion;
        /// <summary>
        /// Outlook Application COM object. Init creates it once and keeps it even when a later step
        /// of Init fails, so a retry reuses it.
        /// </summary>
        private Application oApp;
        /// <summary>
        /// MAPI namespace that Init logs on to. Every folder lookup in this class except
        /// GetAllCalendarItems goes through it, so those members fail with a null reference until
        /// Init has succeeded.
        /// </summary>
        private NameSpace oNS;
        /// <summary>
        /// Shared scratch field that many methods overwrite with the default contacts or calendar
        /// folder. GetContactsCount traverses whatever this holds at that moment, and Init sets it
        /// to the contacts folder.
        /// </summary>
        private MAPIFolder mapiFolders;
        /// <summary>
        /// Flat list of every contact found by traverseAllContactFolder, in traversal order.
        /// SaveContact2VCard and ImportContactsToDevice index into it, so indexes are only
        /// meaningful after the most recent GetContactsCount.
        /// </summary>
        private List<ContactAndGroup> oContactItems;
        /// <summary>
        /// Directory under the app data path that Init empties and recreates. AddNewContact writes
        /// its temporary picture file here.
        /// </summary>
        private string imgTempDirectory = string.Empty;

        /// <summary>
        /// Names of the default contacts folder followed by its direct subfolders.
        /// GetContactGroupNames refills it.
        /// </summary>
        public List<string> oContactGroupNames;
        /// <summary>
        /// Names of the default calendar folder followed by its direct subfolders.
        /// GetCalenderGroupNames refills it.
        /// </summary>
        public List<string> oCalenderGroupNames;
        /// <summary>
        /// Contacts from the default contacts folder and its direct subfolders. IsExsitItem
        /// compares against this list, so GetAllContacts must run before a duplicate check.
        /// </summary>
        public List<ContactItem> oAllContacts;
        /// <summary>
        /// Appointments from the default calendar folder and its direct subfolders. IsExsitItem
        /// compares against this list for calendar items.
        /// </summary>
        public List<AppointmentItem> oAllCalenders;
        /// <summary>
        /// Set only by a fully successful Init and cleared only when Init fails. Dispose leaves it
        /// unchanged.
        /// </summary>
        private bool isInitialed = false;

        public OutlookOffice()
        {
        }

        /// <summary>
        /// Reloads all four public lists from Outlook and needs oNS from a successful Init. Because
        /// GetAllCalenders runs last, mapiFolders ends up pointing at the default calendar folder.
        /// </summary>
        public void RefreshInformation()
        {
            this.GetContactGroupNames();
            this.GetCalenderGroupNames();
            this.GetAllContacts();
            this.GetAllCalenders();
        }

        /// <summary>
        /// Reads the registry lazily. If GetOutlookVersion returns NULL because the key is missing,
        /// the cache stays NULL and the next access reads the registry again. An Unkown result is
        /// cached and not read again.
        /// </summary>
        public OutLookVersion CurrentOutlookVersion
        {
            get
            {
                if (_currentOutlookVersion == OutLookVersion.NULL)
                {
                    _currentOutlookVersion = this.GetOutlookVersion();
                }
                return _currentOutlookVersion;
            }
        }

        /// <summary>
        /// After the first success this returns true at once. A failure in any step returns false
        /// and leaves isInitialed false, so the next call runs the whole sequence again.
        /// </summary>
        public override bool Init()
        {
            if (isInitialed)
                return true;
            try
            {
                //创建头像临时目录
                imgTempDirectory = Path.Combine(TGConfig.MyAppDataPath, "Temp");

                try
                {
                    if (Directory.Exists(imgTempDirectory))
                        Directory.Delete(imgTempDirectory, true);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.StackTrace + "\r\n" + ex.Message);
                }
                finally
                {
                    if (!Directory.Exists(imgTempDirectory))
                        Directory.CreateDirectory(imgTempDirectory);
                }

                // These lists are created only inside the one-time body of Init. After that they
                // persist, and later calls clear or append to them rather than replacing them.
                oContactItems = new List<ContactAndGroup>();
                groups = new List<DistListItem>();

                Trace.WriteLine("MG Outlook ----------------- Office Initialization start");
                // oApp is created on first use; any failure here is caught and Init returns false.
                if (oApp == null)
                    oApp = new Application();
                // Logon receives Missing for the profile and password arguments and true for
                // ShowDialog and NewSession. Any COM error here or in the folder lookup is caught
                // below, and Init then reports false.
                oNS = oApp.GetNamespace("mapi");
                ((_NameSpace)oNS).Logon(Missing.Value, Missing.Value, true, true);
                // Leaves mapiFolders on the default contacts folder, which is the starting point
                // GetContactsCount traverses right after Init.
                mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                isInitialed = true;
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MG Outlook ----------------- Initiate error: " + ex.Message);
                isInitialed = false;
                return false;
            }
        }

        /// <summary>
        /// Reads the default value of HKCR\Outlook.Application\CurVer and parses the text after its
        /// last dot as an integer. For example, "Outlook.Application.12" gives 12 and so
        /// Outlook2007, and a suffix of 16 gives OutlookHighVersion. A missing key gives NULL. A
        /// value of 13, a value below 7, a missing value or a suffix that is not a number (which
        /// throws and is caught) gives Unkown.
        /// </summary>
        private OutLookVersion GetOutlookVersion()
        {
            try
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey("Outlook.Application" + @"\CurVer");
                if (key == null)
                    return OutLookVersion.NULL;

                string strVerson = key.GetValue("").ToString();
                int num = Convert.ToInt32(strVerson.Substring(strVerson.LastIndexOf(".") + 1));
                // Suffixes 7 through 10 are grouped into one low-version result, and
                // IsOutlookExists treats that result as unsupported.
                if (num <= 10 && num >= 7)
                    return OutLookVersion.OutlookLowVersion;
                if (num == 11)
                    return OutLookVersion.Outlook2003;
                if (num == 12)
                    return OutLookVersion.Outlook2007;
                if (num == 14)
                    return OutLookVersion.Outlook2010;
                if (num > 14)
                    return OutLookVersion.OutlookHighVersion;
                return OutLookVersion.Unkown;
            }
            catch (Exception ex)
            {
                ZALRELIN.Common.Loger.WriteLine("GetOutlookVersion", ex);
                return OutLookVersion.Unkown;
            }
        }

        //递归获取contacts
        private void traverseAllContactFolder(MAPIFolder folder)
        {
            // Walks the folder tree depth first. The items of this folder are collected first,
            // then each subfolder is walked in turn. Contacts are appended to oContactItems and
            // distribution lists to groups, and any other item type is ignored. An error while
            // walking subfolders is traced and ends the walk at this level, but items already
            // collected are kept. An error while reading this folder's own items propagates to the
            // caller.
            Trace.WriteLine("MG Outlook ----------------- MAPIFolder f.Items.Count: " + folder.Items.Count);

            foreach (object contact in folder.Items)
            {
                if (contact is ContactItem)
                    oContactItems.Add(new ContactAndGroup(contact as ContactItem));
                else if (contact is DistListItem)
                    groups.Add(contact as DistListItem);
            }

            try
            {
                foreach (MAPIFolder subFolder in folder.Folders)
                {
                    traverseAllContactFolder(subFolder);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("MG Outlook ----------------- traverseAllContactFolder Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the registry on every call instead of using the cached CurrentOutlookVersion. It
        /// compares the result against Outlook2003 by the enum's underlying order.
        /// </summary>
        public override bool IsOutlookExists()
        {
            return (this.GetOutlookVersion() >= OutLookVersion.Outlook2003);
        }

        /// <summary>
        /// Init is only attempted when the cached version is at least Outlook2003, because the
        /// &amp;&amp; stops at the first false operand. The count is rebuilt from scratch on each
        /// call by clearing oContactItems and walking mapiFolders again. It returns 0 for an
        /// unsupported version, a failed Init or an error during the walk, and an error can leave
        /// the list partly filled.
        /// </summary>
        public override int GetContactsCount()
        {
            if (CurrentOutlookVersion >= OutLookVersion.Outlook2003 && Init())
            {
                try
                {
                    Trace.WriteLine("MG Outlook ----------------- Get Contacts Count");
                    oContactItems.Clear();
                    traverseAllContactFolder(mapiFolders);
                    return oContactItems.Count;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("MG Outlook ----------------- Get Contacts Count error: " + ex.Message);
                }
            }
            return 0;
        }

        /// <summary>
        /// The index refers to oContactItems as filled by the last GetContactsCount. An index out
        /// of range, or a SaveAs failure, surfaces as an exception to the caller. The method
        /// returns false only when the Outlook version is below 2003.
        /// </summary>
        public override bool SaveContact2VCard(int index, string vCardFilePath)
        {
            try
            {
                if (CurrentOutlookVersion >= OutLookVersion.Outlook2003)
                {
                    oContactItems[index].Contact.SaveAs(vCardFilePath, OlSaveAsType.olVCard);
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// 获取通讯录组名称
        /// </summary>
        public void GetContactGroupNames()
        {
            // Lists only one level of subfolders, not nested ones. The first entry is always the
            // default folder's own name. The existing list instance is reused, so callers holding
            // a reference see the refreshed contents.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            if (oContactGroupNames == null)
                oContactGroupNames = new List<string>();
            else
                oContactGroupNames.Clear();
            oContactGroupNames.Add(mapiFolders.Name);
            foreach (MAPIFolder folder in mapiFolders.Folders)
            {
                oContactGroupNames.Add(folder.Name);
            }
        }

        /// <summary>
        /// 获取日历组名称
        /// </summary>
        public void GetCalenderGroupNames()
        {
            // Works the same way as GetContactGroupNames, for the default calendar folder, and
            // leaves mapiFolders pointing at that folder.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            if (oCalenderGroupNames == null)
                oCalenderGroupNames = new List<string>();
            else
                oCalenderGroupNames.Clear();
            oCalenderGroupNames.Add(mapiFolders.Name);
            foreach (MAPIFolder folder in mapiFolders.Folders)
            {
                oCalenderGroupNames.Add(folder.Name);
            }
        }

        /// <summary>
        /// 获取所有的联系人
        /// </summary>
        public void GetAllContacts()
        {
            // Collects contacts from the default folder and its direct subfolders only. This
            // differs from traverseAllContactFolder, which recurses through every level. The
            // result therefore feeds IsExsitItem with a possibly smaller set than the one
            // GetContactsCount counts.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            if (oAllContacts == null)
                oAllContacts = new List<ContactItem>();
            else
                oAllContacts.Clear();
            foreach (object item in mapiFolders.Items)
            {
                // Items that are not contacts, such as distribution lists, are skipped.
                if (item is ContactItem)
                    oAllContacts.Add((ContactItem)item);
            }
            foreach (var folder in mapiFolders.Folders)
            {
                foreach (object item in ((MAPIFolder)folder).Items)
                {
                    if (item is ContactItem)
                        oAllContacts.Add((ContactItem)item);
                }
            }
        }

        /// <summary>
        /// 获取所有的日历
        /// </summary>
        public void GetAllCalenders()
        {
            // Covers the default calendar folder and its direct subfolders, one level deep.
            // Recurring series are not expanded here, so a series appears as one item, unlike in
            // GetAllCalendarItems.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            if (oAllCalenders == null)
                oAllCalenders = new List<AppointmentItem>();
            else
                oAllCalenders.Clear();
            foreach (AppointmentItem item in mapiFolders.Items)
            {
                oAllCalenders.Add(item);
            }

            foreach (var folder in mapiFolders.Folders)
            {
                foreach (AppointmentItem item in ((MAPIFolder)folder).Items)
                {
                    oAllCalenders.Add(item);
                }
            }
        }

        /// <summary>
        /// 向指定的文件夹中添加一条日历
        /// </summary>
        /// <param name="appoint"></param>
        /// <param name="groupName"></param>
        public void AddSingleCalendar(AppointmentItem appoint, string groupName)
        {
            // Resolves the target folder by name among the default calendar folder and its direct
            // subfolders. A null or empty name, or the default folder's own name, saves the item
            // where it is. A matching subfolder receives the item through Move. If no folder
            // matches, a calendar-type subfolder with that name is created and the item is moved
            // into it. For example, "Work" with no such subfolder creates "Work" first. Name
            // comparison is ordinal and case sensitive.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            if (mapiFolders.Name == groupName || string.IsNullOrEmpty(groupName))
            {
                appoint.Save();
                return;
            }

            foreach (var item in mapiFolders.Folders)
            {
                MAPIFolder folder = item as MAPIFolder;
                if (folder.Name == groupName)
                {
                    appoint.Move(folder);
                    return;
                }
            }

            mapiFolders.Folders.Add(groupName, OlDefaultFolders.olFolderCalendar);
            appoint.Move(mapiFolders.Folders[groupName]);
        }

        /// <summary>
        /// 查找文件夹
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="folderType"></param>
        /// <returns></returns>
        public MAPIFolder FindFolder(string folderName, OlDefaultFolders folderType)
        {
            // The default folder's own name is checked first and wins. Otherwise the loop does not
            // stop at a match, so if two direct subfolders share a name, the later one is
            // returned. Returns null when nothing matches, and deeper nesting levels are not
            // searched.
            MAPIFolder resultFolder = null;
            mapiFolders = oNS.GetDefaultFolder(folderType);
            if (mapiFolders.Name == folderName)
            {
                resultFolder = mapiFolders;
                return resultFolder;
            }

            foreach (var item in mapiFolders.Folders)
            {
                MAPIFolder folder = item as MAPIFolder;
                if (folder.Name == folderName)
                {
                    resultFolder = folder;
                }
            }
            return resultFolder;
        }

        /// <summary>
        /// 导出指定目录下特定时间段的所有日历
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="groupName"></param>
        /// <param name="period"></param>
        public void ExportCalendarFromDirectory(string filePath, string groupName, PeriodTime period)
        {
            // Writes into filePath\groupName and returns without creating anything when the folder
            // cannot be found. An existing output directory is deleted and recreated so that
            // earlier exports are cleared. If that fails, the error is swallowed and the old files
            // stay in place.
            MAPIFolder folder = this.FindFolder(groupName, OlDefaultFolders.olFolderCalendar);
            if (folder == null)
                return;

            string folderPath = Path.Combine(filePath, groupName);
            if (Directory.Exists(folderPath))
            {
                try
                {
                    Directory.Delete(folderPath, true);
                    Directory.CreateDirectory(folderPath);
                }
                catch { }
            }
            else
            {
                Directory.CreateDirectory(folderPath);
            }

            // count only grows, and the do-while skips names that are already taken. For example,
            // with 0.ics and 1.ics left behind, the first matching appointment is saved as 2.ics
            // and the next as 3.ics. Appointments outside the period use no number.
            int count = 0;
            string savePath = null;
            foreach (AppointmentItem item in folder.Items)
            {
                if (InPeriod(item, period))
                {
                    do
                    {
                        savePath = Path.Combine(folderPath, count + ".ics");
                        count++;
                    }
                    while (File.Exists(savePath));
                    item.SaveAs(savePath, OlSaveAsType.olICal);
                }
            }
        }

        /// <summary>
        /// 导出指定目录下所有日历
        /// </summary>
        /// <param name="filePath"></param>
        public void ExportAllCalendars(string filePath, PeriodTime period)
        {
            // Exports the default calendar folder and each direct subfolder, each into its own
            // subdirectory named after the folder. FindFolder reassigns mapiFolders on every call,
            // but the foreach has already taken the Folders collection, so the loop is unaffected.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            this.ExportCalendarFromDirectory(filePath, mapiFolders.Name, period);
            foreach (MAPIFolder folder in mapiFolders.Folders)
            {
                this.ExportCalendarFromDirectory(filePath, folder.Name, period);
            }
        }

        /// <summary>
        /// The cutoff is counted back from the current local time: FirMode is 7 days, SecMode 30
        /// and ThrMode 365. Any other period accepts every item. An item passes when its Start is
        /// at or after the cutoff, so future appointments always pass. For example, under FirMode
        /// an appointment that started 8 days ago is excluded, while one that started 6 days ago is
        /// kept.
        /// </summary>
        private bool InPeriod(AppointmentItem item, PeriodTime time)
        {
            DateTime nowTime = DateTime.Now;
            DateTime compareTime;
            switch (time)
            {
                case PeriodTime.FirMode:
                    compareTime = nowTime.AddDays(-7);
                    break;
                case PeriodTime.SecMode:
                    compareTime = nowTime.AddDays(-30);
                    break;
                case PeriodTime.ThrMode:
                    compareTime = nowTime.AddDays(-365);
                    break;
                default:
                    return true;
            }

            if (item.Start.CompareTo(compareTime) >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// 向指定文件夹中添加一条联系人
        /// </summary>
        /// <param name="contact"></param>
        /// <param name="groupName"></param>
        public void AddSingleContact(ContactItem contact, string groupName)
        {
            // Uses the same folder resolution as AddSingleCalendar, but a missing folder is
            // created as a contacts folder. When the contact is moved into an existing subfolder,
            // the method returns before the trace line, so only the save path and the
            // create-folder path are logged.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            if (mapiFolders.Name == groupName || string.IsNullOrEmpty(groupName))
            {
                contact.Save();
            }
            else
            {
                foreach (var item in mapiFolders.Folders)
                {
                    MAPIFolder folder = item as MAPIFolder;
                    if (folder.Name == groupName)
                    {
                        contact.Move(folder);
                        return;
                    }
                }
                mapiFolders.Folders.Add(groupName, OlDefaultFolders.olFolderContacts);
                contact.Move(mapiFolders.Folders[groupName]);
            }
            Trace.WriteLine("Export to Outlook Office succeed: " + contact.FullName);
        }

        /// <summary>
        /// 导出指定目录下特定名称分组的联系人
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="groupName"></param>
        public void ExportContactFromDirectory(string filePath, string groupName)
        {
            // Works like the calendar export, without a period filter, and writes n.vcf files into
            // filePath\groupName. The as-cast skips distribution lists and any other non-contact
            // items without using up a number.
            MAPIFolder folder = this.FindFolder(groupName, OlDefaultFolders.olFolderContacts);
            if (folder == null)
                return;

            int count = 0;
            string savePath = null;
            string folderPath = Path.Combine(filePath, groupName);
            if (Directory.Exists(folderPath))
            {
                try
                {
                    Directory.Delete(folderPath, true);
                    Directory.CreateDirectory(folderPath);
                }
                catch { }
            }
            else
            {
                Directory.CreateDirectory(folderPath);
            }

            foreach (object entry in folder.Items)
            {
                ContactItem item = entry as ContactItem;
                if (item == null)
                    continue;
                do
                {
                    savePath = Path.Combine(folderPath, count + ".vcf");
                    count++;
                }
                while (File.Exists(savePath));
                item.SaveAs(savePath, OlSaveAsType.olVCard);
            }
        }

        /// <summary>
        /// 导出指定目录下的所有联系人
        /// </summary>
        /// <param name="filePath"></param>
        public void ExportAllContacts(string filePath)
        {
            // Exports the default contacts folder and then each direct subfolder into separate
            // subdirectories named after the folders.
            mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
            this.ExportContactFromDirectory(filePath, mapiFolders.Name);
            foreach (MAPIFolder folder in mapiFolders.Folders)
            {
                this.ExportContactFromDirectory(filePath, folder.Name);
            }
        }

        /// <summary>
        /// 判断item是否存在
        /// </summary>
        /// <param name="item"></param>
        /// <param name="folder"></param>
        /// <param name="backItem"></param>
        /// <returns></returns>
        public IsExsit IsExsitItem(object item, OlDefaultFolders folder, ref object backItem)
        {
            // Only the first contact in oAllContacts whose FullName matches is examined, and the
            // loop then breaks. A contact that is not in oAllContacts is never found, so
            // GetAllContacts must have run first.
            int conflictCount = 0;
            int compareCount = 0;
            IsExsit isExsit = IsExsit.No;
            if (folder == OlDefaultFolders.olFolderContacts)
            {
                ContactItem contactItem = item as ContactItem;
                foreach (ContactItem contact in oAllContacts)
                {
                    if (contact.FullName == contactItem.FullName)
                    {
                        conflictCount = 0;
                        compareCount = 0;

                        // Each of mobile, home phone and Email1 adds one point when the values are
                        // equal. Equal empty values go to compareCount and equal non-empty values
                        // go to conflictCount, and the two counts are summed below, so the total
                        // is simply the number of the three fields that match.
                        if (contact.MobileTelephoneNumber == contactItem.MobileTelephoneNumber)
                        {
                            if (string.IsNullOrEmpty(contactItem.MobileTelephoneNumber))
                            {
                                compareCount++;
                            }
                            else
                            {
                                conflictCount++;
                            }
                        }
                        if (contact.HomeTelephoneNumber == contactItem.HomeTelephoneNumber)
                        {
                            if (string.IsNullOrEmpty(contactItem.HomeTelephoneNumber))
                            {
                                compareCount++;
                            }
                            else
                            {
                                conflictCount++;
                            }
                        }
                        if (contact.Email1Address == contactItem.Email1Address)
                        {
                            if (string.IsNullOrEmpty(contactItem.Email1Address))
                            {
                                compareCount++;
                            }
                            else
                            {
                                conflictCount++;
                            }
                        }

                        // Three matching fields give Yes, and fewer give Conflict. Both results
                        // hand back the matched Outlook contact through backItem. For example, the
                        // same name and mobile with different home phone and email gives 1, so the
                        // result is Conflict. No FullName match at all leaves No and leaves
                        // backItem untouched.
                        conflictCount = conflictCount + compareCount;
                        if (conflictCount < 3 && conflictCount >= 0)
                        {
                            backItem = contact;
                            isExsit = IsExsit.Conflict;
                        }
                        else if (conflictCount == 3)
                        {
                            backItem = contact;
                            isExsit = IsExsit.Yes;
                        }

                        break;
                    }
                }
                return isExsit;
            }
            else if (folder == OlDefaultFolders.olFolderCalendar)
            {
                // For calendar items, only an exact match of Start, Subject and Body counts, and
                // the result is Yes. Conflict is never produced, and backItem is not set. Any
                // other folder type returns No.
                AppointmentItem appointment = item as AppointmentItem;
                foreach (AppointmentItem calender in oAllCalenders)
                {
                    if (calender.Start == appointment.Start
                        && calender.Subject == appointment.Subject
                        && calender.Body == appointment.Body)
                    {
                        isExsit = IsExsit.Yes;
                        break;
                    }
                }
                return isExsit;
            }
            return isExsit;
        }

        /// <summary>
        /// 创建一个新的对象
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object CreateNewObject(DateType type)
        {
            // Items.Add creates a new item in the default contacts or calendar folder and returns
            // it unsaved. The caller fills it in and saves it, for example through
            // AddSingleContact or AddSingleCalendar. Any other DateType returns null.
            object newObj = null;
            switch (type)
            {
                case DateType.Contact:
                    mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                    newObj = mapiFolders.Items.Add(OlItemType.olContactItem);
                    break;
                case DateType.Calender:
                    mapiFolders = oNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
                    newObj = mapiFolders.Items.Add(OlItemType.olAppointmentItem);
                    break;
            }
            return newObj;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Only logs off the namespace. oApp, oNS and isInitialed are left as they are, so a
            // later Init returns true at once without logging on again. ImportContactsToDevice
            // calls this at the end of every run.
            if (oApp != null)
            {
                oNS.Logoff();
            }
        }

        /// <summary>
        /// 添加新的联系人
        /// </summary>
        /// <param name="contact">新的联系人</param>
        public void AddNewContact(IContact contact)
        {
            // The contact is built with Application.CreateItem and is not stored until
            // AddSingleContact saves it at the end. Only the first nickname is copied.
            ContactItem outlookContact = oApp.CreateItem(OlItemType.olContactItem) as ContactItem;
            outlookContact.FirstName = contact.GivenName;
            outlookContact.MiddleName = contact.MiddleName;
            outlookContact.LastName = contact.FamilyName;
            if (contact.NickNames.Count > 0)
            {
                outlookContact.NickName = contact.NickNames[0].Value;
            }
            if (contact.PictureData != null)
            {
                try
                {
                    // The device picture bytes are decoded through System.Drawing, written to
                    // temp.jpg in the temp directory in PNG format, and attached with AddPicture.
                    // A decoding or attachment failure is swallowed, so the contact is still
                    // saved, just without a picture.
                    string imgName = Path.Combine(imgTempDirectory, "temp.jpg");
                    Image img = Image.FromStream(new MemoryStream(contact.PictureData));
                    img.Save(imgName, System.Drawing.Imaging.ImageFormat.Png);
                    outlookContact.AddPicture(imgName);
                    img.Dispose();
                    //如果不回收，temp.jpg会进程占用，无法就直接删除不了，只能在下次删除掉temp.jpg
                }
                catch { }
            }


            //电话号码
            SavePhoneNumber(outlookContact, contact);
            //email地址
            SaveEmail(outlookContact, contact);
            //IM地址
            SaveIM(outlookContact, contact);
            //纪念日和生日
            SaveDate(outlookContact, contact);
            //地址(目前最多支持三个地址)
            SaveAddress(outlookContact, contact);
            //组织
            SaveOrganization(outlookContact, contact);
            //网站
            SaveWebsite(outlookContact, contact);
            //日志
            SaveNote(outlookContact, contact);

            // An empty group name makes AddSingleContact save the contact into the default
            // contacts folder.
            this.AddSingleContact(outlookContact, string.Empty);
        }

        /// <summary>
        /// 保存联系人电话
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SavePhoneNumber(ContactItem item, IContact contact)
        {
            // Works in two passes. The first pass sends each number to the field chosen by its
            // Name code, and only if that field is still empty; codes 1 and 3 fall back to a
            // second home or business field. Numbers with an unlisted code (such as 17, 18 or 20)
            // or whose slot is already taken are kept in unuseData. The second pass puts each
            // leftover into the first empty field in a fixed order, starting with Other and then
            // Mobile. When every field is full, the number is dropped.
            List<IContactNormalProperty> unuseData = new List<IContactNormalProperty>();
            bool changed = false;
            foreach (IContactNormalProperty phoneNumber in contact.PhoneNumbers)
            {
                changed = false;
                switch (phoneNumber.Name)
                {
                    // Code 1 tries the home number and then the second home number. For example,
                    // three numbers with code 1 fill Home, then Home2, and the third goes to the
                    // leftover pass.
                    case "1":
                        if (string.IsNullOrEmpty(item.HomeTelephoneNumber))
                        {
                            item.HomeTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        else if (string.IsNullOrEmpty(item.Home2TelephoneNumber))
                        {
                            item.Home2TelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "2":
                        // Only one mobile field exists. A second number with code 2 becomes a
                        // leftover and normally lands in OtherTelephoneNumber if that field is
                        // still empty.
                        if (string.IsNullOrEmpty(item.MobileTelephoneNumber))
                        {
                            item.MobileTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "3":
                        if (string.IsNullOrEmpty(item.BusinessTelephoneNumber))
                        {
                            item.BusinessTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        else if (string.IsNullOrEmpty(item.Business2TelephoneNumber))
                        {
                            item.Business2TelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "4":
                        if (string.IsNullOrEmpty(item.BusinessFaxNumber))
                        {
                            item.BusinessFaxNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "5":
                        if (string.IsNullOrEmpty(item.HomeFaxNumber))
                        {
                            item.HomeFaxNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "6":
                        if (string.IsNullOrEmpty(item.PagerNumber))
                        {
                            item.PagerNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "7":
                        if (string.IsNullOrEmpty(item.OtherTelephoneNumber))
                        {
                            item.OtherTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "8":
                        if (string.IsNullOrEmpty(item.CallbackTelephoneNumber))
                        {
                            item.CallbackTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "9":
                        if (string.IsNullOrEmpty(item.CarTelephoneNumber))
                        {
                            item.CarTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "10":
                        if (string.IsNullOrEmpty(item.CompanyMainTelephoneNumber))
                        {
                            item.CompanyMainTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "11":
                        if (string.IsNullOrEmpty(item.ISDNNumber))
                        {
                            item.ISDNNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "12":
                        if (string.IsNullOrEmpty(item.PrimaryTelephoneNumber))
                        {
                            item.PrimaryTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "13":
                        if (string.IsNullOrEmpty(item.OtherFaxNumber))
                        {
                            item.OtherFaxNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "14":
                        if (string.IsNullOrEmpty(item.RadioTelephoneNumber))
                        {
                            item.RadioTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "15":
                        if (string.IsNullOrEmpty(item.TelexNumber))
                        {
                            item.TelexNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "16":
                        if (string.IsNullOrEmpty(item.TTYTDDTelephoneNumber))
                        {
                            item.TTYTDDTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    case "19":
                        if (string.IsNullOrEmpty(item.AssistantTelephoneNumber))
                        {
                            item.AssistantTelephoneNumber = phoneNumber.Value;
                            changed = true;
                        }
                        break;
                    default:
                        break;
                }
                // changed is reset for every number, so a number counts as placed only when its
                // own case wrote a field.
                if (!changed)
                {
                    unuseData.Add(phoneNumber);
                }
            }

            // The fallback order here differs from the order of the switch above. Other is tried
            // first, so leftovers fill the general-purpose fields before the specialised ones.
            foreach (IContactNormalProperty phoneNumber in unuseData)
            {
                if (string.IsNullOrEmpty(item.OtherTelephoneNumber))
                {
                    item.OtherTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.MobileTelephoneNumber))
                {
                    item.MobileTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.BusinessTelephoneNumber))
                {
                    item.BusinessTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.Business2TelephoneNumber))
                {
                    item.Business2TelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.HomeTelephoneNumber))
                {
                    item.HomeTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.Home2TelephoneNumber))
                {
                    item.Home2TelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.BusinessFaxNumber))
                {
                    item.BusinessFaxNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.HomeFaxNumber))
                {
                    item.HomeFaxNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.PagerNumber))
                {
                    item.PagerNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.CallbackTelephoneNumber))
                {
                    item.CallbackTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.CarTelephoneNumber))
                {
                    item.CarTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.CompanyMainTelephoneNumber))
                {
                    item.CompanyMainTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.ISDNNumber))
                {
                    item.ISDNNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.PrimaryTelephoneNumber))
                {
                    item.PrimaryTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.OtherFaxNumber))
                {
                    item.OtherFaxNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.RadioTelephoneNumber))
                {
                    item.RadioTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.TelexNumber))
                {
                    item.TelexNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.TTYTDDTelephoneNumber))
                {
                    item.TTYTDDTelephoneNumber = phoneNumber.Value;
                }
                else if (string.IsNullOrEmpty(item.AssistantTelephoneNumber))
                {
                    item.AssistantTelephoneNumber = phoneNumber.Value;
                }
            }
        }

        /// <summary>
        /// 保存联系人email
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveEmail(ContactItem item, IContact contact)
        {
            // Fills Email1, Email2 and Email3 in order with the first three addresses and stops
            // after the third. Further addresses are ignored.
            foreach (IContactNormalProperty email in contact.Emails)
            {
                if (string.IsNullOrEmpty(item.Email1Address))
                {
                    item.Email1Address = email.Value;
                }
                else if (string.IsNullOrEmpty(item.Email2Address))
                {
                    item.Email2Address = email.Value;
                }
                else if (string.IsNullOrEmpty(item.Email3Address))
                {
                    item.Email3Address = email.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// 保存联系人IM
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveIM(ContactItem item, IContact contact)
        {
            // Outlook's contact has one IM address field, so only the first device IM address is
            // kept.
            foreach (IContactNormalProperty email in contact.IMAddresses)
            {
                if (string.IsNullOrEmpty(item.IMAddress))
                {
                    item.IMAddress = email.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// 保存日历
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveDate(ContactItem item, IContact contact)
        {
            // A date named "3" goes to Birthday and every other name goes to Anniversary. Later
            // entries overwrite earlier ones, so if several non-"3" dates exist, the last one
            // wins.
            foreach (IContactDateProperty date in contact.Dates)
            {
                if (date.Name == "3")
                {
                    item.Birthday = date.Value;
                }
                else
                {
                    item.Anniversary = date.Value;
                }
            }
        }

        /// <summary>
        /// 保存地址信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveAddress(ContactItem item, IContact contact)
        {
            // Codes 1 to 4 go straight to the home, business, other and mailing address fields,
            // and a repeated code overwrites the earlier address. Addresses with other codes go to
            // unuseAddr. Each of them then takes the first slot whose city is empty, in the order
            // mailing, business, home, other. When all four slots already have a city, the address
            // is dropped.
            List<IAddressProperty> unuseAddr = new List<IAddressProperty>();
            bool changed = false;
            foreach (IAddressProperty addr in contact.Addresses)
            {
                changed = false;
                switch (addr.Name)
                {
                    case "1":
                        item.HomeAddressCity = addr.City;
                        item.HomeAddressCountry = addr.Country;
                        item.HomeAddressPostalCode = addr.PostalCode;
                        item.HomeAddressState = addr.Province;
                        item.HomeAddressStreet = addr.Street;
                        changed = true;
                        break;
                    case "2":
                        item.BusinessAddressCity = addr.City;
                        item.BusinessAddressCountry = addr.Country;
                        item.BusinessAddressPostalCode = addr.PostalCode;
                        item.BusinessAddressState = addr.Province;
                        item.BusinessAddressStreet = addr.Street;
                        changed = true;
                        break;
                    case "3":
                        item.OtherAddressCity = addr.City;
                        item.OtherAddressCountry = addr.Country;
                        item.OtherAddressPostalCode = addr.PostalCode;
                        item.OtherAddressState = addr.Province;
                        item.OtherAddressStreet = addr.Street;
                        changed = true;
                        break;
                    //默认地址
                    case "4":
                        item.MailingAddressCity = addr.City;
                        item.MailingAddressCountry = addr.Country;
                        item.MailingAddressPostalCode = addr.PostalCode;
                        item.MailingAddressState = addr.Province;
                        item.MailingAddressStreet = addr.Street;
                        changed = true;
                        break;
                    default:
                        break;
                }
                if (!changed)
                {
                    unuseAddr.Add(addr);
                }
            }
            foreach (IAddressProperty addr in unuseAddr)
            {
                if (string.IsNullOrEmpty(item.MailingAddressCity))
                {
                    item.MailingAddressCity = addr.City;
                    item.MailingAddressCountry = addr.Country;
                    item.MailingAddressPostalCode = addr.PostalCode;
                    item.MailingAddressState = addr.Province;
                    item.MailingAddressStreet = addr.Street;
                }
                else if (string.IsNullOrEmpty(item.BusinessAddressCity))
                {
                    item.BusinessAddressCity = addr.City;
                    item.BusinessAddressCountry = addr.Country;
                    item.BusinessAddressPostalCode = addr.PostalCode;
                    item.BusinessAddressState = addr.Province;
                    item.BusinessAddressStreet = addr.Street;
                }
                else if (string.IsNullOrEmpty(item.HomeAddressCity))
                {
                    item.HomeAddressCity = addr.City;
                    item.HomeAddressCountry = addr.Country;
                    item.HomeAddressPostalCode = addr.PostalCode;
                    item.HomeAddressState = addr.Province;
                    item.HomeAddressStreet = addr.Street;
                }
                else if (string.IsNullOrEmpty(item.OtherAddressCity))
                {
                    item.OtherAddressCity = addr.City;
                    item.OtherAddressCountry = addr.Country;
                    item.OtherAddressPostalCode = addr.PostalCode;
                    item.OtherAddressState = addr.Province;
                    item.OtherAddressStreet = addr.Street;
                }
            }
        }

        /// <summary>
        /// 保存组织、职称以及部门
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveOrganization(ContactItem item, IContact contact)
        {
            // Only the first organization is used. Its title is written to both Title and
            // JobTitle, and ImportAddOrganization later reads these two fields back separately.
            foreach (IOrganizationProperty organ in contact.Organizations)
            {
                if (string.IsNullOrEmpty(item.CompanyName))
                {
                    item.CompanyName = organ.Company;
                    item.Department = organ.Department;
                    item.Title = item.JobTitle = organ.Title;
                    break;
                }
            }
        }

        /// <summary>
        /// 保存网站
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveWebsite(ContactItem item, IContact contact)
        {
            // The first website goes to WebPage, the second to PersonalHomePage and the third to
            // BusinessHomePage, and the loop stops after the third.
            foreach (IContactNormalProperty website in contact.Websites)
            {
                if (string.IsNullOrEmpty(item.WebPage))
                {
                    item.WebPage = website.Value;
                }
                else if (string.IsNullOrEmpty(item.PersonalHomePage))
                {
                    item.PersonalHomePage = website.Value;
                }
                else
                {
                    item.BusinessHomePage = website.Value;
                    break;
                }
            }
        }

        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="item"></param>
        /// <param name="contact"></param>
        private void SaveNote(ContactItem item, IContact contact)
        {
            // The first note becomes the contact body. Additional notes are ignored.
            foreach (IContactStringProperty note in contact.Notes)
            {
                if (string.IsNullOrEmpty(item.Body))
                {
                    item.Body = note.Value;
                    break;
                }
            }
        }

        //import complete

        public override void ImportContactsToDevice(IMobileDevice device, string accountName, string accountType, SyncCompletedHandler OnCompleted, CancelableProgressChangedEventHandler<AndroidCancelableProgressEventArgs> OnProgressChanged)
        {
            // Depends on GetContactsCount having filled oContactItems and groups. When Init never
            // ran, the list is null and the method returns without raising OnCompleted.
            if (oContactItems == null) return;

            // Groups are created on the device before any contact, so ImportAddGroup can find them
            // by account and name while each contact is built.
            AddGroupToDevice(device, accountName, accountType);

            // A positive MaxImportCount caps the import, and any other value imports everything.
            // For example, with 250 contacts a cap of 100 imports 100, a cap of 0 imports 250, and
            // a cap of 500 is clamped to 250.
            int count = ContactPage.MaxImportCount > 0 ? ContactPage.MaxImportCount : oContactItems.Count;
            if (count > oContactItems.Count)
                count = oContactItems.Count;

            for (int i = 0; i <= count - 1; i++)
            {
                // Each Outlook contact becomes a new device contact under the given account, with
                // the picture and nickname copied first.
                var contact = oContactItems[i].Contact;
                var tContact = device.ContactManager.Contacts.Add(contact.FirstName, contact.MiddleName, contact.LastName);
                tContact.AccountName = accountName;
                tContact.AccountType = accountType;

                tContact.PictureData = this.GetContactPicture(contact);
                tContact.NickNames.Add(contact.NickName);

                // First collects the names of the distribution lists that contain this contact.
                // ImportAddGroup then turns those names into device group ids, so the two calls
                // must stay in this order.
                AssignContactToGroup(oContactItems[i]);

                ImportAddGroup(tContact, oContactItems[i], device);

                //addPhoneNumber
                ImportAddPhoneNumber(tContact, contact, device);
                //add Email
                ImportAddEmail(tContact, contact, device);
                //add Website
                ImportAddWebSite(tContact, contact, device);
                //add IM
                ImportAddIM(tContact, contact, device);
                //add events
                ImportAddEvents(tContact, contact, device);
                //add Address
                ImportAddAddress(tContact, contact, device);
                //add Organizations
                ImportAddOrganization(tContact, contact, device);
                //add Note
                ImportAddNote(tContact, contact, device);

                // WaitDone blocks until the device save finishes, so contacts are written one at a
                // time and progress is reported only after each save.
                tContact.Save(TaskItemCompleted, null).WaitDone();

                // The progress total is the full contact count, not the capped count, so with a
                // cap the reported progress stops short of the total.
                AndroidCancelableProgressEventArgs eventArgs = new AndroidCancelableProgressEventArgs(i + 1, oContactItems.Count, tContact);
                OnProgressChanged(this, eventArgs);
                // A cancel from the progress handler reports Abort, logs off Outlook and stops.
                // Contacts already saved remain on the device.
                if (eventArgs.Cancel)
                {
                    SyncCompletedEventArgs args = new SyncCompletedEventArgs(null, SyncResult.Abort, -1, null);
                    OnCompleted(this, args);
                    this.Dispose();
                    return;
                }
            }
            // After the loop, success is reported and the Outlook session is logged off through
            // Dispose.
            OnCompleted(this, new SyncCompletedEventArgs(null, SyncResult.Success, -1, null));
            this.Dispose();
        }

        /// <summary>
        /// Runs once for each saved contact. A cancelled save is ignored, and every other save
        /// commits 1 to the registry entry that RegisterHelper resolves for "Information".
        /// </summary>
        private void TaskItemCompleted(object sender, SyncItemCompletedEventArgs args)
        {
            if (args.Cancelled)
            {
                return;
            }
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
        }

        /// <summary>
        /// Pairs an Outlook contact with the names of the distribution lists that contain it.
        /// GroupName starts empty and is filled by AssignContactToGroup during import.
        /// </summary>
        class ContactAndGroup
        {
            public ContactAndGroup(ContactItem contact)
            {
                Contact = contact;
            }

            public ContactItem Contact { get; private set; }

            private List<string> groupName = new List<string>();
            public List<string> GroupName
            {
                get { return groupName; }
            }
        }

        /// <summary>
        /// Distribution list members are read by a 1-based index up to MemberCount. A member
        /// matches when its EntryID contains the contact's EntryID. After a match, the search moves
        /// on to the next list, and a list name is added only once. A COM error is traced and ends
        /// the search for this contact, so lists after the failing one are not checked.
        /// </summary>
        private void AssignContactToGroup(ContactAndGroup contactAndGroup)
        {
            if (groups != null && groups.Count > 0)
            {
                try
                {
                    foreach (DistListItem item in groups)
                    {
                        for (int i = 1; i <= item.MemberCount; i++)
                        {
                            if (item.GetMember(i).EntryID.Contains(contactAndGroup.Contact.EntryID))
                            {
                                if (!contactAndGroup.GroupName.Contains(item.DLName))
                                    contactAndGroup.GroupName.Add(item.DLName);
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("AssignContactToGroup() error:" + e.Message);
                }
            }
        }

        private void ImportAddGroup(IContact newContact, ContactAndGroup contactAndGroup, IMobileDevice device)
        {
            // Group names with no matching device group under the contact's account are skipped
            // without error.
            foreach (string groupName in contactAndGroup.GroupName)
            {
                foreach (IContactGroup item in device.ContactManager.Groups)
                {
                    //相同账号下，相同组名，才能添加
                    if (item.AccountName == newContact.AccountName &&
                        item.Name == groupName)
                    {
                        newContact.Groups.Add(item.Id);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Distribution lists collected by traverseAllContactFolder. The field is null until Init
        /// creates it.
        /// </summary>
        private List<DistListItem> groups;
        /// <summary>
        /// Loads the device's groups first when they are not yet loaded, so the existence check
        /// sees the current groups. For each distribution list, a group is added under the target
        /// account unless one with the same account and name already exists. All additions are
        /// saved together in one blocking call at the end.
        /// </summary>
        private void AddGroupToDevice(IMobileDevice device, string accountName, string accountType)
        {
            if (groups != null && groups.Count > 0)
            {
                if (device.ContactManager.Groups.SyncState != SyncState.Loaded)
                {
                    device.ContactManager.Groups.Load(null, null).WaitDone();
                }

                foreach (DistListItem item in groups)
                {
                    bool exist = false;
                    foreach (var group in device.ContactManager.Groups)
                    {
                        if (string.Equals(group.AccountName, accountName) && string.Equals(item.DLName, group.Name))
                        {
                            exist = true;
                            break;
                        }
                    }

                    if (!exist)
                    {
                        var newGroup = device.ContactManager.Groups.Add(item.DLName);
                        newGroup.AccountName = accountName;
                        newGroup.AccountType = accountType;
                    }
                }
                device.ContactManager.Groups.Save(null, null).WaitDone();
            }
        }

        /// <summary>
        /// Outlook stores the contact picture as an attachment that this code looks for by the name
        /// ContactPicture.jpg. The attachment is saved to a file in the app data path, read fully
        /// into memory, and the file is deleted. Returns null when the contact has no picture, when
        /// no attachment has that name, or when reading fails, in which case the error is traced.
        /// </summary>
        private byte[] GetContactPicture(ContactItem contact)
        {
            byte[] pictureData = null;
            if (contact.HasPicture)
            {
                foreach (Attachment attachment in contact.Attachments)
                {
                    try
                    {
                        if (attachment.FileName == "ContactPicture.jpg")
                        {
                            string filePath = Path.Combine(TGConfig.MyAppDataPath, "ContactPicture.jpg");
                            attachment.SaveAsFile(filePath);
                            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                            {
                                pictureData = new byte[stream.Length];
                                stream.Read(pictureData, 0, (int)stream.Length);
                            }

                            File.Delete(filePath);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
            }
            return pictureData;
        }

        /// <summary>
        /// Each non-empty Outlook phone field is added with a device label looked up by name
        /// through ContactUtil. Home and Home2 both use the "Home" label, and Business2 is added
        /// under "Work Mobile". The order of these checks sets the order of the numbers on the
        /// device.
        /// </summary>
        private void ImportAddPhoneNumber(IContact newContact, ContactItem item, IMobileDevice device)
        {
            if (!string.IsNullOrEmpty(item.MobileTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Mobile", device, PropertyLabelType.Phone), item.MobileTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.HomeTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Home", device, PropertyLabelType.Phone), item.HomeTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.Home2TelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Home", device, PropertyLabelType.Phone), item.Home2TelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.BusinessTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Work", device, PropertyLabelType.Phone), item.BusinessTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.BusinessFaxNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Work Fax", device, PropertyLabelType.Phone), item.BusinessFaxNumber);
            }
            if (!string.IsNullOrEmpty(item.HomeFaxNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Home Fax", device, PropertyLabelType.Phone), item.HomeFaxNumber);
            }
            if (!string.IsNullOrEmpty(item.PagerNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Pager", device, PropertyLabelType.Phone), item.PagerNumber);
            }
            if (!string.IsNullOrEmpty(item.OtherTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Other", device, PropertyLabelType.Phone), item.OtherTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.CallbackTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Callback", device, PropertyLabelType.Phone), item.CallbackTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.CarTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Car", device, PropertyLabelType.Phone), item.CarTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.CompanyMainTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Company Main", device, PropertyLabelType.Phone), item.CompanyMainTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.ISDNNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Isdn", device, PropertyLabelType.Phone), item.ISDNNumber);
            }
            if (!string.IsNullOrEmpty(item.PrimaryTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Main", device, PropertyLabelType.Phone), item.PrimaryTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.OtherFaxNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Other Fax", device, PropertyLabelType.Phone), item.OtherFaxNumber);
            }
            if (!string.IsNullOrEmpty(item.RadioTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Radio", device, PropertyLabelType.Phone), item.RadioTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.TelexNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Telex", device, PropertyLabelType.Phone), item.TelexNumber);
            }
            if (!string.IsNullOrEmpty(item.TTYTDDTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("TTY TDD", device, PropertyLabelType.Phone), item.TTYTDDTelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.Business2TelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Work Mobile", device, PropertyLabelType.Phone), item.Business2TelephoneNumber);
            }
            if (!string.IsNullOrEmpty(item.AssistantTelephoneNumber))
            {
                newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID("Assistant", device, PropertyLabelType.Phone), item.AssistantTelephoneNumber);
            }
        }

        private void ImportAddEmail(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // When Email1 fails Global.CheckEmail but the IM address passes, the IM address is
            // added as a Work email in place of Email1. All three addresses are labelled with
            // Email1AddressType through ContactUtil.
            if (!string.IsNullOrEmpty(item.Email1Address))
            {
                if (!Global.CheckEmail(item.Email1Address) && Global.CheckEmail(item.IMAddress))
                {
                    newContact.Emails.Add(ContactUtil.Instance.GetContactLabelTypeID("Work", device, PropertyLabelType.Email), item.IMAddress);
                }
                else
                {
                    newContact.Emails.Add(ContactUtil.Instance.GetContactLabelTypeID(item.Email1AddressType, device, PropertyLabelType.Email), item.Email1Address);
                }
            }
            if (!string.IsNullOrEmpty(item.Email2Address))
            {
                newContact.Emails.Add(ContactUtil.Instance.GetContactLabelTypeID(item.Email1AddressType, device, PropertyLabelType.Email), item.Email2Address);
            }
            if (!string.IsNullOrEmpty(item.Email3Address))
            {
                newContact.Emails.Add(ContactUtil.Instance.GetContactLabelTypeID(item.Email1AddressType, device, PropertyLabelType.Email), item.Email3Address);
            }
        }

        /// <summary>
        /// Website labels are passed as fixed numeric ids 0 to 3 instead of being looked up through
        /// ContactUtil like the phone and email labels.
        /// </summary>
        private void ImportAddWebSite(IContact newContact, ContactItem item, IMobileDevice device)
        {
            if (!string.IsNullOrEmpty(item.PersonalHomePage))
            {
                newContact.Websites.Add(0, item.PersonalHomePage);
            }
            if (!string.IsNullOrEmpty(item.BusinessHomePage))
            {
                newContact.Websites.Add(1, item.BusinessHomePage);
            }
            if (!string.IsNullOrEmpty(item.WebPage))
            {
                newContact.Websites.Add(2, item.WebPage);
            }
            if (!string.IsNullOrEmpty(item.FTPSite))
            {
                newContact.Websites.Add(3, item.FTPSite);
            }
        }

        private void ImportAddIM(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // The single Outlook IM address is added with the fixed label id 0.
            if (!string.IsNullOrEmpty(item.IMAddress))
            {
                newContact.IMAddresses.Add(0, item.IMAddress);
            }
        }

        private void ImportAddEvents(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // A date that equals 4501-01-01 00:00 exactly is not added. Any other value is added
            // with the Anniversary or Birthday label.
            if (item.Anniversary != new DateTime(4501, 1, 1, 0, 0, 0))
            {
                newContact.Dates.Add(ContactUtil.Instance.GetContactLabelTypeID("Anniversary", device, PropertyLabelType.Date), item.Anniversary);
            }
            if (item.Birthday != new DateTime(4501, 1, 1, 0, 0, 0))
            {
                newContact.Dates.Add(ContactUtil.Instance.GetContactLabelTypeID("Birthday", device, PropertyLabelType.Date), item.Birthday);
            }
        }

        private void ImportAddAddress(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // The presence of each address is tested on the combined address text. The street,
            // city, state, country, postal code and PO box parts are then copied one by one into
            // the new device address.
            if (!string.IsNullOrEmpty(item.HomeAddress))
            {
                IAddressProperty address = newContact.Addresses.Add(ContactUtil.Instance.GetContactLabelTypeID("Home", device, PropertyLabelType.Address));
                address.Street = item.HomeAddressStreet;
                address.City = item.HomeAddressCity;
                address.Province = item.HomeAddressState;
                address.Country = item.HomeAddressCountry;
                address.PostalCode = item.HomeAddressPostalCode;
                address.POBox = item.HomeAddressPostOfficeBox;
            }
            if (!string.IsNullOrEmpty(item.BusinessAddress))
            {
                IAddressProperty address = newContact.Addresses.Add(ContactUtil.Instance.GetContactLabelTypeID("Work", device, PropertyLabelType.Address));
                address.Street = item.BusinessAddressStreet;
                address.City = item.BusinessAddressCity;
                address.Province = item.BusinessAddressState;
                address.Country = item.BusinessAddressCountry;
                address.PostalCode = item.BusinessAddressPostalCode;
                address.POBox = item.BusinessAddressPostOfficeBox;
            }
            if (!string.IsNullOrEmpty(item.OtherAddress))
            {
                IAddressProperty address = newContact.Addresses.Add(ContactUtil.Instance.GetContactLabelTypeID("Other", device, PropertyLabelType.Address));
                address.Street = item.OtherAddressStreet;
                address.City = item.OtherAddressCity;
                address.Province = item.OtherAddressState;
                address.Country = item.OtherAddressCountry;
                address.PostalCode = item.OtherAddressPostalCode;
                address.POBox = item.OtherAddressPostOfficeBox;
            }
        }

        private void ImportAddOrganization(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // An organization is added only when a company name is present. Title goes into the
            // Add call, while Department and JobTitle are set afterwards on the returned property.
            if (!string.IsNullOrEmpty(item.CompanyName))
            {
                IOrganizationProperty properties = newContact.Organizations.Add(ContactUtil.Instance.GetContactLabelTypeID("Work", device, PropertyLabelType.Organization), item.CompanyName, item.Title);
                properties.Department = item.Department;
                properties.Job = item.JobTitle;
            }
        }

        private void ImportAddNote(IContact newContact, ContactItem item, IMobileDevice device)
        {
            // Only a non-empty contact body becomes a device note.
            if (!string.IsNullOrEmpty(item.Body))
            {
                newContact.Notes.Add(item.Body);
            }
        }

        /// <summary>
        ///获取所有的日历任务
        /// </summary>
        /// <returns></returns>
        public Dictionary<MAPIFolder, List<AppointmentItem>> GetAllCalendarItems()
        {
            // Uses its own Application and namespace on every call, without Logon, so it does not
            // depend on Init, oApp or oNS. The result maps each calendar folder at every nesting
            // level to its appointments.
            Application outlook = new Application();
            //注意在进行日程任务中,每次都需要初始化命名空间，保证获取数据是最新的。
            var outlookNS = outlook.GetNamespace("MAPI");
            Dictionary<MAPIFolder, List<AppointmentItem>> allCalendars = new Dictionary<MAPIFolder, List<AppointmentItem>>();

            MAPIFolder defaultCalendar = outlookNS.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            RecursiveFolder(allCalendars, defaultCalendar);
            return allCalendars;
        }

        private void RecursiveFolder(Dictionary<Microsoft.Office.Interop.Outlook.MAPIFolder, System.Collections.Generic.List<Microsoft.Office.Interop.Outlook.AppointmentItem>> allCalendars, Microsoft.Office.Interop.Outlook.MAPIFolder folder)
        {
            // Each folder gets its own list before its items are read, so an empty folder still
            // appears in the result with an empty list.
            allCalendars.Add(folder, new List<AppointmentItem>());
            var items = folder.Items;
            // Sorted by start with IncludeRecurrences set, recurring appointments are listed as
            // separate occurrences; a series with no end date would repeat forever, so only what
            // starts within the next 365 days is taken.
            items.Sort("[Start]");
            items.IncludeRecurrences = true;
            // Restrict returns a new filtered collection. The upper bound is the current time plus
            // 365 days, formatted with the current culture's general "g" pattern. There is no
            // lower bound, so appointments and occurrences that started in the past are kept.
            items = items.Restrict("[Start] < '" + DateTime.Now.AddDays(365).ToString("g") + "'");
            foreach (AppointmentItem item in items)
            {
                allCalendars[folder].Add(item);
            }

            // Recurses through every nested calendar folder, depth first, and gives each one its
            // own dictionary entry.
            if (folder.Folders.Count > 0)
            {
                foreach (MAPIFolder subFolder in folder.Folders)
                {
                    RecursiveFolder(allCalendars, subFolder);
                }
            }
        }
    }

}
