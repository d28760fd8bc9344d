/*
 * Reads BBM chat data from a BlackBerry 10 file tree copied to disk. It opens master.db and
 * bbgroups.db through SqliteHelper and turns their rows into ThreadRecord and SmsRecord objects,
 * with attachment files resolved to local paths. GetThreads joins two sources: groups from
 * bbgroups.db, built by GetGThreads, ParseToGroupSms and GetGroupImgAttach, and conversations from
 * master.db, built by GetNGThreads, ParseToSms and ParseToAttach. The VersionKind given to the
 * constructor picks the database folder, the SQL text for contacts and attachments, and how device
 * paths stored in rows map onto the copied tree. The constructor also reads defaultUserId, which
 * later decides message direction and draft ownership.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.BlackBerry;
using ZALRELIN.Device;
using System.Reflection;
namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Each instance is bound to one root path and one VersionKind; rootPath, dbDir and kind are
	/// set only in the constructor and never reassigned.
	/// </summary>
	public class BBMDB
	{
		#region private vars

		/// <summary>
		/// Top of the copied device tree; attachment and photo lookups under M\media and A\app are
		/// built relative to it.
		/// </summary>
		private string rootPath;
		/// <summary>
		/// Folder holding master.db and bbgroups.db; on V10_2 and V10_2_1 it is also the base for
		/// rebased attachment paths and the group photo folder.
		/// </summary>
		private string dbDir;
		private SqliteHelper masterHelper;
		private SqliteHelper groupHelper;
		/// <summary>
		/// Smallest UserId in the Users table, treated as the device owner; it stays 0 if that
		/// query gives nothing parseable.
		/// </summary>
		private int defaultUserId;
		/// <summary>
		/// Subfolder of dbDir that holds per-group photo folders on V10_2 and V10_2_1.
		/// </summary>
		private  const string PhotoDirName_10_2_0= "photos";
		private VersionKind kind;
		/// <summary>
		/// Returns every group record ordered by TableId; only GetRecods uses it.
		/// </summary>
		private readonly string GetAllBBGRecords = "SELECT * FROM BBGRecords ORDER by TableId";
		#endregion

		/// <summary>
		/// The folder choice runs before the helpers are built, because both database paths come
		/// from dbDir. The helpers are created whether or not the files exist.
		/// </summary>
		public BBMDB(string rootPath, VersionKind kind)
		{
			this.kind = kind;
			dbDir = Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\appdata\data");
			this.rootPath = rootPath;
			if (!Directory.Exists(dbDir))
			{
				dbDir = Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\appdata\data");
			}
			// V10_3_1 always uses the _startup_data folder, even when the appdata folder exists.
			if (!Directory.Exists(dbDir) || kind == VersionKind.V10_3_1)
			{
				dbDir = Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\_startup_data\data");
			}
			string dbPath = Path.Combine(dbDir, "master.db");
			string groupDbPath = Path.Combine(dbDir, "bbgroups.db");
			masterHelper = new SqliteHelper(dbPath);

			groupHelper = new SqliteHelper(groupDbPath);
			// Must run after masterHelper is assigned, since it queries the Users table in
			// master.db.
			GetCurDevUserId();
		}
		
		#region public methods

		/// <summary>
		/// Group threads come first in the list, followed by conversation threads in the order
		/// GetNGThreads produces them.
		/// </summary>
		public List<ThreadRecord> GetThreads()
		{
			List<ThreadRecord> l = new List<ThreadRecord>();
			l.AddRange(GetGThreads());
			l.AddRange(GetNGThreads());
			return l;
		}

		/// <summary>
		/// Returns the raw group records of all groups without conversion; BBGRecord.ToString gives
		/// a readable line for each.
		/// </summary>
		public List<BBGRecord> GetRecods()
		{
			return groupHelper.ExecuteDataList<BBGRecord>(GetAllBBGRecords);
		}
		#endregion

		#region private methods
		/// <summary>
		/// Builds one thread per Conversations row, newest first by MessageTimestamp. Each thread
		/// gets its participants, its converted messages and an optional draft, and is always
		/// marked fully read.
		/// </summary>
		private List<ThreadRecord> GetNGThreads()
		{
			List<ThreadRecord> ret = new List<ThreadRecord>();
			List<ThreadDBItem> items = QueryNGThreads();
			foreach (ThreadDBItem ti in items)
			{
				// The stored MessageCount is checked before any message is read, so a conversation
				// whose count is 0 is dropped even if it has a draft.
				if (ti.MessageCount == 0)
				{
					continue;
				}
				ThreadRecord tr = new ThreadRecord();
				tr.AllRead = true;
				tr.UnReadCount = 0;
				// Ends up holding the owner's pin when the owner is among the participants; the
				// draft uses it as its Number and otherwise gets an empty string.
				string number = string.Empty;
				// Conversation timestamps are in seconds, unlike group records, which are
				// converted as milliseconds.
				tr.Time = ConvertTimeStamp(ti.MessageTimestamp, false);
				tr.Id = ti.ConversationId;
				tr.AccountId = "BBM";
				List<ContactDBItem> tContacts = QueryNGContacts(tr.Id);
				tr.NameArray = new SmsContactName[tContacts.Count];
				List<string> numbers = new List<string>();
				List<SmsRecord> records;
				
				for (int i = 0; i < tContacts.Count; i++)
				{
					ContactDBItem cdi = tContacts[i];
					SmsContactName scn = new SmsContactName();
					scn.ContactId = cdi.userId;
					// A nickname wins over the display name when it is non-empty.
					scn.ContactName = string.IsNullOrEmpty(cdi.nickName) ? cdi.name : cdi.nickName;
					scn.Number = cdi.pin;
					//设置message thread DisplayName 属性
					if (!string.IsNullOrEmpty(tr.DisplayName))
					{
						// Names are joined with ", ", so participants named A and B give the
						// display name "A, B".
						tr.DisplayName += ", ";
					}
					tr.DisplayName += scn.ContactName;
					numbers.Add(scn.Number);
					tr.NameArray[i] = scn;
				
					// Detects the owner among the participants by comparing with the smallest
					// UserId read at construction.
					if (defaultUserId == cdi.userId)
					{
						number = cdi.pin;
					}
				}
	
				tr.Numbers = numbers.ToArray();
				//获取短信记录
				List<NGSMSDBItem> sms = QueryNGSmses(tr.Id);
				records = new List<SmsRecord>();
				// Messages arrive ordered by Timestamp, so the Snippet kept after the loop comes
				// from the last message with non-empty content.
				foreach (NGSMSDBItem gsms in sms)
				{
					//短信记录转为基本短信记录
					SmsRecord sr = ParseToSms(gsms);
					// A null result comes from a filtered message type or a conversion error; such
					// messages are neither stored nor counted.
					if (sr == null)
					{
						continue;
					}
					records.Add(sr);
					//添加到thread 中，包括id，snippet 两个属性
					if (tr.Ids == null)
					{
						tr.Ids = new List<int>();
					}
					tr.Ids.Add(sr.Id);
					//V5 4.00 预览时为最后一条短信
					if (!string.IsNullOrEmpty(sr.Content))
					{
						tr.Snippet = sr.Content;
					}

				}
				// The draft is appended after the real messages and replaces the Snippet, so a
				// thread with a draft previews the draft text.
				if (!string.IsNullOrEmpty(ti.DraftMessage))
				{
					//草稿
					SmsRecord draft = new SmsRecord();
					draft.SmsType = SmsType.SMS;
					draft.Content = ti.DraftMessage;
					// The draft gets a synthetic id: conversation 7 gives draft id 100007.
					draft.Id = 100000 + tr.Id;
					draft.SendState = SmsSendState.Draft;
					draft.ThreadId = tr.Id;
					// The draft has no time of its own and takes the thread time.
					draft.Time = tr.Time;
					draft.Number = number;
					draft.ContactId = defaultUserId.ToString();
					tr.Snippet = draft.Content;
					records.Add(draft);

				}

				// Recomputed from the records actually kept, including any draft, so it can differ
				// from the stored MessageCount.
				tr.MessageCount = records.Count;
				tr.Items = records.ToArray();
				ret.Add(tr);
			}
			return ret;
		}
		/// <summary>
		/// 根据新版数据库中 NGSMSDBItem 转到 SmsRecord ,包括短信信息与联系人信息。
		/// </summary>
		/// <param name="oldSms"></param>
		/// <returns></returns>
		private SmsRecord ParseToSms(NGSMSDBItem oldSms)
		{
			if ((oldSms.Type >= 5))
			{
				//过滤安全消息等不显示的消息。
				return null;
			}
			// Any exception is written to Trace and the method returns null, so GetNGThreads drops
			// the message.
			try
			{
				SmsRecord smsItem = new SmsRecord(); //要返回的短信
				smsItem.Id = oldSms.msgId;
				smsItem.Time = ConvertTimeStamp(oldSms.Timestamp, false);
				smsItem.ThreadId = oldSms.threadId;
				smsItem.Locked = false;
				smsItem.Subject = string.Empty;
				smsItem.Read = true;
				smsItem.SendState = SmsSendState.Inbox;
				//联系人寻找
				ContactDBItem tContact = null;
				// V10_2 and V10_2_1 look up the sender through Users joined to UserPins. Other
				// kinds read Pin from Users and skip users without one. Both queries map
				// ParticipantId to a UserId through Participants.
				if(kind == VersionKind.V10_2 || kind == VersionKind.V10_2_1)
				{
					tContact = masterHelper.ExecuteDataItem<ContactDBItem>(GetUserId_10_2_0,
					new SQLiteParameter("@id", oldSms.participantid));
				}
				else
				{
					tContact = masterHelper.ExecuteDataItem<ContactDBItem>(GetUserId_10_3_0,
					new SQLiteParameter("@id", oldSms.participantid));
				}
				// With no matching contact, ContactId and Number are left unset.
				if (tContact != null)
				{
					smsItem.ContactId = tContact.userId.ToString();
					smsItem.Number = tContact.pin;
				}
				// Only isInbound equal to 1 counts as received; any other value, including the
				// default -1, marks the message as Sent and overrides the Inbox set above.
				if(oldSms.isInbound==1)
				{
					smsItem.SendState = SmsSendState.Inbox;
				}
				else
				{
					smsItem.SendState = SmsSendState.Sent;
				}
				//1020 attach text还在 content，但没文件
				smsItem.Content = oldSms.Content;

				// A value of -1 in both ids means no attachment. When a picture id is present it
				// wins: it is mapped through PictureTransfers.SmallFileTransferId to a
				// FileTransfers id.
				if(oldSms.imgAttachId != -1 ||  oldSms.fileAttachId != -1)
				{
					int transItemId = oldSms.fileAttachId;
					//照片、视频
					if(oldSms.imgAttachId != -1)
					{
						transItemId = Convert.ToInt32(masterHelper.ExecuteScalar(GetFileTransItemId, new
						SQLiteParameter("@id", oldSms.imgAttachId)));
					}
					// On V10_2 the attachment query is also narrowed by conversation and
					// participant; other kinds match on the transfer id alone.
					List<AttachDBItem> attachs = QueryNGAttach(oldSms.threadId, oldSms.participantid, transItemId);
					if (attachs != null && attachs.Count > 0)
					{
						List<BB10SmsAttachRecord> items = new List<BB10SmsAttachRecord>();
						foreach (AttachDBItem adi in attachs)
						{
							BB10SmsAttachRecord sar = ParseToAttach(adi, smsItem.Time);
							if (sar != null)
							{
								items.Add(sar);
							}
							// Outside V10_2, empty message text is filled from the first
							// attachment whose Description is non-empty; after that the content is
							// no longer empty and stays unchanged.
							if (kind != VersionKind.V10_2 && string.IsNullOrEmpty(smsItem.Content))
							{
								smsItem.Content = adi.Description;
							}
						}
						smsItem.Attachments = items.ToArray();
						// The message is MMS only if at least one attachment resolved to an
						// existing file; otherwise it stays SMS with an empty Attachments array.
						smsItem.SmsType = items.Count> 0? SmsType.MMS:SmsType.SMS;
					}
					else
					{
						smsItem.SmsType = SmsType.SMS;
					}
				}
				else
				{
					smsItem.SmsType = SmsType.SMS;
				}
				return smsItem;
			}
			catch(Exception ex)
			{
				Trace.WriteLine("<MT_BB> BBMDB ParseToSms Error: " + ex.Message);
			}
			return null;
		}
		/// <summary>
		/// Converts one FileTransfers row into an attachment whose Path points to a file in the
		/// copied tree. It returns null when no file is found or when anything throws, and
		/// ownerTime serves as both added and modified time.
		/// </summary>
		private BB10SmsAttachRecord ParseToAttach(AttachDBItem oldAttach, DateTime ownerTime)
		{
			try
			{
				BB10SmsAttachRecord attach = new BB10SmsAttachRecord();
				attach.AddedTime = attach.ModifiedTime = ownerTime;
				attach.Thumbnail = null;
				// The suggested file name is preferred for name, extension and title; the device
				// path's file name is the fallback.
				if(string.IsNullOrEmpty(oldAttach.name))
				{
					attach.Extension = Path.GetExtension(oldAttach.Path);
					attach.FileName = Path.GetFileName(oldAttach.Path);
					attach.Title = Path.GetFileNameWithoutExtension(oldAttach.Path);
				}
				else
				{
					attach.Extension = Path.GetExtension(oldAttach.name);
					attach.FileName = Path.GetFileName(oldAttach.name);
					attach.Title = Path.GetFileNameWithoutExtension(oldAttach.name);
				}
				attach.StoreMedium = StoreMedium.BB;
				attach.Id = oldAttach.attachId;
				attach.MimeType = attach.Type = oldAttach.ContentType;
				attach.MediaType = GetAttachType(oldAttach.ContentType);
				// V10_2 and V10_2_1 know two device locations. Every other kind goes through the
				// else branch, which knows three.
				if(kind == VersionKind.V10_2 || kind == VersionKind.V10_2_1)
				{
					//路径转换
					string attachPath = string.Empty;
					// The app data prefix is stripped and the rest is rebased onto dbDir; for
					// example a path ending "data/tmp/x.jpg" becomes dbDir\tmp\x.jpg.
					if (oldAttach.Path.Contains("/accounts/1000/appdata/sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag/data/"))
					{
						attachPath = oldAttach.Path.Replace("/accounts/1000/appdata/sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag/data/", "");
						attachPath = attachPath.Replace('/', '\\');
						attachPath = Path.Combine(dbDir, attachPath);
					}
					else if (oldAttach.Path.Contains("/accounts/1000/shared/"))
					{
						// The first folder after the shared prefix picks a subfolder of M\media:
						// "/accounts/1000/shared/camera/a/b.jpg" searches M\media\camera for
						// "b.jpg". A path with no further slash makes Substring throw, and the
						// catch then returns null.
						string dirname = oldAttach.Path.Replace("/accounts/1000/shared/", "");
						dirname = dirname.Substring(0, dirname.IndexOf("/"));

						attachPath = Path.Combine(rootPath, @"M\media");
						attachPath = Path.Combine(attachPath, dirname);
						attachPath = BlackBerry10Utils.FindFile(attachPath, Path.GetFileName(oldAttach.Path));
					}
					else
					{
						Trace.WriteLine("<MT_BB> Get 1020 Attach Path , unknown path: " + oldAttach.Path);
					}
					// The found file is copied beside itself under the attachment's FileName,
					// overwriting any earlier copy, so the returned path carries the suggested
					// name.
					if (File.Exists(attachPath))
					{
						string tAttach = Path.Combine(Path.GetDirectoryName(attachPath), attach.FileName);
						if (attachPath != tAttach)
						{
							File.Copy(attachPath, tAttach, true);
							attach.Path = tAttach;
						}
						else
						{
							attach.Path = attachPath;
						}
						// Size comes from the database TotalSize, not from the file on disk.
						attach.Size = oldAttach.TotalSize;
						return attach;
					}
				}
				else
				{
					// Only the file name of the device path is used in these branches; the folders
					// searched are fixed per location.
					string fileName = Path.GetFileName(oldAttach.Path);
					string pathName = string.Empty;
					if (oldAttach.Path.Contains("/accounts/1000/shared/"))
					{
						string dirname = oldAttach.Path.Replace("/accounts/1000/shared/", "");
						dirname = dirname.Substring(0, dirname.IndexOf("/"));

						pathName = Path.Combine(rootPath, @"M\media");
						pathName = Path.Combine(pathName, dirname);
						pathName = BlackBerry10Utils.FindFile(pathName, fileName);
					}else if(oldAttach.Path.Contains("/accounts/1000/appdata/sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag/data/tmp/transfer/"))
					{
						// Transfer files are always searched under the appdata folder, even when
						// dbDir points to _startup_data.
						pathName = BlackBerry10Utils.FindFile(Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\appdata\data\tmp\transfer"), fileName);
					}
					else if (oldAttach.Path.Contains("/accounts/1000/sharewith/bbmDataConsumers/sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag/files") ||
						oldAttach.Path.Contains("/accounts/1000/_startup_data/sharewith/bbmDataConsumers/sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag/files/"))
					{
						// If the file exists here, it is copied to the attachment's FileName in
						// the same folder, as in the branch above; if it does not exist, pathName
						// stays empty.
						string rootDir = Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\sharewith\bbmDataConsumers\files");
						string tFileName = Path.Combine(rootDir, fileName);
						if (File.Exists(tFileName))
						{
							pathName = Path.Combine(rootDir, attach.FileName);
							if (tFileName != pathName)
							{
								File.Copy(tFileName, pathName, true);
							}
						}
					}
					else
					{
						Trace.WriteLine("<MT_BB> Get 1030 Attach Path , unknown path: " + oldAttach.Path);
					}
					// An unknown prefix or a missing file leaves pathName empty or pointing to
					// nothing; File.Exists then fails and the method returns null.
					if (File.Exists(pathName))
					{
						attach.Path = pathName;
						attach.Size = oldAttach.TotalSize;
						return attach;
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("<MT_BB> ParseToAttach BBMDB Error: " + ex.Message);
			}
			return null;
		}

		private static string GetContactPinList_10_2_0 = "SELECT DISTINCT PinAuthor FROM BBGRecords WHERE GroupId = @id";
		private static string GetGroups_10_2_0 = "SELECT * FROM Groups";
		/// <summary>
		/// Picks rows from the group's message table plus every row with TableId 106, in Time
		/// order; ParseToGroupSms treats the 106 rows as photo entries.
		/// </summary>
		private static string GetTextMsgByGroupId_10_2_0 = "SELECT rowid, GroupId, TableId, Time, TimeReceived, PinAuthor, Key, Value FROM BBGRecords WHERE (TableId = @tableId OR TableId = 106) AND GroupId = @id ORDER BY Time";
		private static string GetTableIdByGroupId_10_2_0 = "SELECT TableId FROM BBGTableIndex WHERE Name LIKE 'IM:%' AND GroupId=@id";
		/// <summary>
		/// Builds one thread per Groups row. Member pins come from distinct record authors and are
		/// matched against the full contact list. Messages come from the group's IM table and photo
		/// rows, and Time is taken from the last kept message.
		/// </summary>
		private List<ThreadRecord> GetGThreads()
		{
			List<GroupDBItem> groups = QueryGroups();
			List<ThreadRecord> ret = new List<ThreadRecord>();
			int tTableId = 0;
			foreach (GroupDBItem gi in groups)
			{
				ThreadRecord tr = new ThreadRecord();
				tr.Id = gi.Id;
				tr.DisplayName = gi.DisplayName;
				tr.AllRead = true;
				tr.UnReadCount = 0;

				tr.AccountId = "BBM";
				List<string> ownerPins = new List<string>();
				// Members are every distinct PinAuthor that ever wrote a record in the group, not
				// a stored member list.
				foreach (DataRow dr in groupHelper.ExecuteDataTable(GetContactPinList_10_2_0,
					new SQLiteParameter("@id", tr.Id)).Rows)
				{
					ownerPins.Add(dr["PinAuthor"].ToString());
				}

				// The whole contact list is read again for each group and is also passed to
				// ParseToGroupSms to resolve senders.
				List<ContactDBItem> tContacts = QueryContacts();
				// Both arrays are sized by the pin count; pins with no matching contact leave
				// trailing null entries.
				tr.NameArray = new SmsContactName[ownerPins.Count];
				tr.Numbers = new string[ownerPins.Count];

				int numIndex = 0;
				foreach (ContactDBItem cdi in tContacts)
				{
					if (ownerPins.Contains(cdi.pin))
					{
						SmsContactName nameItem = new SmsContactName();
						nameItem.Number = cdi.pin;
						nameItem.ContactId = cdi.userId;
						nameItem.ContactName = string.IsNullOrEmpty(cdi.nickName) ? cdi.name : cdi.nickName;
						tr.NameArray[numIndex] = nameItem;
						tr.Numbers[numIndex] = nameItem.Number;
						numIndex++;
					}
				}

				tTableId = Convert.ToInt32(groupHelper.ExecuteScalar(GetTableIdByGroupId_10_2_0, new SQLiteParameter("@id", tr.Id)));
				List<GSmsDBItem> gsmsItems = QueryGSmsList(tr.Id, tTableId);
				List<SmsRecord> recordList = new List<SmsRecord>();
				foreach (GSmsDBItem oldItem in gsmsItems)
				{
					SmsRecord smsItem = ParseToGroupSms(oldItem, tContacts);
					
					if (smsItem != null)
					{
						recordList.Add(smsItem);
						if (tr.Ids == null)
						{
							tr.Ids = new List<int>();
						}
						tr.Ids.Add(smsItem.Id);

						if (!string.IsNullOrEmpty(smsItem.Content))
						{
							tr.Snippet = smsItem.Content;
						}
						
					}
				}

				tr.Items = recordList.ToArray();
				// Records are in Time order, so the last one gives the thread time; a group with
				// no kept records keeps the default Time.
				if(recordList.Count > 0)
				{
					tr.Time = recordList[recordList.Count - 1].Time;
				}
				tr.MessageCount = recordList.Count;
				ret.Add(tr);
			}
			return ret;
		}
		/// <summary>
		/// Keeps a record only if its Key ends with "/" plus its author pin, such as Key "k/P1"
		/// with author "P1", or if it is a TableId 106 photo row; everything else returns null.
		/// </summary>
		private SmsRecord ParseToGroupSms(GSmsDBItem oldSms, List<ContactDBItem> contacts)
		{
			if (!oldSms.Key.EndsWith("/" + oldSms.PinAuthor) && oldSms.TableId != 106)
			{
				return null;
			}
			try
			{
				SmsRecord smsItem = new SmsRecord(); //要返回的短信
				smsItem.Id = oldSms.rowid;
				smsItem.Locked = false;
				smsItem.Read = true;
				smsItem.Subject = string.Empty;
				smsItem.ThreadId = oldSms.GroupId;
				smsItem.Number = oldSms.PinAuthor;
				// Group record times are in milliseconds, unlike conversation messages.
				smsItem.Time = ConvertTimeStamp(oldSms.Time, true);
				//解决9642
				string content = Encoding.UTF8.GetString(oldSms.Value);
				// A leading byte of value 4 is dropped before decoding: bytes 4, 'h', 'i' become
				// "hi". Any other value is decoded whole.
				if (oldSms.Value.Length != 0 && oldSms.Value[0] == 4)
				{
					byte[] tValue = new byte[oldSms.Value.Length - 1];
					Array.Copy(oldSms.Value, 1, tValue, 0, tValue.Length);
					content = Encoding.UTF8.GetString(tValue);
				}
				smsItem.Content = content;
				// Photo rows need a file in the group photo folder named after the Key; without
				// one the whole message is dropped.
				if (oldSms.TableId == 106)
				{
					//群照片
					string path = GetGroupImgAttach(oldSms.GroupId, oldSms.Key);
					if(string.IsNullOrEmpty(path))
					{
						return null;
					}
					BB10SmsAttachRecord attach = new BB10SmsAttachRecord();
					attach.AddedTime = attach.ModifiedTime = smsItem.Time;
					attach.Extension = Path.GetExtension(path);
					attach.FileName = Path.GetFileName(path);
					attach.Id = smsItem.Id;
					attach.MediaType = MediaType.Picture;
					attach.Path = path;
					// Unlike ParseToAttach, the size is read from the file on disk.
					attach.Size = new FileInfo(path).Length;
					attach.StoreMedium = StoreMedium.BB;
					attach.Thumbnail = null;
					attach.Title = Path.GetFileNameWithoutExtension(path);
					smsItem.Attachments = new BB10SmsAttachRecord[] { attach };
					smsItem.SmsType = SmsType.MMS;
				}
				else
				{
					smsItem.SmsType = SmsType.SMS;
				}
				// The sender is matched by pin. The owner's UserId means Sent and anyone else
				// means Inbox; with no match, ContactId and SendState keep their defaults.
				ContactDBItem findItem = contacts.Find(delegate(ContactDBItem a) { return a.pin == smsItem.Number; });
				if (findItem != null)
				{
					smsItem.ContactId = findItem.userId.ToString();
					if (findItem.userId == defaultUserId)
					{
						smsItem.SendState = SmsSendState.Sent;
					}
					else
					{
						smsItem.SendState = SmsSendState.Inbox;
					}
				}
				return smsItem;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("<MT_BB> ParseToGroupSms BBMDB Error: " + ex.Message);
			}
			return null;

		}

		/// <summary>
		/// Looks in the group's photo folder, chosen by kind and named by threadId, for a file
		/// whose name without extension equals key: key "k1" matches "k1.jpg". It returns the first
		/// match, or an empty string if there is no folder or no match.
		/// </summary>
		private string GetGroupImgAttach(int threadId, string key)
		{
			string storeDir = string.Empty;
			if (kind == VersionKind.V10_2 || kind == VersionKind.V10_2_1)
			{
				storeDir = Path.Combine(dbDir, PhotoDirName_10_2_0);
				storeDir = Path.Combine(storeDir, threadId.ToString());
			}
			else
			{
				storeDir = Path.Combine(rootPath, @"A\app\sys.bbm.gYABgLOJBR2Vz7FzS.kdgJchuag\sharewith\bbmDataConsumers\bbgroups\photos");
				storeDir = Path.Combine(storeDir, threadId.ToString());
			}
			if (Directory.Exists(storeDir))
			{
				DirectoryInfo di = new DirectoryInfo(storeDir);
				// Only the top level is searched, and file order is not guaranteed, so with both
				// "k1.jpg" and "k1.png" either may be returned.
				FileInfo[] fis = di.GetFiles("*", SearchOption.TopDirectoryOnly);
				foreach(FileInfo fi in fis)
				{
					if(Path.GetFileNameWithoutExtension(fi.Name) == key)
					{
						return fi.FullName;
					}
				}
			}
			return string.Empty;
		}
		#endregion

		#region private query
		private List<GroupDBItem> QueryGroups()
		{
			return groupHelper.ExecuteDataList<GroupDBItem>(GetGroups_10_2_0);
		}
		/// <summary>
		/// On V10_2 and V10_2_1 the LEFT JOIN keeps users without a pin row and gives one row per
		/// pin. Other kinds return only users whose Pin is not null.
		/// </summary>
		private List<ContactDBItem> QueryContacts()
		{
			if(kind == VersionKind.V10_2 || kind == VersionKind.V10_2_1)
			{
				return masterHelper.ExecuteDataList<ContactDBItem>(GetALLContacts_10_2_0);
			}
			return masterHelper.ExecuteDataList<ContactDBItem>(GetAllContacts_10_3_0);
		}
		private List<GSmsDBItem> QueryGSmsList(int groupId, int tableId)
		{
			List<SQLiteParameter> pLists = new List<SQLiteParameter>();
			pLists.Add(new SQLiteParameter("@tableId", tableId));
			pLists.Add(new SQLiteParameter("@id", groupId));
			return groupHelper.ExecuteDataList<GSmsDBItem>(GetTextMsgByGroupId_10_2_0, pLists.ToArray());
		}
		/// <summary>
		/// Receives Id and DisplayName from each Groups row read by QueryGroups.
		/// </summary>
		private class GroupDBItem
		{
			[Obfuscation]
			public int Id = -1;
			[Obfuscation]
			public string DisplayName = String.Empty;
		}
		/// <summary>
		/// Fields match the columns selected by GetTextMsgByGroupId_10_2_0, including rowid. Value
		/// starts as an empty array, which ParseToGroupSms checks by length before reading its
		/// first byte.
		/// </summary>
		private class GSmsDBItem
		{
			public int rowid = -1;
			[Obfuscation]
			public int TableId = -1;
			[Obfuscation]
			public int GroupId = -1;
			[Obfuscation]
			public long Time = -1;
			[Obfuscation]
			public long TimeReceived = -1;
			[Obfuscation]
			public string PinAuthor = String.Empty;
			[Obfuscation]
			public string Key = String.Empty;
			[Obfuscation]
			public byte[] Value = new byte[0];

		}
		/// <summary>
		/// Public row type returned by GetRecods, with the BBGRecords columns listed here.
		/// </summary>
		public class BBGRecord
		{
			[Obfuscation]
			public int GroupId;
			[Obfuscation]
			public int TableId;
			[Obfuscation]
			public long Time;
			[Obfuscation]
			public long TimeReceived;
			[Obfuscation]
			public int Deleted;
			[Obfuscation]
			public string PinAuthor;
			[Obfuscation]
			public string PinCreator;
			[Obfuscation]
			public string Key;
			[Obfuscation]
			public byte[] Value;

			/// <summary>
			/// Formats a record as group, table, key and text; group 3, table 5 and key "k" give
			/// "3_5_Keyk_Value:" followed by the text.
			/// </summary>
			public override string ToString()
			{
				string text = string.Empty;
				try
				{
					// A null Value throws here and leaves text empty. Non-empty data that fails to
					// decode is shown as a fixed placeholder text instead.
					text = Encoding.UTF8.GetString(Value);
				}
				catch
				{
					if (Value != null && Value.Length != 0)
					{
						text = "有数据但解不出来";
					}
				}
				return string.Format("{0}_{1}_Key{2}_Value:{3}", GroupId, TableId, Key, text);
			}
		}

		#endregion

		#region Common Private Query Method
		/// <summary>
		/// The LEFT JOIN keeps users with no UserPins row, whose pin then comes back null. The
		/// aliases match ContactDBItem's field names.
		/// </summary>
		private static string GetALLContacts_10_2_0 = "SELECT a.UserId as userId, a.DisplayName as name, a.Nickname as nickName, a.EmailAddress as email, b.Pin as pin FROM Users a LEFT JOIN UserPins b ON a.UserId=b.userId";
		/// <summary>
		/// Appends a WHERE clause, so it relies on the base query having none.
		/// </summary>
		private static string GetContactsByThreadId_10_2_0 =GetALLContacts_10_2_0 + " WHERE a.UserId in (SELECT UserId FROM Participants WHERE ConversationId = @id)";

		//私聊
		private static string GetALLThread_10_2_0 = "SELECT * FROM Conversations ORDER BY MessageTimestamp DESC";
		/// <summary>
		/// Aliases such as msgId, threadId, participantid, fileAttachId and imgAttachId match
		/// NGSMSDBItem's field names.
		/// </summary>
		private static string GetAllSMS_10_2_0 = "SELECT TextMessageId as msgId, Ordinal as ordinal, PacketId as packetId, " +
			"ConversationId as threadId, ParticipantId as participantid, Type, IsInbound, State, " +
						 "Content, FileTransferId as fileAttachId, PictureTransferId as imgAttachId, Timestamp FROM TextMessages " ;
		private static string GetSmsByThreadId_10_2_0 = GetAllSMS_10_2_0 + " WHERE ConversationId = @id ORDER BY Timestamp";
		
		//私聊附件表 10.2.0
		private static string GetUserId_10_2_0 = GetALLContacts_10_2_0 + " WHERE a.UserId = (SELECT UserId FROM Participants WHERE ParticipantId = @id)";
		/// <summary>
		/// Aliases match AttachDBItem's field names; SuggestedFilename becomes name, which
		/// ParseToAttach prefers over Path.
		/// </summary>
		private static string GetFileAttachments_10_2_0 = "SELECT FileTransferId as attachId, Description, ConversationId as threadId, UserId, " +
							  "Incoming, State, Path, ContentType, SuggestedFilename as name, TotalSize FROM FileTransfers";
		private static string GetFileTransItemId = "SELECT SmallFileTransferId FROM PictureTransfers WHERE PictureTransferId = @id";
		private static string GetAttachById_10_2_0 = GetFileAttachments_10_2_0 + " WHERE ConversationId = @threadId AND ParticipantId = @participantId AND FileTransferId=@id";
		private static string GetAttachById_10_3_0 = GetFileAttachments_10_2_0+ " WHERE FileTransferId=@id";




		/// <summary>
		/// Already ends in a WHERE clause, so the derived queries below extend it with AND.
		/// </summary>
		private static string GetAllContacts_10_3_0 = "SELECT UserId as userId, DisplayName as name, Nickname as nickName,EmailAddress as email, Pin as pin FROM Users WHERE Pin is not null";
		private static string GetContactsByThreadId_10_3_0 = GetAllContacts_10_3_0 + " AND UserId in (SELECT UserId FROM Participants WHERE ConversationId = @id)";
		private static string GetUserId_10_3_0 = GetAllContacts_10_3_0 + " AND UserId = (SELECT UserId FROM Participants WHERE ParticipantId = @id)";

		/// <summary>
		/// Conversations come newest first, which sets the order of conversation threads from
		/// GetThreads.
		/// </summary>
		private List<ThreadDBItem> QueryNGThreads()
		{
			return masterHelper.ExecuteDataList<ThreadDBItem>(GetALLThread_10_2_0);
		}
		private List<NGSMSDBItem> QueryNGSmses(int threadId)
		{
			return masterHelper.ExecuteDataList<NGSMSDBItem>(GetSmsByThreadId_10_2_0, 
				new SQLiteParameter("@id", threadId));
		}

		private List<ContactDBItem> QueryNGContacts(int threadId)
		{
			if(kind == VersionKind.V10_2 || kind == VersionKind.V10_2_1)
			{
				return masterHelper.ExecuteDataList<ContactDBItem>(GetContactsByThreadId_10_2_0, 
					new SQLiteParameter("@id", threadId));
			}
			return masterHelper.ExecuteDataList<ContactDBItem>(GetContactsByThreadId_10_3_0,
					new SQLiteParameter("@id", threadId));
		}

		private List<AttachDBItem> QueryNGAttach(int threadId, int participantId,int attachId)
		{
			//主要解决10.3.X 下同一附件多个附件信息问题。（单views问题。）
			List<SQLiteParameter> pLists = new List<SQLiteParameter>();
			pLists.Add(new SQLiteParameter("@id", attachId));
			if(kind == VersionKind.V10_2)
			{
				pLists.Add(new SQLiteParameter("@threadId", threadId));
				pLists.Add(new SQLiteParameter("@participantId", participantId));
				return masterHelper.ExecuteDataList<AttachDBItem>(GetAttachById_10_2_0, pLists.ToArray());
			}
			return masterHelper.ExecuteDataList<AttachDBItem>(GetAttachById_10_3_0, pLists.ToArray());
		}





		#region item classes
		/// <summary>
		/// Filled from the contact queries, whose aliases match these field names. pin can be null
		/// on V10_2 when a user has no UserPins row.
		/// </summary>
		private class ContactDBItem
		{
			[Obfuscation]
			public int userId = -1;
			[Obfuscation]
			public string name = string.Empty;
			[Obfuscation]
			public string nickName = string.Empty;
			[Obfuscation]
			public string email = string.Empty;
			[Obfuscation]
			public string pin = string.Empty;
		}
		/// <summary>
		/// Filled from SELECT * on Conversations; this class reads only ConversationId,
		/// DraftMessage, MessageTimestamp and MessageCount.
		/// </summary>
		private class ThreadDBItem
		{
			[Obfuscation]
			public int ConversationId = -1;
			[Obfuscation]
			public string UriId = string.Empty;
			[Obfuscation]
			public string ExternalId = string.Empty;
			[Obfuscation]
			public int OwnerId = -1;
			[Obfuscation]
			public int IsPrivate = -1;
			[Obfuscation]
			public int InvitorId = -1;
			[Obfuscation]
			public string Subject = string.Empty;
			[Obfuscation]
			public int IsConference = -1;
			[Obfuscation]
			public string DraftMessage = string.Empty;
			[Obfuscation]
			public long MessageTimestamp = -1;
			[Obfuscation]
			public long Timestamp = -1;
			[Obfuscation]
			public int MessageCount = -1;
		}
		private class AttachDBItem
		{
			[Obfuscation]
			public int attachId = -1;
			[Obfuscation]
			public int threadId = -1;
			[Obfuscation]
			public int UserId = -1;
			[Obfuscation]
			public int Incoming = -1;
			[Obfuscation]
			public int State = -1;
			[Obfuscation]
			public string Path = string.Empty;
			[Obfuscation]
			public string ContentType = string.Empty;
			[Obfuscation]
			public string name = string.Empty;
			[Obfuscation]
			public long TotalSize = -1;
			[Obfuscation]
			public string Description = string.Empty;
		}
		/// <summary>
		/// ParseToSms treats -1 in fileAttachId and imgAttachId as no attachment, and Type 5 or
		/// above as a message to skip.
		/// </summary>
		private class NGSMSDBItem
		{
			[Obfuscation]
			public int msgId = -1;
			[Obfuscation]
			public int ordinal = -1;
			[Obfuscation]
			public int packetId = -1;
			[Obfuscation]
			public int threadId = -1;
			[Obfuscation]
			public int participantid = -1;
			[Obfuscation]
			public int isInbound = -1;
			[Obfuscation]
			public long Timestamp = -1;
			[Obfuscation]
			public string Content = string.Empty;
			[Obfuscation]
			public int fileAttachId = -1;
			[Obfuscation]
			public int imgAttachId = -1;
			[Obfuscation]
			public int Type = -1;
			[Obfuscation]
			public int State = -1;
			
		}

		#endregion

		#endregion
		#region Plug functions:公共方法
		/// <summary>
		/// Adds the value to the Unix epoch in UTC and converts the result to local time; 90 as
		/// seconds and 90000 as milliseconds give the same instant.
		/// </summary>
		private DateTime ConvertTimeStamp(long timeStamp, bool isMillisecond)
		{
			DateTime ret = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			if (isMillisecond)
			{
				return ret.AddMilliseconds(timeStamp).ToLocalTime();
			}
			return ret.AddSeconds(timeStamp).ToLocalTime();
		}

		private void GetCurDevUserId()
		{
			// TryParse sets defaultUserId to 0 when the result is empty or not a number, so an
			// empty Users table leaves the owner id at 0.
			int.TryParse(masterHelper.ExecuteStringScalar("SELECT MIN(UserId) FROM Users"), out this.defaultUserId);
		}
		/// <summary>
		/// The audio, image and video checks are case-insensitive substring tests, so "IMAGE/JPEG"
		/// gives Picture. The text types need an exact, case-sensitive match, so "Text/Plain" falls
		/// through to Unknown.
		/// </summary>
		private MediaType GetAttachType(string type)
		{
			if (string.IsNullOrEmpty(type))
			{
				return MediaType.Unknown;
			}
			if (type.ToLower().Contains("audio/"))
			{
				return MediaType.Music;
			}
			if (type.ToLower().Contains("image/"))
			{
				return MediaType.Picture;
			}
			if (type.ToLower().Contains("video/"))
			{
				return MediaType.Video;
			}
			switch (type)
			{
				case "text/plain":
					return MediaType.Document;
				case "text/x-vcard":
					return MediaType.Vcard;
				case "text/x-vcalendar":
				case "application/bb.location":
				default:
					return MediaType.Unknown;
			}
		}
		#endregion
	}
}
