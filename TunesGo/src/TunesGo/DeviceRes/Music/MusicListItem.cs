using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.UI.ID3Match;

namespace TunesGo.DeviceRes.Music
{
    public delegate void NewNameEventHandler(NewNameEventArgs args);

    /// <summary>
    /// A row of the music (or video) list: one cell for each column MusicPage shows (the cloud
    /// and fix columns only on Apple devices), so SubItems line up with the page's columns.
    /// </summary>
    public class MusicListItem : GPhotoItem
    {
        private readonly MediaPage page;
        private IPlayableMedia music;
        private readonly IPlaylistItem playlistItem;
        private MediaID3FixController id3FixController;
        private bool editing;
        private GCustomListViewSubItem nameItem;
        private GCustomListViewSubItem timeItem;
        private GCustomListViewSubItem sizeItem;
        private GCustomListViewSubItem artistItem;
        private GCustomListViewSubItem albumItem;
        private GCustomListViewSubItem dateItem;

        public event NewNameEventHandler NewNameEvent;
        public event EventHandler EditID3Click;

        public MusicListItem(MediaPage page, IPlayableMedia music, IPlaylistItem playlistItem)
        {
            this.page = page;
            this.music = music;
            this.playlistItem = playlistItem;
            this.Height = 40;
            AddCell(null);
            nameItem = AddCell(null);
            // The columns MusicPage adds on Apple devices (MusicMainPage.IsApplePlatform).
            IMobileDevice device = page.Device;
            bool apple = page is MusicPage && device != null && device.DeviceInfo.OSPlatform == MobilePlatformID.iOS && device.MediaManager != null;
            if (apple)
            {
                AddCell(null);
            }
            timeItem = AddCell(null);
            sizeItem = AddCell(null);
            artistItem = AddCell(null);
            albumItem = AddCell(null);
            dateItem = AddCell(null);
            if (apple)
            {
                // Hidden where the page has no fix column (all but the Apple songs).
                GCustomListViewSubItem statusItem = AddCell(null);
                statusItem.Width = 0;
                statusItem.Click += delegate { EditID3Click?.Invoke(this, EventArgs.Empty); };
            }
        }

        public IPlayableMedia Music
        {
            get { return music; }
        }

        public IPlaylistItem PlaylistItem
        {
            get { return playlistItem; }
        }

        public MediaID3FixController ID3FixController
        {
            get
            {
                if (id3FixController == null)
                {
                    id3FixController = new MediaID3FixController(music, page.Device);
                }
                return id3FixController;
            }
        }

        /// <summary>Setting it opens the name editor; the edit ends in a rename of the song.</summary>
        public bool Editing
        {
            get { return editing; }
            set
            {
                editing = value;
                if (value)
                {
                    ShowEditor();
                }
            }
        }

        public bool IsEditing
        {
            get { return editing; }
        }

        public void EndEdit(bool isCancel)
        {
            if (editing && Owner != null)
            {
                Owner.Focus();
            }
            editing = false;
        }

        /// <summary>Shows the song's title, time, size, artist, album and added date.</summary>
        public void Load(IPlayableMedia media)
        {
            music = media;
            Text = media.Title;
            nameItem.Text = media.Title;
            TimeSpan time = TimeSpan.FromSeconds(media.Duration);
            timeItem.Text = time.TotalHours >= 1 ? time.ToString(@"h\:mm\:ss") : time.ToString(@"mm\:ss");
            sizeItem.Text = Global.GetFileSizeStr(media.Size);
            artistItem.Text = media.Artist;
            albumItem.Text = media.Album;
            dateItem.Text = media.AddedTime.ToString("g");
        }

        /// <summary>Marks the song deleted; the caller saves the list it belongs to.</summary>
        public void DeleteMusic()
        {
            music.Delete();
        }

        public void DeleteFromPlayList()
        {
            if (playlistItem != null)
            {
                playlistItem.Delete();
            }
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            editing = false;
            if (!e.CancelEdit && !string.IsNullOrEmpty(e.Label) && e.Label != music.Title)
            {
                music.BeginEdit();
                music.Title = e.Label;
                music.EndEdit();
                music.Save();
                nameItem.Text = e.Label;
                NewNameEvent?.Invoke(new NewNameEventArgs(music));
            }
            base.OnAfterLabelEdit(e);
        }

        private GCustomListViewSubItem AddCell(string text)
        {
            GCustomListViewSubItem cell = new GCustomListViewSubItem();
            cell.Text = text ?? string.Empty;
            GControls.Add(cell);
            SubItems.Add(cell);
            return cell;
        }
    }
}
