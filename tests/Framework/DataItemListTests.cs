using Xunit;
using ZALRELIN.Device;

namespace ZALRELIN.Tests.Framework
{
    public class DataItemListTests
    {
        class Rec : DataRecord
        {
            public string Name;
        }

        class Item : DataItem<Rec>
        {
            public Item(string name) : base(new Rec { Name = name }) { }

            public string Name
            {
                get { return this.Record.Name; }
                set { this.BeginEdit(); this.Record.Name = value; this.EndEdit(); }
            }
        }

        class Items : DataItemList<Item, IDataItem> { }

        static Items Loaded(out Item a, out Item b, out Item c)
        {
            var list = new Items();
            list.ListAdd(a = new Item("a"));
            list.ListAdd(b = new Item("b"));
            list.ListAdd(c = new Item("c"));
            return list;
        }

        [Fact]
        public void RejectChangesRestoresAnEditedItem()
        {
            var list = Loaded(out Item a, out Item b, out Item c);
            b.Name = "changed";
            Assert.Equal(DataItemState.Modified, b.ItemState);
            Assert.True(list.Modified);

            list.RejectChanges();

            Assert.Equal("b", b.Name);
            Assert.Equal(DataItemState.Unchanged, b.ItemState);
            Assert.False(list.Modified);
        }

        [Fact]
        public void RejectChangesPutsARemovedItemBackInItsPlace()
        {
            var list = Loaded(out Item a, out Item b, out Item c);
            Assert.True(list.Remove(b));
            Assert.Equal(2, list.Count);
            Assert.Equal(DataItemState.Deleted, b.ItemState);

            list.RejectChanges();

            Assert.Equal(3, list.Count);
            Assert.Same(b, list[1]);
            Assert.Equal(DataItemState.Unchanged, b.ItemState);
        }
    }
}
