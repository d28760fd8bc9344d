/*
 * Tree node contract: display text, icon skin name, count and owning page, plus a rename flow that
 * BeginEdit starts with a bool result and EndEdit closes.
 */
using TunesGo.DeviceRes;

namespace TunesGo.DeviceRes
{
    public interface IResNode
    {
        string Text { get; set; }
        string IconSkinName { get; set; }
        int Count { get; set; }
        IResPage ResPage { get; }

        bool BeginEdit(string newText);
        void EndEdit(bool isCancel);
    }
}
