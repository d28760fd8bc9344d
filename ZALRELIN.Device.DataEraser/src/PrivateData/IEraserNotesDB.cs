/*
 * Declares a disposable contract over a notes store that looks up per-note iCloud info, removes
 * deleted notes and deletes single note items.
 */
using System;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    interface IEraserNotesDB : IDisposable
    {
        NoteItemiCloudInfo GetNoteItemiCloudInfo(INoteItem item);
        bool RemoveDeletedNotes();
        bool DeleteItem(INoteItem item);
    }
}
