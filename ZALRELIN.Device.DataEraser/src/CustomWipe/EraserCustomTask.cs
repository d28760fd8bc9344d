using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS.iTunesBackup;
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.CustomWipe
{
    /// <summary>
    /// Erases deleted records from the SQLite stores inside a backup that already exists. It also
    /// records in CustomResotreKind which content kinds should be restored.
    /// </summary>
    internal class EraserCustomTask : MbdbBuildTask
    {
        private WipeDevice owner;
        private string BackupPath;
        private string ManifestFilePath;

        private WipePrivatedStep CurrentStep;
        private PrivateCategory Category;
        private Dictionary<string, MBFileRecord> Records;
        private CustomContentTypes customResotreKind;
        public CustomContentTypes CustomResotreKind
        {
            get 
            {
                return customResotreKind;
            }
        }

        public EraserCustomTask(WipeDevice owner,
                                 string BackupPath,
                                PrivateCategory  Category,
                                  SyncCompletedHandler completed, object userstate)
            : base(new MutableDirectoryInfo(BackupPath), completed, userstate)
        {
            this.owner = owner;
            this.BackupPath = BackupPath;
            this.Category = Category;
            customResotreKind = CustomContentTypes.None;
        }

        protected override bool OnWork( object userstate)
        {
            // Loading the manifest counts as 10% of this task's progress, and erasing takes the
            // other 90%.
            Init();
            OnStepChanged(0.1);
            return StartEraser(0.9);
        }

        private void Init()
        {
            // Maps record keys to file records in the owner's backup manifest. Every lookup below
            // depends on this map.
            IBackupManifestDB manifestdb = owner.BackupDirectoryInfo.ManifestDB;
            Records = manifestdb.Files;
        }

        private bool StartEraser(double stepWeight)
        {
            bool result = false;

            // The erase weight is split evenly across categories. For example, with 0.9 and 3
            // chosen categories, each category reports 0.3.
            int totalStep = WipeDevice.GetTotalStep(Category);
            double perStep = stepWeight / totalStep;

            // Each category is tried independently, and one failure does not stop the others. The
            // result is true if at least one category succeeded, and only those categories get a
            // restore flag.
            if ((Category & PrivateCategory.Contacts) == PrivateCategory.Contacts)
            {
                if (EraserCustom(PrivateCategory.Contacts, perStep))
                {
                    customResotreKind |= CustomContentTypes.Contact;
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Messages) == PrivateCategory.Messages)
            {
                if (EraserCustom(PrivateCategory.Messages, perStep))
                {
                    customResotreKind |= CustomContentTypes.Messages;
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Notes) == PrivateCategory.Notes)
            {
                if (EraserCustom(PrivateCategory.Notes, perStep))
                {
                    customResotreKind |= CustomContentTypes.Note;
                    result = true;
                }
            }
            if ((Category & PrivateCategory.CallHistory) == PrivateCategory.CallHistory)
            {
                if (EraserCustom(PrivateCategory.CallHistory, perStep))
                {
                    customResotreKind |= CustomContentTypes.CallHistory;
                    result = true;
                }
            }
            // Calendar and Reminder share one erase pass and one CalendarEvent restore flag. When
            // both are chosen, that pass runs only once.
            if ((Category & PrivateCategory.Calendar) == PrivateCategory.Calendar ||
                        (Category & PrivateCategory.Reminder) == PrivateCategory.Reminder)
            {
                if (EraserCustom(PrivateCategory.Calendar, perStep))
                {
                    customResotreKind |= CustomContentTypes.CalendarEvent;
                    result = true;
                }
            }
            if ((Category & PrivateCategory.SafariBookmark) == PrivateCategory.SafariBookmark)
            {
                if (EraserCustom(PrivateCategory.SafariBookmark, perStep))
                {
                    customResotreKind |= (CustomContentTypes.SafariBookmark);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.VoiceMemo) == PrivateCategory.VoiceMemo)
            {
                if (EraserCustom(PrivateCategory.VoiceMemo, perStep))
                {
                    customResotreKind |= (CustomContentTypes.RecordedAudio);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Voicemail) == PrivateCategory.Voicemail)
            {
                if (EraserCustom(PrivateCategory.Voicemail, perStep))
                {
                    customResotreKind |= (CustomContentTypes.Voicemail);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Photo) == PrivateCategory.Photo)
            {
                if (EraserCustom(PrivateCategory.Photo, perStep))
                {
                    customResotreKind |= (CustomContentTypes.CameraRoll);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Kik) == PrivateCategory.Kik)
            {
                if (EraserCustom(PrivateCategory.Kik, perStep))
                {
                    customResotreKind |= (CustomContentTypes.Kik);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Viber) == PrivateCategory.Viber)
            {
                if (EraserCustom(PrivateCategory.Viber, perStep))
                {
                    customResotreKind |= (CustomContentTypes.Viber);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.Line) == PrivateCategory.Line)
            {
                if (EraserCustom(PrivateCategory.Line, perStep))
                {
                    customResotreKind |= (CustomContentTypes.Line);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.WhatsApp) == PrivateCategory.WhatsApp)
            {
                if (EraserCustom(PrivateCategory.WhatsApp, perStep))
                {
                    customResotreKind |= (CustomContentTypes.WhatsApp);
                    result = true;
                }
            }
            if ((Category & PrivateCategory.WeChat) == PrivateCategory.WeChat)
            {
                if (EraserCustom(PrivateCategory.WeChat, perStep))
                {
                    customResotreKind |= (CustomContentTypes.Wechat);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Erases each database of the category in turn and stops at the first failure. Each
        /// database reports weight 0, and the category's share is reported once at the end. An
        /// empty list returns true without reporting progress.
        /// </summary>
        private bool EraserCustom(PrivateCategory category, double stepWeight)
        {
            bool eraserResult = true;

            Loger.WriteLine("Eraser Custom Type: " + category.ToString(), LogLevel.User);
            List<EraserData> erasers = GetCustomEraserData(category);

            if (erasers != null && erasers.Count > 0)
            {
                for (int index = 0; index < erasers.Count; index++)
                {
                    EraserData data = erasers[index];
                    // A missing record leaves FilePath empty, and the path is passed on as it is.
                    eraserResult = ExecuteTask(new EraserSqliteDBTask(
                                                                                            data.FilePath,
                                                                                          null,
                                                                                          null), CurrentStep.ToString(), CurrentStep, 0);
                    if (!eraserResult)
                    {
                        break;
                    }
                }
                OnStepChanged(stepWeight);
            }
            return eraserResult;
        }

        /// <summary>
        /// Builds the list of backup files for one category and sets CurrentStep to that category
        /// for progress reporting. A key missing from the manifest gives a null record, which
        /// EraserData turns into an empty path.
        /// </summary>
        private List<EraserData> GetCustomEraserData(PrivateCategory category)
        {
            List<EraserData> eraser = new List<EraserData>();

            MBFileRecord record = null ;
            
            // Some categories store their data in a different backup file depending on the phone's
            // major OS version, so the record key is picked by that version.
            Version deviceInfo = owner.Device.BaseDevice.Info.ProductVersion;

            switch (category)
            {
                case PrivateCategory.Contacts:
                    CurrentStep = WipePrivatedStep.Contacts;
                    Records.TryGetValue("31bb7ba8914766d4ba40d6dfb6113c8b614be442", out record);
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.Messages:
                    CurrentStep = WipePrivatedStep.Messages;
                  
                    Records.TryGetValue("3d0d7e5fb2ce288813306e4d4636395e047a3d28", out record);
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.Notes:
                    CurrentStep = WipePrivatedStep.Notes;
                    if(deviceInfo.Major >= 9 )
                    {
                     Records.TryGetValue("4f98687d8ab0d6d1a371110e6b7300f6e465bef2", out record);
                    }
                    else 
                    {
                        Records.TryGetValue("ca3bc056d4da0bbf88b5fb3be254f3b7147e639c", out record);
                    }
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.CallHistory:
                    CurrentStep = WipePrivatedStep.CallHistory;
                    if (deviceInfo.Major >= 8)
                    {
                        Records.TryGetValue("5a4935c78a5255723f707230a451d79c540d2741", out record);
                    }
                    else
                    {
                        Records.TryGetValue("2b2b0084a1bc3a5ac8c27afdf14afb42c61a19ca", out record);
                    }
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.Calendar:
                    CurrentStep = WipePrivatedStep.Calendar;
                    // Calendar data is matched by the path of its store on the phone.
                    eraser.AddRange(GetEraserDataByDevPath("Calendar.sqlitedb"));
                    break;
                case PrivateCategory.Reminder:
                    CurrentStep = WipePrivatedStep.Reminder;
                    // Reminder uses the same store as Calendar.
                    eraser.AddRange(GetEraserDataByDevPath("Calendar.sqlitedb"));
                    break;
                case PrivateCategory.Photo:
                    CurrentStep = WipePrivatedStep.Photo;
                    Records.TryGetValue("12b144c0bd44f2b3dffd9186d3f9c05b917cee25", out record);
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.VoiceMemo:
                    CurrentStep = WipePrivatedStep.VoiceMemo;
                    if (deviceInfo.Major >= 15)
                    {
                        Records.TryGetValue("b39e461eaa52a8cc6117e343be5f7abc6bd9fca4", out record);
                    }
                    else
                    {
                        Records.TryGetValue("303e04f2a5b473c5ca2127d65365db4c3e055c05", out record);
                    }
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.Voicemail:
                    CurrentStep = WipePrivatedStep.Voicemail;
                    Records.TryGetValue("992df473bbb9e132f4b3b6e4d33f72171e97bc7a", out record);
                    eraser.Add(new EraserData(BackupPath, record));
                    break;
                case PrivateCategory.SafariBookmark:
                    CurrentStep = WipePrivatedStep.SafariBookmark;
                    Records.TryGetValue("d1f062e2da26192a6625d968274bfda8d07821e4", out record);
                    eraser.Add(new EraserData(BackupPath, record));
                    break;      
                case PrivateCategory.WhatsApp:
                    CurrentStep = WipePrivatedStep.WhatsApp;

                    if (deviceInfo.Major >= 8)
                    {
                        Records.TryGetValue("7c7fba66680ef796b916b067077cc246adacf01d", out record);
                    }
                    else
                    {
                        Records.TryGetValue("1b6b187a1b60b9ae8b720c79e2c67f472bab09c0", out record);
                    }
                    eraser.Add(new EraserData(BackupPath, record));   
                    break;
                case PrivateCategory.WeChat:
                    CurrentStep = WipePrivatedStep.WeChat;
                    // Third-party apps have no fixed key, so their files are matched by the path
                    // on the phone. WeChat covers two databases.
                    eraser.AddRange(GetEraserDataByDevPath("MM.sqlite"));
                    eraser.AddRange(GetEraserDataByDevPath("fts_message.db"));
                    break;
                case PrivateCategory.Kik:
                    CurrentStep = WipePrivatedStep.Kik;
                    eraser.AddRange(GetEraserDataByDevPath("kik.sqlite"));                
                    break;
                case PrivateCategory.Line:
                    CurrentStep = WipePrivatedStep.Line;
                    eraser.AddRange(GetEraserDataByDevPath("Line.sqlite"));
                    break;
                case PrivateCategory.Viber:
                    CurrentStep = WipePrivatedStep.Viber;
                    eraser.AddRange(GetEraserDataByDevPath("Contacts.data"));
                    break;
                default:
                    CurrentStep = WipePrivatedStep.None;
                    break;
            }

            return eraser;
        }

        /// <summary>
        /// Matches every manifest record whose phone path contains the given name, ignoring case.
        /// One name can therefore match several files, or none. Any exception is logged, and
        /// whatever was collected before it is returned.
        /// </summary>
        private List<EraserData> GetEraserDataByDevPath(string devpath)
        {
            List<EraserData> erasers = new List<EraserData>();
            try
            {
                if (!string.IsNullOrEmpty(devpath) && Records != null && Records.Count >0)
                { 
                    foreach( KeyValuePair<string,MBFileRecord> pair in Records )
                    {
                        if(pair.Value.Path.ToLower().Contains(devpath.ToLower()))
                        {
                             erasers.Add(new EraserData(BackupPath, pair.Value));
                        }   
                    }
                }
            }
            catch (Exception e)
            {
                Loger.WriteLine("GetEraserDataByDevPath failed: " + devpath, e);
            }
            return erasers;      
        }




    }
}
