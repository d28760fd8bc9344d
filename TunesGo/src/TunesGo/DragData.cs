namespace TunesGo
{
    /// <summary>What is dragged out of a page: the page's own item, and what to do when it is dropped on a PC folder.</summary>
    public class DragData
    {
        public object UserData { get; set; }

        public DragDropCallBack DropCallBack { get; set; }
    }
}
