using DORLAVIO.Ctrls;

namespace TunesGo
{
    /// <summary>Base of the program's dialogs.</summary>
    public class BaseForm : GHostForm
    {
    }
}
