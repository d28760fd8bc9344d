using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;

namespace TunesGo
{
    /// <summary>
    /// Drags and copies phone items out to the PC. The phone's files are not on the PC yet, so a
    /// small marker file stands for them in the drag or on the clipboard; the folder the file
    /// manager drops or pastes the marker into is where the caller then exports the items.
    /// </summary>
    public class DragDropHelper
    {
        public static readonly DragDropHelper Instance = new DragDropHelper();

        private readonly string markerDir = Path.Combine(Path.GetTempPath(), "TunesGoDrag");
        private FileSystemWatcher watcher;
        private string marker;
        private Action<string> markerPlaced;

        /// <summary>Drags data: pages of the program read it back, a PC folder gets the marker.</summary>
        public void DoDragDrop(DragData data)
        {
            DataObject dataObject = new DataObject();
            dataObject.SetData(typeof(DragData).FullName, data);
            dataObject.SetFileDropList(NewMarker(dir =>
            {
                if (data.DropCallBack != null)
                    data.DropCallBack(dir);
            }));
            Control source = Form.ActiveForm ?? Program.MainForm;
            if (source != null)
                source.DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move);
        }

        /// <summary>Puts the phone items on the clipboard to be pasted into a PC folder.</summary>
        public void StartCopy(PasteCallBack callBack)
        {
            Clipboard.SetFileDropList(NewMarker(dir => callBack(dir, false)));
        }

        public void StartCut(PasteCallBack callBack)
        {
            Clipboard.SetFileDropList(NewMarker(dir => callBack(dir, true)));
        }

        /// <summary>The PC files on the clipboard to paste into the phone; null when there are none.</summary>
        public string[] GetClipboardFiles()
        {
            if (!Clipboard.ContainsFileDropList())
                return null;
            StringCollection files = Clipboard.GetFileDropList();
            if (files.Count == 0 || (marker != null && files.Contains(marker)))
                return null;
            string[] paths = new string[files.Count];
            files.CopyTo(paths, 0);
            return paths;
        }

        /// <summary>A new marker file, watched for over the user's folders until it is placed once.</summary>
        private StringCollection NewMarker(Action<string> placed)
        {
            Directory.CreateDirectory(markerDir);
            marker = Path.Combine(markerDir, "TunesGo-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            File.WriteAllText(marker, string.Empty);
            markerPlaced = placed;
            if (watcher == null)
            {
                watcher = new FileSystemWatcher(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
                watcher.IncludeSubdirectories = true;
                watcher.Created += watcher_Created;
            }
            watcher.Filter = Path.GetFileName(marker);
            watcher.EnableRaisingEvents = true;
            return new StringCollection { marker };
        }

        private void watcher_Created(object sender, FileSystemEventArgs e)
        {
            if (Path.GetDirectoryName(e.FullPath) == markerDir || markerPlaced == null)
                return;
            watcher.EnableRaisingEvents = false;
            Action<string> placed = markerPlaced;
            markerPlaced = null;
            File.Delete(e.FullPath);
            placed(Path.GetDirectoryName(e.FullPath));
        }
    }
}
