using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>The properties of a song or video of the device, one name and value a line.</summary>
    public class MediaDetailsForm : BaseForm
    {
        private const int RowHeight = 26;
        private GButton btnOk;

        public MediaDetailsForm(IPlayableMedia media, IMobileDevice device)
            : this(media, new KeyValuePair<string, string>[]
            {
                Row("INF_Artist", "Artist", media.Artist),
                Row("INF_Album", "Album", media.Album),
                Row("INF_Genre", "Genre", media.Genre),
                Row("INF_Year", "Year", media.Year == 0 ? string.Empty : media.Year.ToString()),
                Row("INF_Time", "Time", TimeSpan.FromSeconds(media.Duration).ToString(@"hh\:mm\:ss")),
            })
        {
        }

        /// <summary>Shows the rows given after the name, with the size, type, date and place of the media.</summary>
        protected MediaDetailsForm(IFileMedia media, IEnumerable<KeyValuePair<string, string>> rows)
        {
            InitializeComponent();
            Text = ML.GetText("INF_Property", "Property");
            List<KeyValuePair<string, string>> all = new List<KeyValuePair<string, string>>();
            all.Add(Row("INF_Name", "Name", media.Title));
            all.AddRange(rows);
            all.Add(Row("INF_Size", "Size", Global.GetFileSizeStr(media.Size)));
            all.Add(Row("INF_Type", "Type", media.Extension));
            all.Add(Row("INF_DateCreated", "Date created", media.AddedTime.ToString("g")));
            all.Add(Row("INF_Location", "Location", media.Path));
            int top = 16;
            foreach (KeyValuePair<string, string> row in all)
            {
                AddLabel(row.Key + ":", new Rectangle(16, top, 110, RowHeight));
                AddLabel(row.Value ?? string.Empty, new Rectangle(130, top, ClientSize.Width - 146, RowHeight));
                top += RowHeight;
            }
            ClientSize = new Size(ClientSize.Width, top + 56);
            btnOk.Location = new Point(ClientSize.Width - btnOk.Width - 16, top + 16);
        }

        protected static KeyValuePair<string, string> Row(string id, string name, string value)
        {
            return new KeyValuePair<string, string>(ML.GetText(id, name), value);
        }

        private void AddLabel(string text, Rectangle bounds)
        {
            GLabel label = new GLabel();
            label.AutoEllipsis = true;
            label.Text = text;
            label.Bounds = bounds;
            GControls.Add(label);
        }

        private void InitializeComponent()
        {
            this.btnOk = new DORLAVIO.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 26);
            this.btnOk.Text = "OK";
            // 
            // MediaDetailsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(460, 300);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaDetailsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
