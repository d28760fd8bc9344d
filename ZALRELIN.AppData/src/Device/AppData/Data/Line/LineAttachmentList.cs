/*
 * Keeps the attachments of one LineMsgItem in memory. Attachments arrive in two ways: as ready
 * LineAttachment objects built by the loader, or as new records made from a title, file name, MIME
 * type and media type. Both ways go through the same duplicate check. Lookup is by index or by
 * record id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineAttachmentList : ILineAttachmentList {
		private readonly LineMsgItem owner;
		private readonly List<LineAttachment> list = new List<LineAttachment>();

		internal LineAttachmentList(LineMsgItem owner) {
			this.owner = owner;
		}

		#region ILineAttachmentList 成员

		/// <summary>
		/// List.Contains finds an item already held, and that item is then skipped, so adding the
		/// same attachment twice leaves one entry.
		/// </summary>
		public void Add(LineAttachment item) {
			if (!list.Contains(item)) {
				list.Add(item);
			}
		}

		/// <summary>
		/// Creates a fresh record, fills it through From, and wraps it with this list's owner
		/// message before adding it.
		/// </summary>
		public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType) {
			Base.BaseLineAttachmentRecord record = new ZALRELIN.Device.Base.BaseLineAttachmentRecord();
			record.From(title, fileName, mimeType, mediaType);
			LineAttachment attachment = new LineAttachment(owner, record);
			Add(attachment);
			return attachment;
		}

		/// <summary>
		/// Compares with object.Equals against the boxed int Id, so only an int id can match: a
		/// boxed long 5 does not find an attachment whose Id is 5. Returns null when nothing
		/// matches.
		/// </summary>
		public IAttachment Find(object id) {
			for (int i = 0; i < list.Count; i++) {
				if (object.Equals(list[i].Id, id)) {
					return list[i];
				}
			}
			return null;
		}

		#endregion

		#region ICollection 成员

		public void Clear() {
			list.Clear();
		}

		public bool Remove(IAttachment item) {
			return list.Remove(item as LineAttachment);
		}

		public void RemoveAt(int index) {
			list.RemoveAt(index);
		}

		public IAttachment this[int index] {
			get { return list[index]; }
		}

		public void CopyTo(Array array, int index) {
			((ICollection)list).CopyTo(array, index);
		}

		public int Count {
			get { return list.Count; }
		}

		public bool IsSynchronized {
			get { return true; }
		}

		public object SyncRoot {
			get { return list; }
		}

		#endregion

		#region IEnumerable 成员

		public IEnumerator GetEnumerator() {
			return list.GetEnumerator();
		}

		#endregion

		#region IDataItemList 成员

		public event DataItemChangeEventHandler ItemChanged;
		public event DataItemChangeEventHandler ItemChanging;
		public event DataItemCommitEventHandler ItemCommited;
		public event DataItemCommitEventHandler ItemCommiting;

		public bool Modified {
			get { throw new NotImplementedException(); }
		}

		public void RejectChanges() {
			throw new NotImplementedException();
		}

		#endregion

		#region IDisposable 成员

		public void Dispose() {
			list.Clear();
		}

		#endregion
	}
}
