/*
 * Wraps a BaseLineAttachmentRecord as an attachment of a Line message and exposes the record's id
 * and attachmentId read-only.
 */
using ZALRELIN;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineAttachment : Base.BaseLocalAttachment<ZALRELIN.Device.Base.BaseLineAttachmentRecord>, ILineAttachment {
		internal LineAttachment(LineMsgItem owner, ZALRELIN.Device.Base.BaseLineAttachmentRecord record) : base(record) {
		}

		public int Id {
			get { return this.Record.id; }
		}

		public string AttachmentId {
			get { return this.Record.attachmentId; }
		}
	}
}
