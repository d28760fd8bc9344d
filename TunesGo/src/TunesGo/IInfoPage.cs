/*
 * Page contract that adds a settable information kind and an event carrying an int when data
 * loading completes.
 */
using System;

namespace TunesGo
{
    public interface IInfoPage : IResPage
    {
        InfoType InfoType { get; set; }
        event Action<int> LoadDataCompleted;
    }
}
