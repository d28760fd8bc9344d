/*
 * Represents one Line message read into a LineThread. It holds its own attachment list and reports
 * its thread's UID. The concrete Attachments hides the base member, and explicit interface members
 * hand out the same list and the base values through IMsgItem and IMsgItem2.
 */
using ZALRELIN;
using ZALRELIN.Device;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineMsgItem : Base.BaseMsgItem<Base.BaseLineMessageRecord>, ILineMsgItem {
		private readonly LineThread owner;
		private readonly LineAttachmentList attachments;

		internal LineMsgItem(LineThread owner, Base.BaseLineMessageRecord record)
			: base(record) {
			this.owner = owner;
			this.attachments = new LineAttachmentList(this);
		}

		public int Id {
			get { return Record.id; }
		}

		public string ThreadUID {
			get { return owner.UID; }
		}

		public new LineAttachmentList Attachments {
			get { return attachments; }
		}

		IAttachmentList IMsgItem.Attachments {
			get { return attachments; }
		}

		public void Dispose() {
			attachments.Dispose();
		}

		MsgType IMsgItem2.MsgType {
			get { return base.MsgType; }
		}

		MsgNoticeType IMsgItem2.NoticeType {
			get { return this.NoticeType; }
		}

		string IMsgItem2.ToNumber {
			get { return base.ToNumber; }
		}

		string IMsgItem2.ToName {
			get { return base.ToName; }
		}
	}
}
