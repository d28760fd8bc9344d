/*
 * Represents one Line chat loaded from the database. It is identified by its record id and by a
 * UID that the loader passes in as the chat id, and it owns the LineMsgItemList of its messages,
 * which it clears on Dispose.
 */
using ZALRELIN;

namespace ZALRELIN.Device.AppData.Data.Line {
	public class LineThread : Base.BaseMsgThread<Base.BaseLineChatRecord>, ILineThread {
		private readonly LineManager owner;
		private readonly LineMsgItemList items;

		private readonly string uid;

		internal LineThread(LineManager owner, Base.BaseLineChatRecord record, string uid)
			: base(record) {
			this.owner = owner;
			this.uid = uid;
			this.items = new LineMsgItemList(this);
		}

		public int Id {
			get { return Record.id; }
		}
		
		public string UID {
			get { return uid; }
		}

		public new LineMsgItemList Items {
			get { return items; }
		}

		IMsgItemList IMsgThread.Items {
			get { return items; }
		}

		public void Dispose() {
			items.Dispose();
		}
	}
}
