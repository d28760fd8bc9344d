/*
 * Reads the device's calendar database file and turns its rows into calendar and event records.
 * The constructor only picks the database path; GetCalendarListAndEvents must run before
 * BB10CalendarArray or BB10CalendarEventArray return anything, and each run replaces the previous
 * results. Loading walks the calendar rows, queries each account's events once, then each event's
 * attendees, mapping SQL row objects to BB10CalendarEventItem values. Times become local, the
 * repeat rule string is parsed into interval, count, end time and frequency, and numeric busy and
 * sensitivity codes map to status and visibility values.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Reflection;
using ZALRELIN.Device.Base;
using System.IO;

namespace ZALRELIN.Device.BlackBerry
{
    public class CalendarDB
    {
        private string dbFolderPath;
        /// <summary>
        /// Runs every query against the single database file chosen in the constructor.
        /// </summary>
        private SqliteHelper dataHelper;
        /// <summary>
        /// Both lists are rebuilt by each load call; the array properties copy them.
        /// </summary>
        private List<BB10CalendarItem> calendarList;
        private List<BB10CalendarEventItem> eventList;
        private VersionKind kind;
        private string dbPath;

        /// <summary>
        /// The constructor does not check the chosen file; GetCalendarListAndEvents tests for it
        /// and returns empty lists when it is absent.
        /// </summary>
        public CalendarDB(string rootFolderPath, VersionKind kind)
        {
            this.kind = kind;
            dbFolderPath = Path.Combine(rootFolderPath, "S/settings/accounts/1000/sysdata/pim/db");
            this.dbPath = Path.Combine(dbFolderPath, "1-pim.db");
            // When the primary database is absent, the folder switches to the startup-data copy;
            // that fallback is not itself checked for existence here.
            if (!File.Exists(this.dbPath))
            {
                dbFolderPath = Path.Combine(rootFolderPath, "S/settings/accounts/1000/_startup_data/sysdata/pim/db");
            }
            // Recomputed so dbPath follows whichever folder was chosen above.
            this.dbPath = Path.Combine(dbFolderPath, "1-pim.db");

            if (!OSUtils.IsWindows)
            {
                // Backslashes in the root path or the combined relative part become forward
                // slashes on non-Windows systems, so both paths use one separator.
                dbFolderPath = dbFolderPath.Replace("\\", "/");
                this.dbPath = this.dbPath.Replace("\\", "/");
            }

            dataHelper = new SqliteHelper(this.dbPath);
            this.calendarList = new List<BB10CalendarItem>();
            this.eventList = new List<BB10CalendarEventItem>();
        }

        private static string GetAllCalendars_10_2_0 = "SELECT * FROM Calendar;";
        private static string GetAllEvents_10_2_0 = "SELECT * FROM CalendarEvent";
        private static string GetEventsById_10_2_0 = GetAllEvents_10_2_0 + " WHERE account_id = @id";
        private static string GetAllAttendees_10_2_0 = "SELECT * FROM EventAttendee";
        /// <summary>
        /// Matches attendee rows to one event by event_id.
        /// </summary>
        private static string GetAttendeesById_10_2_0 = GetAllAttendees_10_2_0 + " WHERE event_id = @id";

        public void GetCalendarListAndEvents()
        {
            Trace.WriteLine("<MT_BB> start load calendar...");
            // Cleared first so a missing database leaves both arrays empty instead of keeping an
            // earlier load.
            this.calendarList = new List<BB10CalendarItem>();
            this.eventList = new List<BB10CalendarEventItem>();

            if (!File.Exists(this.dbPath))
            {
                Trace.WriteLine("<MT_BB> calendar db does not exist!");
                return;
            }
            // This local list of raw rows shadows the calendarList field; results go to
            // this.calendarList.
            List<CalendarDBItem> calendarList = this.QueryCalendarList();
            HashSet<int> loadedAccountIds = new HashSet<int>();
            foreach (CalendarDBItem item in calendarList)
            {
                //add calendar
                BB10CalendarItem calendarItem = new BB10CalendarItem();
                calendarItem.Id = item.id;
                // Every calendar gets the same fixed title and Local account text; the row's name
                // column is not used.
                calendarItem.Title = "My calendar";
                calendarItem.AccountId = item.account_id;
                calendarItem.AccountName = "Local";
                calendarItem.AccountType = "Local";
                this.calendarList.Add(calendarItem);

                // HashSet.Add returns false for an account already seen, so its events are queried
                // once, under its first calendar. Example: calendars 1 and 2 both with account 5
                // give one query for account 5, and calendar 2 gets an empty list.
                List<EventDBItem> queryEvents = loadedAccountIds.Add(calendarItem.AccountId)
                    ? this.QueryEventsById(calendarItem.AccountId) : new List<EventDBItem>();
                foreach (EventDBItem inItem in queryEvents)
                {
                    BB10CalendarEventItem eventItem = new BB10CalendarEventItem();
                    eventItem.AllDay = inItem.all_day;
                    // The event's calendar id comes from folder_id, so events stay tied to their
                    // own calendar even though they were fetched per account.
                    eventItem.CalendarId = inItem.folder_id;
                    eventItem.Notes = string.Empty;
                    eventItem.Place = inItem.location_description;

                    eventItem.Description = inItem.body;
                    eventItem.ReminderMinites = inItem.reminder;
                    // Duration is end minus start of the stored times, before any local
                    // conversion; for example 09:00 to 10:30 gives 1h30m.
                    eventItem.Duration = new TimeSpan(inItem.end_time.Subtract(inItem.start_time).Ticks);
                    // reminder defaults to -1 in EventDBItem; any value of zero or more counts as
                    // an alarm, so 0 still yields a reminder item.
                    if (eventItem.ReminderMinites >= 0)
                    {
                        eventItem.HasAlarm = true;
                        BB10ReminderItem reminderItem = new BB10ReminderItem();
                        // The reminder reuses the event id, since the row holds just one reminder.
                        reminderItem.Id = inItem.id;
                        reminderItem.Minutes = eventItem.ReminderMinites;
                        eventItem.ReminderArray = new BB10ReminderItem[] { reminderItem };
                    }
                    else
                    {
                        eventItem.HasAlarm = false;
                    }

                    if (eventItem.AllDay)
                    {
                        // All-day times are converted to local, relabelled as UTC and converted to
                        // local again; for a stored value of Kind Utc or Unspecified, each
                        // ToLocalTime adds the local offset, unlike the single conversion for
                        // timed events below.
                        eventItem.StartTime = DateTime.SpecifyKind(inItem.start_time.ToLocalTime(), DateTimeKind.Utc).ToLocalTime();
                        eventItem.EndTime = DateTime.SpecifyKind(inItem.end_time.ToLocalTime(), DateTimeKind.Utc).ToLocalTime();
                    }
                    else
                    {
                        eventItem.StartTime = inItem.start_time.ToLocalTime();
                        eventItem.EndTime = inItem.end_time.ToLocalTime();
                    }

                    eventItem.SyncId = inItem.sync_id;
                    eventItem.Title = inItem.subject;
                    eventItem.parentId = inItem.parent_id;
                    // parent_id stays -1 for events without a parent; only others get
                    // parentDateTime, built with the same double conversion as all-day times.
                    if (inItem.parent_id != -1) {
                        eventItem.parentDateTime = DateTime.SpecifyKind(inItem.original_start_time.ToLocalTime(), DateTimeKind.Utc).ToLocalTime();
                    }
                    // Codes 0 and 1 mark the event free, confirmed or tentative; 2 and 3 both mark
                    // it busy and confirmed.
                    switch (inItem.busy_status)
                    {
                        case 0:
                            eventItem.IsBusy = false;
                            eventItem.Status = CalendarEventStatus.Confirmed;
                            break;
                        case 1:
                            eventItem.IsBusy = false;
                            eventItem.Status = CalendarEventStatus.Tentative;
                            break;
                        case 2:
                            eventItem.IsBusy = true;
                            eventItem.Status = CalendarEventStatus.Confirmed;
                            break;
                        case 3:
                            eventItem.IsBusy = true;
                            eventItem.Status = CalendarEventStatus.Confirmed;
                            break;
                        // Any other code leaves IsBusy false and Status at its enum default.
                        default:
                            break;
                    }

                    // An empty or null rule means a one-time event; otherwise the rule is parsed
                    // inside a try that swallows every failure.
                    if (!string.IsNullOrEmpty(inItem.rrule))
                    {
                        try
                        {
                            // Splitting on both separators flattens the rule into alternating keys
                            // and values: FREQ=WEEKLY;INTERVAL=2;COUNT=5 becomes FREQ, WEEKLY,
                            // INTERVAL, 2, COUNT, 5.
                            string[] tmpSplit = inItem.rrule.Split(new string[] { "=", ";" }, StringSplitOptions.RemoveEmptyEntries);
                            Dictionary<string, string> tmpDict = new Dictionary<string, string>();
                            // Pairs are taken two at a time; an odd number of parts throws on i +
                            // 1 and a repeated key throws in Add, both ending in the empty catch
                            // with the remaining rule fields unset.
                            for (int i = 0; i < tmpSplit.Length; i += 2)
                            {
                                tmpDict.Add(tmpSplit[i], tmpSplit[i + 1]);
                            }

                            if (tmpDict.ContainsKey("INTERVAL"))
                            {
                                int intervalInt = 0;
                                // A value that doesn't parse leaves Interval at 0, since TryParse
                                // writes 0 on failure.
                                Int32.TryParse(tmpDict["INTERVAL"], out intervalInt);
                                eventItem.Interval = intervalInt;
                            }
                            if (tmpDict.ContainsKey("COUNT"))
                            {
                                int countInt = 0;
                                Int32.TryParse(tmpDict["COUNT"], out countInt);
                                eventItem.RepeatCount = countInt;
                            }

                            if (tmpDict.ContainsKey("UNTIL"))
                            {
                                // Only the compact UTC form with T at index 8 and Z at index 15 is
                                // read; a date-only value or any other form leaves RepeatEndTime
                                // unset here.
                                string untilString = tmpDict["UNTIL"];
                                // format: 20120130T080000Z
                                if (untilString.Contains("T") && untilString.EndsWith("Z")
                                    && (untilString.IndexOf("T") == 8) && (untilString.IndexOf("Z") == 15))
                                {
                                    // UTC time format
                                    try
                                    {
                                        // The offsets trace 20120130T080000Z as year 2012, month
                                        // 01, day 30, then skip the T for hour 08, minute 00,
                                        // second 00; bad digits or an impossible date fall into
                                        // the empty catch.
                                        int year = Int32.Parse(untilString.Substring(0, 4));
                                        int month = Int32.Parse(untilString.Substring(4, 2));
                                        int day = Int32.Parse(untilString.Substring(6, 2));
                                        int hour = Int32.Parse(untilString.Substring(9, 2));
                                        int min = Int32.Parse(untilString.Substring(11, 2));
                                        int sec = Int32.Parse(untilString.Substring(13, 2));
                                        eventItem.RepeatEndTime = new DateTime(year, month, day, hour, min, sec, DateTimeKind.Utc);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            // A rule without FREQ throws KeyNotFoundException here, caught below,
                            // so Repeat keeps its default while Interval, RepeatCount and
                            // RepeatEndTime keep what was already parsed.
                            string freqValue = tmpDict["FREQ"];
                            switch (freqValue)
                            {
                                case "DAILY":
                                    eventItem.Repeat = CalendarEventRepeatType.Daily;
                                    break;
                                case "WEEKLY":
                                    eventItem.Repeat = CalendarEventRepeatType.Weekly;
                                    break;
                                case "MONTHLY":
                                    eventItem.Repeat = CalendarEventRepeatType.Monthly;
                                    break;
                                case "YEARLY":
                                    eventItem.Repeat = CalendarEventRepeatType.Yearly;
                                    break;
                                // Frequencies other than these four, such as HOURLY, count as not
                                // repeating.
                                default:
                                    eventItem.Repeat = CalendarEventRepeatType.NONE;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // not repeated event
                        eventItem.Repeat = CalendarEventRepeatType.NONE;
                    }

                    // The rrule_end_date column is a fallback used only for repeating events when
                    // UNTIL gave no end; it is copied without time conversion, unlike the UTC
                    // value built from UNTIL.
                    if (eventItem.Repeat != CalendarEventRepeatType.NONE && inItem.rrule_end_date != DateTime.MinValue
                        && eventItem.RepeatEndTime == DateTime.MinValue)
                    {
                        eventItem.RepeatEndTime = inItem.rrule_end_date;
                    }

                    eventItem.Id = inItem.id;

                    // Only sensitivity 2 maps to Private; every other value, including the -1
                    // default, is Public.
                    switch (inItem.sensitivity)
                    {
                        case 2:
                            eventItem.Visiblility = CalendarEventVisibility.Private;
                            break;
                        default:
                            eventItem.Visiblility = CalendarEventVisibility.Public;
                            break;
                    }

                    // attendee
                    List<EventAttendeeDBItem> attendeeList = this.QueryAttendeeList(eventItem.Id);
                    // Attendees cost one query per event; an event with none gets an empty array,
                    // never null, which CalendarEvent.ParseEvent relies on.
                    List<BB10EventAttendeeItem> eventAttendeeArray = new List<BB10EventAttendeeItem>();
                    foreach (EventAttendeeDBItem i in attendeeList)
                    {
                        BB10EventAttendeeItem newAttendeeItem = new BB10EventAttendeeItem();
                        newAttendeeItem.Id = i.id;
                        newAttendeeItem.Name = i.name;
                        newAttendeeItem.Email = i.email;
                        eventAttendeeArray.Add(newAttendeeItem);
                    }
                    eventItem.AttendeeArray = eventAttendeeArray.ToArray();

                    // The raw row stays attached, giving access to columns not mapped above.
                    eventItem.EventDBItem = inItem;
                    this.eventList.Add(eventItem);
                }
            }
            Trace.WriteLine("<MT_BB> end load calendar...");

        }//GetCalendarListAndEvents

        /// <summary>
        /// Row shape for the Calendar table; the loader reads only id and account_id.
        /// </summary>
        private class CalendarDBItem
        {
            [Obfuscation]
            public int id = -1;
            [Obfuscation]
            public string name;
            [Obfuscation]
            public int account_id = -1;
            [Obfuscation]
            public DateTime creation_date = DateTime.MinValue;
            [Obfuscation]
            public DateTime modification_date = DateTime.MinValue;
            [Obfuscation]
            public int type = -1;
            [Obfuscation]
            public int sync_config = -1;
            [Obfuscation]
            public string owner_email = string.Empty;
            [Obfuscation]
            public bool visible;
            [Obfuscation]
            public bool read_only;
        }//public class CalendarDBItem

        /// <summary>
        /// Row shape for EventAttendee; the loader copies only id, name and email.
        /// </summary>
        private class EventAttendeeDBItem
        {
            [Obfuscation]
            public int id = -1;
            [Obfuscation]
            public int event_id = -1;
            [Obfuscation]
            public string email = string.Empty;
            [Obfuscation]
            public string name = string.Empty;
            [Obfuscation]
            public string type = string.Empty;
            [Obfuscation]
            public int contact_id = -1;
            [Obfuscation]
            public int status = -1;
            [Obfuscation]
            public DateTime creation_date = DateTime.MinValue;
            [Obfuscation]
            public DateTime modification_date = DateTime.MinValue;
        }//class EventAttendeeDBItem

        /// <summary>
        /// Row shape for CalendarEvent, public because BB10CalendarEventItem.EventDBItem exposes
        /// it; the -1 and MinValue defaults are what the loader tests for parent_id, reminder and
        /// rrule_end_date.
        /// </summary>
        public class EventDBItem
        {
            [Obfuscation]
            public int id = -1;
            [Obfuscation]
            public int sensitivity = -1;
            [Obfuscation]
            public string guid = string.Empty;
            [Obfuscation]
            public int account_id = -1;
            [Obfuscation]
            public int folder_id = -1;
            [Obfuscation]
            public int parent_id = -1;
            [Obfuscation]
            public string sync_id = string.Empty;
            [Obfuscation]
            public DateTime original_start_time = DateTime.MinValue;
            [Obfuscation]
            public DateTime modification_date = DateTime.MinValue;
            [Obfuscation]
            public DateTime creation_date = DateTime.MinValue;
            [Obfuscation]
            public string url = string.Empty;
            [Obfuscation]
            public string subject = string.Empty;
            [Obfuscation]
            public string location_description = string.Empty;
            [Obfuscation]
            [Obfuscation]
            public string timezone = string.Empty;
            [Obfuscation]
            public DateTime start_time = DateTime.MinValue;
            [Obfuscation]
            public DateTime end_time = DateTime.MinValue;
            [Obfuscation]
            public string body = string.Empty;
            [Obfuscation]
            public int busy_status = -1;
            [Obfuscation]
            public int duration = -1;
            [Obfuscation]
            public int reminder = -1;
            [Obfuscation]
            public int meeting_status = -1;
            [Obfuscation]
            public string rrule = string.Empty;
            [Obfuscation]
            public DateTime rrule_end_date = DateTime.MinValue;
            [Obfuscation]
            public bool all_day;
            [Obfuscation]
            public bool read_only;
        }//public class EventDBItem

        #region Database query function
        private List<CalendarDBItem> QueryCalendarList()
        {
            return dataHelper.ExecuteDataList<CalendarDBItem>(GetAllCalendars_10_2_0);
        }


        /// <summary>
        /// Returns every event row whose account_id equals the given value, whatever the
        /// parameter's name.
        /// </summary>
        private List<EventDBItem> QueryEventsById(int calendarId)
        {
            return dataHelper.ExecuteDataList<EventDBItem>(GetEventsById_10_2_0
                        , new SQLiteParameter("@id", calendarId));
        }

        /// <summary>
        /// Returns the attendee rows bound to one event id.
        /// </summary>
        private List<EventAttendeeDBItem> QueryAttendeeList(int eventId)
        {
            return dataHelper.ExecuteDataList<EventAttendeeDBItem>(GetAttendeesById_10_2_0
                        , new SQLiteParameter("@id", eventId));
        }
        #endregion

        /// <summary>
        /// Each get copies the list into a new array, so adding or removing entries in it does not
        /// change the loaded list; call after GetCalendarListAndEvents.
        /// </summary>
        public BB10CalendarItem[] BB10CalendarArray { get { return this.calendarList.ToArray(); } }

        public BB10CalendarEventItem[] BB10CalendarEventArray { get { return this.eventList.ToArray(); } }

    }//class CalendarDB
}//namespace ZALRELIN.Device.BlackBerry
