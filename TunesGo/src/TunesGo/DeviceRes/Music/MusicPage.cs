/*
 * Lists one music-type node of a connected device, either a media category or a playlist, as
 * searchable, sortable MusicListItem rows, and runs its imports, exports, deletes, playlist edits
 * and tag fixing. LoadMedias builds the rows from the device managers and skips the rebuild while
 * syncVersionEx still equals the item count. Search toggles row visibility, re-sorts and recounts
 * through SetButtonStatus. Each transfer lets RegisterHelper.TryOperation cap its item count, then
 * runs a task that reports to the transfer mask; handlers that touch controls go through
 * SafeInvoke. The side panel edits the selected row's tags through its ID3FixController, and batch
 * results are saved at most ten per transaction, each commit callback starting the next batch.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using TunesGo.Util;
using TunesGo.MediaPlay;
using DORLAVIO.Ctrls;
using DORLAVIO.Forms;
using DORLAVIO.Localization;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.ID3Match;
using TunesGo.DeviceRes.MediaCommon;
using TunesGo.ToolBox.RingtoneMaker;

namespace TunesGo.DeviceRes.Music
{
	/// <summary>
	/// Page for one music-type node. resNode decides the category, whether a playlist is shown, and
	/// which toolbar and menu items appear. musicMainPage supplies the platform flag, the
	/// de-duplication helper, the reload entry point and the handlers for new playlists and
	/// renames.
	/// </summary>
	public class MusicPage : MediaPage
	{
		/// <summary>
		/// Orders two rows for pvMedia.Sort. Time, size and date columns compare the underlying
		/// Music values, and every other column compares its subitem text. Both arguments are cast
		/// to MusicListItem, so sorting any other row type throws InvalidCastException.
		/// </summary>
		private class MusicListViewComparer : IComparer
		{
			/// <summary>
			/// Subitem index of the sorted column. Only the text comparison reads it.
			/// </summary>
			private int sortColumIndex;
			private SortOrder sortOrder;
			/// <summary>
			/// Chosen by GetCdtType from the clicked header.
			/// </summary>
			private ColumDataType cdtType;

			public MusicListViewComparer(int sortColumIndex, ColumDataType cdtType, SortOrder sortOrder)
			{
				this.sortColumIndex = sortColumIndex;
				this.sortOrder = sortOrder;
				this.cdtType = cdtType;
			}

			/// <summary>
			/// Example: ascending on size, rows of 3 MB and 5 MB give 3.CompareTo(5) = -1, so the 3
			/// MB row comes first, and descending flips this to 1. Two rows of equal size fall back
			/// to their Index values, so indexes 4 and 7 give -1 before any flip.
			/// </summary>
			public int Compare(object a, object b)
			{
				int num;
				MusicListItem musicListItem = (MusicListItem)a;
				MusicListItem musicListItem2 = (MusicListItem)b;
				switch (cdtType)
				{
				case ColumDataType.cdtDouble:
				{
					double duration = musicListItem.Music.Duration;
					double duration2 = musicListItem2.Music.Duration;
					num = duration.CompareTo(duration2);
					break;
				}
				case ColumDataType.cdtLong:
				{
					long size = musicListItem.Music.Size;
					long size2 = musicListItem2.Music.Size;
					num = size.CompareTo(size2);
					break;
				}
				case ColumDataType.cdtDatdTime:
				{
					DateTime addedTime = musicListItem.Music.AddedTime;
					DateTime addedTime2 = musicListItem2.Music.AddedTime;
					num = addedTime.CompareTo(addedTime2);
					break;
				}
				default:
					// Columns without a typed comparison are compared by their displayed text,
					// ignoring case. sortColumIndex must be a valid subitem index for each row.
					num = string.Compare(musicListItem.SubItems[sortColumIndex].Text, musicListItem2.SubItems[sortColumIndex].Text, true);
					break;
				}
				// Equal keys fall back to the current row index, so rows that compare equal keep
				// their relative order between sorts.
				if (num == 0)
				{
					num = musicListItem.Index.CompareTo(musicListItem2.Index);
				}
				// Descending order is the negation of the full comparison, including the index
				// tie-break.
				if (sortOrder == SortOrder.Descending)
				{
					num = -num;
				}
				return num;
			}
		}

		/// <summary>
		/// Last value read from device.IsStorageExists. SetButtonStatus and mnuExport_Opening
		/// refresh it, and it gates the export, delete and add buttons.
		/// </summary>
		protected bool sdCardExists;

		/// <summary>
		/// Cover candidates shown in the thumbnail strip, with index 0 as the main cover.
		/// ReFillImage replaces the list, imgCover_MouseDoubleClick inserts a picked image at the
		/// front, and btnSave_Click reorders the list and writes it to disk.
		/// </summary>
		private List<Image> currImgList = new List<Image>();

		/// <summary>
		/// Row that most recently became pvMedia.SelectedItem. The selection handler ends its
		/// rename before replacing it, and PlaySelectedItem and miProperty_Click read it.
		/// </summary>
		private MusicListItem selectedMusicItem;

		private MusicMainPage musicMainPage;

		/// <summary>
		/// Item count recorded by the last list load and compared with the current count to skip
		/// rebuilds. It starts at 0, so while the source has no items the first load returns at
		/// once. synctask_Completed sets it to -1 to force a rebuild.
		/// </summary>
		private int syncVersionEx;

		/// <summary>
		/// Title as last filled into txtName. btnSave_Click puts it back when the name field is
		/// left empty.
		/// </summary>
		private string id3Title;

		/// <summary>
		/// Index in currImgList of the first thumbnail shown. FillImage sets it, and the previous
		/// and next buttons step it by one.
		/// </summary>
		private int imageStartIndex;

		/// <summary>
		/// Maps a column Name to its share of the width left after the fixed columns.
		/// InitColumnsScale fills it with Add, so InitColumnsScale must run only once per page
		/// instance.
		/// </summary>
		private Dictionary<string, double> headerScaleDic = new Dictionary<string, double>();

		/// <summary>
		/// Set to the number of songs in an auto-fix batch when that batch starts.
		/// </summary>
		private int fixMusicCount;

		/// <summary>
		/// Target picked from an export menu. Only exportMediaToOtherDeviceTask_Complete reads it,
		/// to label the export statistics.
		/// </summary>
		private IMobileDevice destDevice;

		/// <summary>
		/// Source device kept between ExportMediaToOtherDevice and OnEndChecked.
		/// </summary>
		private IMobileDevice sourceDevice;

		/// <summary>
		/// Target device kept for OnEndChecked. It can differ from destDevice when the reconnect
		/// dialog hands back another instance through ref.
		/// </summary>
		private IMobileDevice desDevice;

		/// <summary>
		/// Items kept for OnEndChecked, which caps their count through the register check before
		/// starting the task.
		/// </summary>
		private IList exportItems;

		private string playlistName;

		private bool isPlaylist;

		/// <summary>
		/// Number of songs saved in the current AutoFixSave transaction. The commit callback resets
		/// it to 0, and a pass that ends at 0 enables the fix menu item again.
		/// </summary>
		private int saveCount;

		/// <summary>
		/// True while AutoFixSave holds an open transaction that is not yet committed, so each
		/// batch opens at most one.
		/// </summary>
		private bool isBeginTransaction;

		/// <summary>
		/// Fixed tag info per media id waiting to be saved, loaded by AutoFixCompleted. AutoFixSave
		/// removes each entry as it saves it, so the dictionary empties over the batches.
		/// </summary>
		private Dictionary<long, MediaID3Info> fixedlist;

		/// <summary>
		/// Container for the context menu. Dispose releases it with the page.
		/// </summary>
		private IContainer components;

		private DORLAVIO.Ctrls.GButton btnDeDuplicate;

		/// <summary>
		/// Fixed 40-pixel checkbox column that hosts cbSelectAll. It never sorts and is left out of
		/// the proportional widths.
		/// </summary>
		private DORLAVIO.Ctrls.GHeader.GHeaderItem hCheck;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hName;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hTimeLength;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hSize;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hArtist;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hAlbum;

		private DORLAVIO.Ctrls.GHeader.GHeaderItem hDate;

		/// <summary>
		/// Fix status column. pvMediaAdjustWidth adds the leftover width to it, and its header
		/// reads Edit when fixing is not allowed.
		/// </summary>
		private DORLAVIO.Ctrls.GHeader.GHeaderItem hStatus;

		/// <summary>
		/// Fixed-width column that InitPhotoView adds only when IsApplePlatform is true. It hosts
		/// imgCloudtype.
		/// </summary>
		private DORLAVIO.Ctrls.GHeader.GHeaderItem hCloudType;

		private ContextMenuStrip mainMenu;

		protected ToolStripMenuItem miAddFile;

		protected ToolStripMenuItem miAddFolder;

		protected ToolStripMenuItem miExportPC;

		protected ToolStripMenuItem miExport;

		protected ToolStripMenuItem miRename;

		protected ToolStripMenuItem miDelete;

		protected ToolStripSeparator Separator3;

		protected ToolStripMenuItem miAddToPlaylist;

		protected ToolStripMenuItem miRemove;

		protected ToolStripSeparator Separator4;

		protected ToolStripMenuItem miProperty;

		/// <summary>
		/// Right-docked tag editor, 213 pixels wide and hidden at start. Its Visible flag gates the
		/// ID3 callbacks below, so a hidden panel gets no updates.
		/// </summary>
		private DORLAVIO.Ctrls.GPanel pldetails;

		private DORLAVIO.Ctrls.GImage imgCover;

		/// <summary>
		/// btnfix and btnSave sit at almost the same spot, and the status methods below show at
		/// most one of them at a time.
		/// </summary>
		private DORLAVIO.Ctrls.GButton btnfix;

		private DORLAVIO.Ctrls.GButton btnSave;

		private DORLAVIO.Ctrls.GLabel label1;

		private DORLAVIO.Ctrls.GLabel label2;

		private DORLAVIO.Ctrls.GLabel label3;

		private DORLAVIO.Ctrls.GLabel label4;

		private DORLAVIO.Ctrls.GLabel label5;

		private DORLAVIO.Ctrls.GLabel label6;

		/// <summary>
		/// img1 to img4 form a four-slot window over currImgList. img1 always shows the same image
		/// as imgCover.
		/// </summary>
		private DORLAVIO.Ctrls.GImage img4;

		private DORLAVIO.Ctrls.GImage img3;

		private DORLAVIO.Ctrls.GImage img2;

		private DORLAVIO.Ctrls.GImage img1;

		private DORLAVIO.Ctrls.GButton btnPrevImg;

		private DORLAVIO.Ctrls.GButton btnNextImg;

		private DORLAVIO.Ctrls.GPanel plDetailsTitle;

		private DORLAVIO.Ctrls.GLabel lbDetails;

		private DORLAVIO.Ctrls.GButton butDetails;

		private DORLAVIO.Ctrls.GLabel lbProgressInfo;

		/// <summary>
		/// Labelled Ignore or Back depending on the fix status. In both cases its click calls
		/// SetBackStatu.
		/// </summary>
		private DORLAVIO.Ctrls.GButton btnignore;

		private DORLAVIO.Ctrls.GImage imgStatus;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox txtTrack;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox txtYear;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderGComboBox cboxGenre;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox txtAlbum;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox txtArtist;

		private ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox txtName;

		/// <summary>
		/// Reused for picking a cover image. Its filter and single-selection mode are set again
		/// before each use.
		/// </summary>
		private OpenFileDialog openFileDialog1;

		private ToolStripMenuItem miFixMusix;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripSeparator toolStripSeparator2;

		private DORLAVIO.Ctrls.GImage imgCloudtype;

		/// <summary>
		/// Horizontal rule shown when the list is empty or icon view is on.
		/// </summary>
		private DORLAVIO.Ctrls.GImage imghLine;

		private DORLAVIO.Ctrls.GImage gImage1;

		private DORLAVIO.Ctrls.GButton btnRingtoneMaker;

		private ToolStripMenuItem miRingtoneMaker;

		/// <summary>
		/// Returns the current View mode of pvMedia, not a list control.
		/// </summary>
		public View ListView => pvMedia.View;

		public ICollection Items
		{
			get
			{
				pvMedia.Update();
				return pvMedia.Items;
			}
		}

		public bool ID3EditPanelShow => pldetails.Visible;

		/// <summary>
		/// Category of this page's node. The as-cast yields null for other node types, so reading
		/// this property on them throws NullReferenceException.
		/// </summary>
		public MediaCategoryType curMediaCateGory => (resNode as MusicResNode).MusicPLType;

		/// <summary>
		/// True only when the node has a playlist and that playlist is smart. InitToolButton uses
		/// it to hide the editing buttons.
		/// </summary>
		public bool IsSmartPlaylist => (resNode as MusicResNode).Playlist != null && (resNode as MusicResNode).Playlist.IsSmart;

		private bool selectPodcastsNode => (resNode as IMusicNode).MusicPLType == MediaCategoryType.Podcast;

		/// <summary>
		/// Builds the page for one node. listView picks the starting view: Details shows clickable
		/// headers, and LargeIcon shows thumbnails with icon colors.
		/// </summary>
		public MusicPage(IResNode resNode, MusicMainPage musicMainPage, View listView = View.Details)
			: base(resNode, musicMainPage)
		{
			// Must run first, because the handlers and settings below use controls that
			// InitializeComponent creates.
			InitializeComponent();
			this.musicMainPage = musicMainPage;
			searchBar.ShowUpAndDownArrow = false;
			// The same two drop handlers go on the page, the list and the empty placeholder, so
			// files can be dropped whether or not the list has rows.
			DragEnter += MusicPage_DragEnter;
			DragDrop += MusicPage_DragDrop;
			pvMedia.DragEnter += MusicPage_DragEnter;
			pvMedia.DragDrop += MusicPage_DragDrop;
			emptyControl.AllowDrop = true;
			emptyControl.DragEnter += MusicPage_DragEnter;
			emptyControl.DragDrop += MusicPage_DragDrop;
			pvMedia.DragStart += pvMedia_DragStart;
			searchBar.SearchTextChanged += searchBar_SearchTextChanged;
			pvMedia.ViewChanged += pvMedia_ViewChanged;
			pvMedia.ColumnClick += pvMedia_ColumnClick;
			pvMedia.SelectedIndexChanged += pvMedia_SelectedIndexChanged;
			pvMedia.KeyDown += pvMedia_KeyDown;
			pvMedia.DoubleClick += pvMedia_DoubleClick;
			// mainMenu opens from the list, and its Opening handler rebuilds and enables the items
			// for the current selection.
			pvMedia.ContextMenuStrip = mainMenu;
			mainMenu.Opening += mainMenu_Opening;
			mnuExport.Opening += mnuExport_Opening;
			btnDelete.Click += btnDelete_Click;
			btnRefresh.Click += btnRefresh_Click;
			cbSelectAll.Click += cbSelectAll_Click;
			pvMedia.AllowDrop = true;
			pvMedia.ThumbnailSize = ThumbnailSize.Thumb180x180;
			// Sizes are given for 96 DPI and scaled by the current DPI. For example, at 144 DPI
			// the thumbnail becomes 118 * 144 / 96 = 177.
			pvMedia.ThumbSize = new Size((int)(118f * base.AutoScaleDimensions.Width / 96f), (int)(118f * base.AutoScaleDimensions.Height / 96f));
			// Scaled like the thumbnail: 15 at 96 DPI becomes (int)(15 * 144 / 96) = 22 at 144
			// DPI.
			pvMedia.IconSpacing = new Size((int)(15f * base.AutoScaleDimensions.Width / 96f), (int)(15f * base.AutoScaleDimensions.Height / 96f));
			// Columns and view mode are set before the colors, because SetViewItemColor picks its
			// scheme from the same listView value.
			InitPhotoView(listView);
			pvMedia.ShowZebras = true;
			// Only LargeIcon and Details get a color scheme. For any other View both flags are
			// false and only the black text color is set.
			SetViewItemColor(listView == View.LargeIcon, listView == View.Details);
			pvMedia.OddLineColor = Color.FromArgb(251, 251, 251);
			pvMedia.EvenLineColor = Color.White;
		}

		/// <summary>
		/// Runs InitToolButton after the base load, then switches the fix labels to Edit when
		/// fixing is off.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			InitToolButton();
			// When the fix service is unavailable, the status column and menu item read as Edit
			// instead of Fix.
			if (!ID3FixSwitcher.AllowFixID3Info())
			{
				hStatus.Text = ML.GetText("INF_Edit", "Edit");
				miFixMusix.Text = ML.GetText("INF_EditMusicInfo", "Edit Music Info");
			}
		}

		/// <summary>
		/// mainMenu_Opening combines this with the Music category to decide whether the fix menu
		/// item and its separator show.
		/// </summary>
		public bool IsSupportFixMediaInfo()
		{
			// ID3 fixing is offered only for iOS devices that report air traffic support. Other
			// devices get false.
			return (device.DeviceInfo as IIOSDeviceInfo)?.SupportsAirTraffic ?? false;
		}

		/// <summary>
		/// Lays out the toolbar, with De-Dup placed right after Refresh and Ringtone Maker right
		/// after De-Dup. Visibility then follows the node's category and playlist kind.
		/// </summary>
		private void InitToolButton()
		{
			btnDeDuplicate.Left = btnRefresh.Right;
			btnRingtoneMaker.Left = btnDeDuplicate.Right;
			miRemove.Visible = (resNode as MusicResNode).Playlist != null;
			// Smart playlists are read-only here. Add, delete and remove are hidden, and export
			// and refresh shift left into the freed space.
			if (IsSmartPlaylist)
			{
				GButton gButton = btnAdd;
				GButton gButton2 = btnDelete;
				// The chained assignment sets miRemove, btnAdd and btnDelete all to hidden.
				bool flag = miRemove.Visible = false;
				bool visible = gButton.Visible = flag;
				gButton2.Visible = visible;
				btnExport.Left = btnAdd.Left;
				btnRefresh.Left = btnExport.Right;
			}
			MediaCategoryType musicPLType = (resNode as IMusicNode).MusicPLType;
			// De-Dup appears only on the Music category page.
			btnDeDuplicate.Visible = (musicPLType == MediaCategoryType.Music);
			// The ringtone toolbar button is hidden for every category, so the context menu item
			// is the way in.
			btnRingtoneMaker.Visible = false;
			// Both texts get the title first, and the branch below then decides whether the button
			// keeps it.
			btnRingtoneMaker.Text = (miRingtoneMaker.Text = MultiLanUtils.RingtoneMakerTitle);
			// For the listed language ids, the ringtone button shows its title only as a tooltip.
			if (ML.ActiveLanguageId == "DEU" || ML.ActiveLanguageId == "FRA" || ML.ActiveLanguageId == "ITA" || ML.ActiveLanguageId == "NLD" || ML.ActiveLanguageId == "PTG" || ML.ActiveLanguageId == "ESN")
			{
				btnRingtoneMaker.Text = string.Empty;
				btnRingtoneMaker.ToolTip = MultiLanUtils.RingtoneMakerTitle;
			}
			else
			{
				btnRingtoneMaker.Text = MultiLanUtils.RingtoneMakerTitle;
			}
			// miRingtoneMaker is hooked here. Its enabled state is set each time the context menu
			// opens.
			miRingtoneMaker.Click += btnRingtoneMaker_Click;
		}

		/// <summary>
		/// InitColumnsScale has to fill headerScaleDic before pvMediaAdjustWidth reads it. In the
		/// other order every resizable column would get a scale of 0.
		/// </summary>
		public override void LoadData()
		{
			base.LoadData();
			InitColumnsScale();
			pvMediaAdjustWidth();
			InitemptyIcon();
		}

		/// <summary>
		/// Picks the empty-list icon by category. Categories without a case here, such as
		/// MusicVideo, keep whatever skin the control already had.
		/// </summary>
		private void InitemptyIcon()
		{
			switch ((resNode as IMusicNode).MusicPLType)
			{
			case MediaCategoryType.Music:
				emptyControl.IconSkin = "ImgMusicCate";
				break;
			case MediaCategoryType.Podcast:
				emptyControl.IconSkin = "ImgPodcastCate";
				break;
			case MediaCategoryType.TVShow:
				emptyControl.IconSkin = "ImgTVShowCate";
				break;
			case MediaCategoryType.AudioBook:
				emptyControl.IconSkin = "ImgAudioBookCate";
				break;
			case MediaCategoryType.iTunesU:
				emptyControl.IconSkin = "ImgAudioBookCate";
				break;
			case MediaCategoryType.PurchasedMusicVideo:
				emptyControl.IconSkin = "ImgCameraVideoCate";
				break;
			case MediaCategoryType.HomeVideo:
				emptyControl.IconSkin = "ImgHomeVideosCate";
				break;
			case MediaCategoryType.Voice:
				emptyControl.IconSkin = "ImgiTunesUCate";
				break;
			case MediaCategoryType.Movie:
				emptyControl.IconSkin = "ImgMovieCate";
				break;
			case MediaCategoryType.Ringtone:
				emptyControl.IconSkin = "ImgRingtoneIsEmpty";
				break;
			case MediaCategoryType.All:
				// A playlist node with a smart playlist gets the smart icon, and any other
				// playlist node gets the plain one.
				if ((resNode as IMusicNode).Playlist != null && ((ZALRELIN.Device.IBaseFolder)(resNode as IMusicNode).Playlist).Kind == MediaFolderKind.Smart)
				{
					emptyControl.IconSkin = "ImgSmartPlaylist";
				}
				else
				{
					emptyControl.IconSkin = "imgPlaylist";
				}
				break;
			}
		}

		/// <summary>
		/// Decides whether an extension can be imported into this page. Outside ringtone pages it
		/// is a substring test on Global.musicSpliter. string.Contains returns true for an empty
		/// string, so a file without an extension passes here. MusicPage_DragEnter screens out
		/// empty extensions before calling.
		/// </summary>
		private bool IsFormatSupported(string extension)
		{
			if ((resNode as IMusicNode).MusicPLType == MediaCategoryType.Ringtone)
			{
				// Ringtone pages accept only .m4r and .m4a. Callers pass upper-cased extensions,
				// so they are compared in lower case.
				if (extension.ToLower() == ".m4r" || extension.ToLower() == ".m4a")
				{
					return true;
				}
			}
			else if (Global.musicSpliter.Contains(extension))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The list of selected media only decides whether a drag starts. DragData carries just the
		/// OnExportToPc callback, which reads the selection again once the drop folder is known.
		/// </summary>
		private void pvMedia_DragStart(object sender, GControlEventArgs e)
		{
			if (pvMedia.SelectedIndex >= 0)
			{
				List<IPlayableMedia> list = new List<IPlayableMedia>();
				foreach (MusicListItem selectedItem in pvMedia.SelectedItems)
				{
					list.Add(selectedItem.Music);
				}
				if (list.Count > 0)
				{
					DragData dragData = new DragData();
					dragData.DropCallBack = OnExportToPc;
					DragDropHelper.Instance.DoDragDrop(dragData);
				}
			}
		}

		/// <summary>
		/// Gathers every supported path from the dropped files and folders and passes them to
		/// AddFiles. AddFiles runs the register check, the convert question and the transfer.
		/// </summary>
		private void MusicPage_DragDrop(object sender, DragEventArgs e)
		{
			string[] array = (string[])e.Data.GetData(DataFormats.FileDrop);
			List<string> list = new List<string>();
			string[] array2 = array;
			foreach (string text in array2)
			{
				if (Directory.Exists(text))
				{
					// Only files directly in a dropped folder are taken. Subfolders are not
					// searched.
					string[] files = Directory.GetFiles(text);
					string[] array3 = files;
					foreach (string text2 in array3)
					{
						string text3 = Path.GetExtension(text2).ToUpper();
						if (IsFormatSupported(text3))
						{
							list.Add(text2);
						}
					}
				}
				else
				{
					string text4 = Path.GetExtension(text).ToUpper();
					if (IsFormatSupported(text4))
					{
						list.Add(text);
					}
				}
			}
			// AddFiles is reached even when no dropped file passes the filter. It returns without
			// a transfer when the list is empty.
			if (array != null && array.Length > 0)
			{
				AddFiles(list);
			}
		}

		/// <summary>
		/// Sets the drop effect in this order: sync support, file data present, storage present,
		/// and at least one supported file. For example, SyncSupports 3 passes (3 &amp; 2 = 2) and
		/// 1 fails (1 &amp; 2 = 0). When the data is not a file drop, the effect is left as it was.
		/// </summary>
		private void MusicPage_DragEnter(object sender, DragEventArgs e)
		{
			if (musicMainPage.IsApplePlatform)
			{
				// Bit 2 of SyncSupports must be set for files to be accepted. On Apple devices, a
				// database error also refuses the drop.
				if (((int)device.MediaManager.SyncSupports & 2) != 2 || musicMainPage.IsDBorCDBError)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}
			else if (((int)device.MusicManager.SyncSupports & 2) != 2)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				if (!device.IsStorageExists)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				string[] array = (string[])e.Data.GetData(DataFormats.FileDrop);
				int num = 0;
				string[] array2 = array;
				foreach (string text in array2)
				{
					if (Directory.Exists(text))
					{
						string[] files = Directory.GetFiles(text);
						string[] array3 = files;
						foreach (string text2 in array3)
						{
							string text3 = Path.GetExtension(text2).ToUpper();
							// The drop is accepted only if at least one file, at the top level or
							// one folder deep, has a supported extension.
							if (!string.IsNullOrEmpty(text3) && IsFormatSupported(text3))
							{
								num++;
							}
						}
					}
					else
					{
						string text4 = Path.GetExtension(text).ToUpper();
						if (!string.IsNullOrEmpty(text4) && IsFormatSupported(text4))
						{
							num++;
						}
					}
				}
				if (num > 0)
				{
					e.Effect = DragDropEffects.All;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
		}

		/// <summary>
		/// Adds the import items to mnuAdd and the PC item to mnuExport. miExportPC must stay first
		/// in mnuExport, because mnuExport_Opening removes everything after it on each opening.
		/// </summary>
		protected override void InitMenuItem()
		{
			base.InitMenuItem();
			miAddFile = new ToolStripMenuItem();
			miAddFile.Name = "miAddFile";
			miAddFile.Size = new Size(175, 22);
			miAddFile.Text = ML.GetText("INF_AddFile", "Add File");
			miAddFile.Click += miAddFile_Click;
			miAddFolder = new ToolStripMenuItem();
			miAddFolder.Name = "miAddFolder";
			miAddFolder.Size = new Size(175, 22);
			miAddFolder.Text = ML.GetText("INF_AddFolder", "Add Folder");
			miAddFolder.Click += miAddFolder_Click;
			mnuAdd.Items.AddRange(new ToolStripItem[2]
			{
				miAddFile,
				miAddFolder
			});
			miExportPC = new ToolStripMenuItem();
			miExportPC.Name = "miExportPC";
			miExportPC.Size = new Size(131, 22);
			miExportPC.Text = ML.GetText("INF_ExportToPC", "My Computer");
			miExportPC.Click += miExportPC_Click;
			mnuExport.Items.AddRange(new ToolStripItem[1]
			{
				miExportPC
			});
		}

		/// <summary>
		/// Imports the supported files of one folder. The folder is stored in the config before the
		/// scan, so the next dialog starts there even if the scan fails. Each file's extension
		/// check has its own catch, so one bad path is logged and the rest are still added.
		/// </summary>
		private void miAddFolder_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				folderBrowserDialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory;
				if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory = folderBrowserDialog.SelectedPath;
						List<string> list = new List<string>();
						// Only the top directory is scanned, as for dropped folders.
						string[] files = Directory.GetFiles(folderBrowserDialog.SelectedPath, "*", SearchOption.TopDirectoryOnly);
						string[] array = files;
						foreach (string text in array)
						{
							try
							{
								string text2 = Global.GetExtension(text).ToUpper();
								if (IsFormatSupported(text2))
								{
									list.Add(text);
								}
							}
							catch (Exception ex)
							{
								Loger.WriteLine($"{text} file error:{ex}");
							}
						}
						AddFiles(list);
					}
					catch (Exception ex2)
					{
						Trace.WriteLine("<MusicMainPage> addfolder click error: " + ex2.Message);
						Trace.WriteLine(ex2.StackTrace);
					}
				}
			}
		}

		/// <summary>
		/// Global.musicSpliter serves as the filter format, with the localized label as {0}.
		/// Ringtone pages use a fixed .m4r/.m4a filter instead. When resNode is not an IMusicNode,
		/// no dialog opens.
		/// </summary>
		private void miAddFile_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				openFileDialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory;
				string text = string.Format(Global.musicSpliter, ML.GetText("INF_MusicFiles", "Music files"));
				string text2 = ML.GetText("INF_MusicFiles", "Music files") + "(*.m4r;*.m4a)|*.m4r;*.m4a";
				IMusicNode musicNode = resNode as IMusicNode;
				if (musicNode != null)
				{
					openFileDialog.Filter = ((musicNode.MusicPLType != MediaCategoryType.Ringtone) ? text : text2);
					openFileDialog.Multiselect = true;
					openFileDialog.RestoreDirectory = true;
					if (openFileDialog.ShowDialog(this) == DialogResult.OK)
					{
						// FileName is the first chosen file, so its folder becomes the next
						// starting folder.
						TGConfig.AppConfig.WorkingDirectory.MusicAddDirectory = Global.GetDirectoryName(openFileDialog.FileName);
						string[] fileNames = openFileDialog.FileNames;
						AddFiles(fileNames);
					}
				}
			}
		}

		/// <summary>
		/// Imports PC files in four steps: the register check caps the count, the convert question
		/// filters files, the capacity check may cancel, and a TransferTask copies the rest.
		/// Example: 5 files with actual = 3 keep the first three. If the second needs conversion
		/// and the answer is No, it is dropped, later files that need conversion are dropped
		/// without asking, and files that need none stay.
		/// </summary>
		private void AddFiles(ICollection files)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicAdd0", null, device);
			List<string> list = new List<string>();
			int actual;
			// The register check may grant fewer files than were dropped. Only the first "actual"
			// files are kept, and a refusal or a grant of zero ends the add.
			if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), files.Count, out actual, this, "MediatoDevice"))
			{
				int num = 0;
				foreach (string item in files)
				{
					if (num >= actual)
					{
						break;
					}
					list.Add(item);
					num++;
				}
			}
			if (list.Count == 0)
			{
				return;
			}
			List<string> list2 = new List<string>();
			DialogResult diaResult = DialogResult.None;
			foreach (string item2 in list)
			{
				bool needCheckNeedConvert = DeviceManagerUtil.NeedConvert(device, item2);
				// The convert question is asked once, at the first file that needs conversion, and
				// the answer applies to all later files. On No, only those files are dropped.
				if (needCheckNeedConvert && diaResult == DialogResult.None)
				{
					diaResult = MsgBox.ShowQuestion(ML.GetText("INF_NeedConvert", "Do you want to convert the file before upload?"));
				}
				if (!needCheckNeedConvert || diaResult != DialogResult.No)
				{
					list2.Add(item2);
				}
			}
			// A Cancel from the capacity check aborts the whole transfer.
			if (DeviceManagerUtil.IsExceedMemoryCapacity(device, list2) != DialogResult.Cancel)
			{
				ShowTransferProgressWindow(create: true);
				// The task gets the node's category, its playlist (null on category pages) and the
				// main page's de-duplication helper.
				TransferTask transferTask = new TransferTask(device, list2, (resNode as IMusicNode).MusicPLType, (resNode as IMusicNode).Playlist, musicMainPage.MediaDeduplicateionUtil, this, ZALRELIN.UI.DataCollectUtil.TransferFromType.PC);
				transferTask.ProgressOwner = transferingMask;
				// Progress is scaled to 100 units per file.
				transferingMask_AsscionTask(transferTask, canStop: true, 100 * list2.Count);
				// The handlers are attached before Start, so no progress, status or completion
				// event arrives before they are in place.
				transferTask.ProgressChanged += transferingMask_TransferProgressChanged;
				transferTask.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
				transferTask.Completed += transferTask_Completed;
				transferTask.Start();
			}
		}

		/// <summary>
		/// Shared status-text sink for the import, export and device-to-device tasks. It forwards
		/// only while musicMainPage is set.
		/// </summary>
		private void transferTask_StatusTextChangedEventHandler(string statusText)
		{
			if (musicMainPage != null)
			{
				transferingMask_TransferContentChanged(statusText);
			}
		}

		/// <summary>
		/// Reports one statistics event per device-to-device export. Every key starts with the
		/// source platform's text. For a source whose OSPlatform text is P, the keys are
		/// PToDevice_ToType, PToDevice_State, PToDevice_SDType and PToDevice_FailType.
		/// </summary>
		private void exportMediaToOtherDeviceTask_Complete(object sender, SyncCompletedEventArgs e)
		{
			// Export statistics are reported only when a target device was chosen from the menu.
			if (destDevice != null)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add(device.DeviceInfo.OSPlatform.ToString() + "ToDevice_ToType", destDevice.DeviceInfo.OSPlatform.ToString());
				dictionary.Add(device.DeviceInfo.OSPlatform.ToString() + "ToDevice_State", e.Result.ToString());
				string value = "Card";
				// ExternalCard is reported only for that target platform when the extend-card
				// option is on. Every other target reports Card.
				if (destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iPhone)
				{
					value = (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceExtendCard ? "ExternalCard" : "Card");
				}
				else
				{
					value = "Card";
				}
				dictionary.Add(device.DeviceInfo.OSPlatform.ToString() + "ToDevice_SDType", value);
				dictionary.Add(device.DeviceInfo.OSPlatform.ToString() + "ToDevice_FailType", e.ErrorText);
				GACollectHelper.CollectDataByThread("MediaTo", dictionary);
			}
		}

		/// <summary>
		/// The list reloads after a transfer so new items appear.
		/// </summary>
		private void transferTask_Completed(object sender, SyncCompletedEventArgs e)
		{
			// LoadMedias touches controls, so it runs through SafeInvoke. When the import changed
			// the item count, syncVersionEx no longer matches and the list is rebuilt.
			SafeInvoke(delegate
			{
				LoadMedias();
				ShowTransferProgressWindow();
			});
		}

		/// <summary>
		/// Rebuilds the export menu each time it opens, refreshing sdCardExists before the device
		/// items are added.
		/// </summary>
		private void mnuExport_Opening(object sender, CancelEventArgs e)
		{
			sdCardExists = device.IsStorageExists;
			int index = mnuExport.Items.IndexOf(miExportPC);
			if (index >= 0)
			{
				// Everything after the PC item is rebuilt on each opening, so the device list
				// matches the devices currently connected.
				for (int num = mnuExport.Items.Count - 1; num > index; num--)
				{
					mnuExport.Items.RemoveAt(num);
				}
			}
			AddToiTunesOrDeviceSubItem(mnuExport.Items);
		}

		/// <summary>
		/// Drag-out export target. Access is checked on the parent of exportPath. The free-space
		/// check runs before the empty-list check, so a selection with no active media passes with
		/// a total of 0 and then exports nothing.
		/// </summary>
		private void OnExportToPc(string exportPath)
		{
			SafeInvoke(delegate
			{
				GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToPC", null, device);
				if (!Global.IsDicAccessControl(Path.GetDirectoryName(exportPath)))
				{
					MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
				}
				else
				{
					long num = 0L;
					List<IPlayableMedia> list = new List<IPlayableMedia>();
					for (int i = 0; i < pvMedia.SelectedItems.Count; i++)
					{
						MusicListItem musicListItem = pvMedia.SelectedItems[i] as MusicListItem;
						// Only active media are exported. The disk-space check sums the sizes of
						// exactly those items.
						if (musicListItem.Music != null && musicListItem.Music.ItemState == DataItemState.Active)
						{
							list.Add(musicListItem.Music);
							num += musicListItem.Music.Size;
						}
					}
					if (Global.IsDriveAvailable(exportPath, num))
					{
						if (list.Count > 0)
						{
							// Drag-out exports go straight into the drop folder without a playlist
							// subfolder.
							ExportMediaToPC(this, list, exportPath, bCreatePLFolder: false);
						}
					}
					else
					{
						MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
					}
				}
			});
		}

		/// <summary>
		/// Exports through a folder dialog. The export folder is stored only after the access check
		/// passes, and ExportMediaToPC then receives that stored value, which equals the chosen
		/// folder. Any exception is logged and nothing is exported.
		/// </summary>
		private void ExportToPc()
		{
			try
			{
				List<IPlayableMedia> list = new List<IPlayableMedia>();
				using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
				{
					folderBrowserDialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory;
					folderBrowserDialog.Description = ML.GetText("INF_ExportTitle", "Please select a folder:");
					// Open menus are hidden first so they do not stay on screen over the modal
					// dialog.
					if (mnuExport != null && mnuExport.Visible)
					{
						mnuExport.Hide();
					}
					if (mainMenu != null && mainMenu.Visible)
					{
						mainMenu.Hide();
					}
					if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
					{
						if (!Global.IsDicAccessControl(folderBrowserDialog.SelectedPath))
						{
							MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
						}
						else
						{
							TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory = folderBrowserDialog.SelectedPath;
							long num = 0L;
							for (int i = 0; i < pvMedia.SelectedItems.Count; i++)
							{
								MusicListItem musicListItem = pvMedia.SelectedItems[i] as MusicListItem;
								if (musicListItem.Music != null && musicListItem.Music.ItemState == DataItemState.Active)
								{
									list.Add(musicListItem.Music);
									num += musicListItem.Music.Size;
								}
							}
							if (Global.IsDriveAvailable(folderBrowserDialog.SelectedPath, num))
							{
								if (list.Count > 0)
								{
									ExportMediaToPC(this, list, TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory, bCreatePLFolder: true);
								}
							}
							else
							{
								MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Loger.WriteLine("MediaShowPage ExportToPc", ex);
			}
		}

		/// <summary>
		/// Exports media to a PC folder after the register check caps the count, keeping items in
		/// enumeration order. bCreatePLFolder passes the node's playlist to the task, or null, so
		/// only menu exports create a playlist subfolder. The task reports on a 100-unit scale and
		/// cannot be stopped.
		/// </summary>
		public void ExportMediaToPC(IWin32Window owner, IList medias, string exportFolder, bool bCreatePLFolder = true)
		{
			List<IPlayableMedia> list = new List<IPlayableMedia>();
			int actual;
			if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), medias.Count, out actual, this, "DeviceToPC"))
			{
				int num = 0;
				foreach (IPlayableMedia item in medias)
				{
					if (num >= actual)
					{
						break;
					}
					list.Add(item);
					num++;
				}
			}
			if (list.Count == 0)
			{
				return;
			}
			ShowTransferProgressWindow(create: true);
			ExportMediaToPcTask exportMediaToPcTask = new ExportMediaToPcTask(this, device, list, exportFolder, bCreatePLFolder ? (resNode as IMusicNode).Playlist : null);
			transferingMask_AsscionTask(exportMediaToPcTask, canStop: false, 100);
			exportMediaToPcTask.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
			exportMediaToPcTask.Start();
		}

		/// <summary>
		/// Builds the library export list. On a playlist page the selected active songs are
		/// followed by one PlaylistExportItem. That item is added even when no row qualifies, in
		/// which case the list holds the playlist alone. On category pages only selected active
		/// songs are sent.
		/// </summary>
		private void ExportToiTunes()
		{
			if (!musicMainPage.CheckiTunesIsRight())
			{
				return;
			}
			List<IExportItem> list = new List<IExportItem>();
			IPlaylist playlist = (resNode as MusicResNode).Playlist;
			if (playlist != null)
			{
				// Maps each exported media id to a track id. It starts at -1 and is filled by
				// exportItem_Complete as each song finishes. The playlist export item shares this
				// same dictionary.
				Dictionary<object, int> dictionary = new Dictionary<object, int>();
				// Walks all rows and tests Selected, rather than reading SelectedItems.
				foreach (MusicListItem item in pvMedia.Items)
				{
					if (item.Selected && item.PlaylistItem != null && item.Music.ItemState == DataItemState.Active)
					{
						dictionary[item.PlaylistItem.MediaId] = -1;
						MediaExportItem mediaExportItem = new MediaExportItem(item.Music);
						mediaExportItem.Tag = dictionary;
						mediaExportItem.Complete += exportItem_Complete;
						list.Add(mediaExportItem);
					}
				}
				PlaylistExportItem item2 = new PlaylistExportItem(playlist, dictionary);
				list.Add(item2);
			}
			else
			{
				foreach (MusicListItem item3 in pvMedia.Items)
				{
					if (item3.Music != null && item3.Music.ItemState == DataItemState.Active && item3.Selected)
					{
						MediaExportItem item4 = new MediaExportItem(item3.Music);
						list.Add(item4);
					}
				}
			}
			ExportMediaToItuns(device, list);
		}

		/// <summary>
		/// Records the track id of one exported song in the dictionary shared with the
		/// PlaylistExportItem. Only songs from the playlist branch subscribe, so Tag always holds
		/// that dictionary here.
		/// </summary>
		private void exportItem_Complete(object sender, EventArgs e)
		{
			MediaExportItem mediaExportItem = sender as MediaExportItem;
			if (mediaExportItem != null)
			{
				Dictionary<object, int> dictionary = mediaExportItem.Tag as Dictionary<object, int>;
				dictionary[mediaExportItem.Media.Id] = mediaExportItem.TrackId;
			}
		}

		/// <summary>
		/// Caps the items through the register check. It returns early when CheckExportDiskSpace
		/// reports too little room at the library media path. Otherwise the export task starts and
		/// cannot be stopped.
		/// </summary>
		public void ExportMediaToItuns(IMobileDevice curDevice, ICollection exportItems)
		{
			List<IExportItem> list = new List<IExportItem>();
			int actual;
			if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), exportItems.Count, out actual, this, "DeviceToiTunes"))
			{
				int num = 0;
				foreach (IExportItem item in exportItems)
				{
					if (num >= actual)
					{
						break;
					}
					list.Add(item);
					num++;
				}
			}
			if (list.Count == 0)
			{
				return;
			}
			if (!BatchExportTask.CheckExportDiskSpace(owner, iTunesLibraryHelper.ItunesMediaPath, list))
			{
				return;
			}
			ShowTransferProgressWindow(create: true);
			ExportMediaToiTunesTask exportMediaToiTunesTask = new ExportMediaToiTunesTask(owner, curDevice, list, false);
			transferingMask_AsscionTask(exportMediaToiTunesTask, canStop: false, 100);
			exportMediaToiTunesTask.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
			exportMediaToiTunesTask.Start();
		}

		private void OnExportToiTunes(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicToiTunes", null, device);
			ExportToiTunes();
		}

		/// <summary>
		/// Builds a device-to-device export from the selected active rows. A playlist page wraps
		/// each song with its playlist and passes the playlist title with isPlaylist set. A
		/// category page sends bare media with an empty name.
		/// </summary>
		private void ExportToDevice(IMobileDevice desDevice)
		{
			IPlaylist playlist = (resNode as IMusicNode).Playlist;
			if (playlist != null)
			{
				List<ExportPlaylistMedia> list = new List<ExportPlaylistMedia>();
				for (int i = 0; i < pvMedia.SelectedItems.Count; i++)
				{
					MusicListItem musicListItem = pvMedia.SelectedItems[i] as MusicListItem;
					if (musicListItem.Music != null && musicListItem.Music.ItemState == DataItemState.Active)
					{
						ExportPlaylistMedia item = new ExportPlaylistMedia(musicListItem.Music, playlist);
						// Duplicate selections are dropped before export, so each song is sent
						// once.
						if (!list.Contains(item))
						{
							list.Add(item);
						}
					}
				}
				if (list.Count > 0)
				{
					ExportMediaToOtherDevice(device, desDevice, list, playlist.Title, isPlaylist: true);
				}
				return;
			}
			List<IPlayableMedia> list2 = new List<IPlayableMedia>();
			for (int j = 0; j < pvMedia.SelectedItems.Count; j++)
			{
				MusicListItem musicListItem2 = pvMedia.SelectedItems[j] as MusicListItem;
				// Contains on the media reference keeps a song selected twice from being sent
				// twice.
				if (musicListItem2.Music != null && musicListItem2.Music.ItemState == DataItemState.Active && !list2.Contains(musicListItem2.Music))
				{
					list2.Add(musicListItem2.Music);
				}
			}
			if (list2.Count > 0)
			{
				ExportMediaToOtherDevice(device, desDevice, list2, string.Empty);
			}
		}

		/// <summary>
		/// Only one device export can be pending: a second call before OnEndChecked replaces the
		/// stored arguments. The method returns as soon as the device check is scheduled.
		/// </summary>
		public void ExportMediaToOtherDevice(IMobileDevice sourDevice, IMobileDevice desDevice, IList exportItems, string playlistName, bool isPlaylist = false)
		{
			// An offline target must be reconnected first. The dialog may replace desDevice
			// through ref, and cancelling aborts.
			if (!desDevice.Connection.IsOnline && !TunesGo.Connection.ConnectForm.ShowConnect(owner, ref desDevice))
			{
				return;
			}
			// The arguments are stored in fields because the device check finishes through the
			// OnEndChecked callback.
			this.sourceDevice = sourDevice;
			this.desDevice = desDevice;
			this.exportItems = exportItems;
			this.playlistName = playlistName;
			this.isPlaylist = isPlaylist;
			DeviceManagerUtil.IsiPodNeedFix(desDevice, OnStartCheck, OnEndChecked, null, isCustomerMode: true);
		}

		/// <summary>
		/// Shows the loading overlay while the target device is checked.
		/// </summary>
		private void OnStartCheck(object sender, EventArgs e)
		{
			ShowiPodLoadingControl(isShow: true);
		}

		private void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
		{
			// The check callback can arrive off the UI thread. The work is posted to it, and the
			// export starts only when the check result is OK.
			SafeBeginInvoke(delegate
			{
				ShowiPodLoadingControl(isShow: false);
				if (result == DeviceManagerUtil.FixDialogResult.OK)
				{
					List<object> list = new List<object>();
					int actual;
					// Same cap as the other transfers. Items beyond actual are left out in
					// enumeration order, and a grant of 0 ends the export.
					if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Media"), exportItems.Count, out actual, this, "DeviceToDevice"))
					{
						int num = 0;
						foreach (object exportItem in exportItems)
						{
							if (num >= actual)
							{
								break;
							}
							list.Add(exportItem);
							num++;
						}
					}
					if (list.Count == 0)
					{
						return;
					}
					ExportToOtherDeviceTask exportToOtherDeviceTask = new ExportToOtherDeviceTask(sourceDevice, desDevice, list, playlistName, force: false, isPlaylist);
					ShowTransferProgressWindow(create: true);
					transferingMask_AsscionTask(exportToOtherDeviceTask, canStop: false, 100);
					exportToOtherDeviceTask.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
					// Only device exports subscribe to Completed, which sends the statistics.
					exportToOtherDeviceTask.Completed += exportMediaToOtherDeviceTask_Complete;
					exportToOtherDeviceTask.Start();
				}
			});
		}

		/// <summary>
		/// The target device travels in the menu item's Tag. destDevice is assigned before the null
		/// test, so a Tag that is not a device clears it and nothing is exported.
		/// </summary>
		private void OnExportToDevice(object sender, EventArgs e)
		{
			ToolStripItem toolStripItem = sender as ToolStripItem;
			if (toolStripItem != null)
			{
				GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToDevice", null, device);
				IMobileDevice mobileDevice = (destDevice = (toolStripItem.Tag as IMobileDevice));
				if (mobileDevice != null)
				{
					ExportToDevice(mobileDevice);
				}
			}
		}

		/// <summary>
		/// The keys are the column Name strings set in InitializeComponent. A column whose Name
		/// changes no longer finds its entry and falls to a scale of 0.
		/// </summary>
		private void InitColumnsScale()
		{
			// The scales sum to 1.0 over the resizable columns. InitColumnsScale also hooks
			// SizeChanged, so column widths follow every resize.
			headerScaleDic.Add(hName.Name, 0.25);
			headerScaleDic.Add(hAlbum.Name, 0.15);
			headerScaleDic.Add(hArtist.Name, 0.15);
			headerScaleDic.Add(hTimeLength.Name, 0.1);
			headerScaleDic.Add(hSize.Name, 0.1);
			headerScaleDic.Add(hDate.Name, 0.15);
			headerScaleDic.Add(hStatus.Name, 0.1);
			// Subscribing here keeps the widths in step with every later resize. The first pass
			// comes from LoadData.
			pvMedia.SizeChanged += pvMedia_SizeChanged;
		}

		private void pvMedia_SizeChanged(object sender, EventArgs e)
		{
			pvMediaAdjustWidth();
		}

		private void pvMediaAdjustWidth()
		{
			// The finally block keeps BeginUpdate and EndUpdate paired even if a width assignment
			// throws.
			pvMedia.BeginUpdate();
			try
			{
				int num = 0;
				foreach (DORLAVIO.Ctrls.GHeader.GHeaderItem column in pvMedia.Columns)
				{
					double value = 0.0;
					// A column with no entry in headerScaleDic keeps a scale of 0.0 and is given a
					// near-zero width.
					headerScaleDic.TryGetValue(column.Name, out value);
					// hCheck and hCloudType keep their set widths and only add to the running
					// total.
					if (column == hCheck || column == hCloudType)
					{
						num += column.Width;
						continue;
					}
					// The space to share excludes the fixed-width columns. The cloud column exists
					// only on Apple devices, so its width is subtracted only there. For example, a
					// view 800 wide on Apple gives 800 - 40 - 50 = 710, and the name column at
					// 0.25 gets 177 - Adjust(3).
					int num2 = ((!musicMainPage.IsApplePlatform) ? (pvMedia.Width - hCheck.Width) : (pvMedia.Width - hCheck.Width - hCloudType.Width));
					int num3 = (int)(value * (double)num2);
					// The Adjust(3) is taken off the column itself but not off the running total,
					// so a small gap per column flows into the status column remainder.
					column.Width = num3 - Global.Adjust(3);
					num += num3;
				}
				// Any width the proportional pass left unused goes to the status column, so the
				// columns always fill the view. Math.Max keeps a negative remainder from shrinking
				// that column.
				hStatus.Width = hStatus.Width + Math.Max(pvMedia.Width - num, 0);
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Rebuilds the columns for the platform. MusicListViewComparer reads SubItems at the
		/// clicked column index, so each column's position here is also the subitem index used for
		/// text sorting. Without hCloudType, every later column moves one index left.
		/// </summary>
		private void InitPhotoView(View listView = View.Details)
		{
			pvMedia.Columns.Clear();
			// When IsApplePlatform is true there are nine columns on the Music category page and
			// eight on others. Otherwise there are seven.
			if (musicMainPage.IsApplePlatform)
			{
				pvMedia.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[8]
				{
					hCheck,
					hName,
					hCloudType,
					hTimeLength,
					hSize,
					hArtist,
					hAlbum,
					hDate
				});
				// The status column is shown only on the Apple music page.
				if ((resNode as MusicResNode).MusicPLType == MediaCategoryType.Music)
				{
					pvMedia.Columns.Add(hStatus);
				}
			}
			else
			{
				pvMedia.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[7]
				{
					hCheck,
					hName,
					hTimeLength,
					hSize,
					hArtist,
					hAlbum,
					hDate
				});
			}
			// As a child of the header cell, the cloud icon moves with its column.
			imgCloudtype.Parent = hCloudType;
			// The cloud icon and select-all checkbox are placed inside their header cells, centred
			// vertically.
			imgCloudtype.Location = new Point(3, (hCloudType.Height - imgCloudtype.Height) / 2);
			cbSelectAll.Parent = hCheck;
			// For example, with the 40-pixel check column and a 14-pixel box, the box sits at (40
			// - 14) / 2 = 13 plus Global.Adjust(2).
			cbSelectAll.Location = new Point((hCheck.Width - cbSelectAll.Width) / 2 + Global.Adjust(2), (hCheck.Height - cbSelectAll.Height) / 2);
			pvMedia.BackColor = Color.White;
			pvMedia.View = listView;
			btnDetailsView.Checked = (listView == View.Details);
			btnIconView.Checked = !(listView == View.Details);
			pvMedia.FixedItemSize = 40;
			// Headers are clickable only in Details view. pvMedia_ViewChanged keeps this setting
			// and the padding in step on later view switches.
			pvMedia.HeaderStyle = ((listView != View.Details) ? ColumnHeaderStyle.None : ColumnHeaderStyle.Clickable);
			pvMedia.Padding = ((listView == View.Details) ? new Padding(0) : new Padding(24, 10, 0, 0));
			// Rows carry checkboxes. SetButtonStatus and DeleteMusicItems work from the checked
			// state, while most menu actions use SelectedItems.
			pvMedia.CheckBoxes = true;
			pvMedia.CheckBoxSelectMode = true;
			pvMedia.SelectionMode = SelectionMode.MultiExtended;
			pvMedia.BorderSelect = true;
		}

		/// <summary>
		/// Applies icon or detail colors. The two flags are independent, and with both false only
		/// the text color changes.
		/// </summary>
		private void SetViewItemColor(bool isIcon, bool isDetail)
		{
			pvMedia.ForeColor = Color.Black;
			if (isIcon)
			{
				// Icon view uses spacing one pixel tighter than detail view.
				pvMedia.IconSpacing = new Size((int)(15f * base.AutoScaleDimensions.Width / 96f) - 1, (int)(15f * base.AutoScaleDimensions.Height / 96f) - 1);
				pvMedia.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
				pvMedia.FrameSelectionFillColor = Global.FrameSelectionFillColor;
				pvMedia.HighlightBackColor = (pvMedia.HighlightNoFocusBackColor = (pvMedia.HotlightBackColor = Global.IconHotlightBackColor));
				pvMedia.HighlightForeColor = (pvMedia.HighlightNoFocusForeColor = (pvMedia.HotlightForeColor = Global.IconHighlightForeColor));
			}
			if (isDetail)
			{
				pvMedia.IconSpacing = new Size((int)(15f * base.AutoScaleDimensions.Width / 96f), (int)(15f * base.AutoScaleDimensions.Height / 96f));
				pvMedia.GridLines = ListViewGridLines.ColumnLines;
				pvMedia.GridLinesColor = Global.GridLinesColor;
				pvMedia.HighlightBackColor = Global.HighlightBackColor;
				pvMedia.HotlightBackColor = Global.HotlightBackColor;
				pvMedia.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
				pvMedia.HighlightForeColor = Global.HighlightForeColor;
				pvMedia.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
				pvMedia.HotlightForeColor = Global.HotlightForeColor;
			}
		}

		/// <summary>
		/// Chooses the loader by category. TVShow, Movie, HomeVideo, iTunesU and
		/// PurchasedMusicVideo load no rows here, but SetButtonStatus still runs to refresh the
		/// counts and buttons.
		/// </summary>
		private void LoadMedias()
		{
			switch ((resNode as IMusicNode).MusicPLType)
			{
			case MediaCategoryType.Music:
			case MediaCategoryType.Ringtone:
			case MediaCategoryType.MusicVideo:
			case MediaCategoryType.Podcast:
			case MediaCategoryType.Voice:
			case MediaCategoryType.AudioBook:
				LoadAllMusic();
				break;
			case MediaCategoryType.All:
				LoadPlaylistMusic();
				break;
			}
			SetButtonStatus();
		}

		/// <summary>
		/// Fills the list from the whole library. The count compared with syncVersionEx includes
		/// inactive items, while only active items get rows. When IsApplePlatform is true, rows are
		/// also filtered by category; otherwise every active music item gets a row.
		/// </summary>
		private void LoadAllMusic()
		{
			int count = (musicMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.MusicManager.Musics.Count);
			// De-Dup is enabled from the raw count, even when the rebuild below is skipped.
			btnDeDuplicate.Enabled = count > 0;
			// syncVersionEx caches the item count from the last load. A matching count skips the
			// reload. Callers that must force a reload set it to -1, as synctask_Completed does.
			if (syncVersionEx == count)
			{
				return;
			}
			// Clear empties the search box without firing a search, so no old query text is left
			// for the rebuilt rows.
			Clear();
			pvMedia.BeginUpdate();
			pvMedia.Items.Clear();
			// num counts active items only. Example: 2,500 active items release the update lock
			// and pump messages at 1,000 and 2,000.
			int num = 0;
			try
			{
				if (musicMainPage.IsApplePlatform)
				{
					// Maximum counts every media item, but Value advances only for active ones.
					loadprogress.Maximum = device.MediaManager.Medias.Count;
					foreach (IPlayableMedia media in device.MediaManager.Medias)
					{
						if (media.ItemState != DataItemState.Active)
						{
							continue;
						}
						num++;
						loadprogress.Value = num;
						// Every 1000 active items the update lock is released and the message loop
						// is pumped, so the list repaints and the progress bar moves during long
						// loads. BeginUpdate is called again afterwards, so the
						// BeginUpdate/EndUpdate calls stay paired.
						if (num % 1000 == 0)
						{
							pvMedia.EndUpdate();
							loadprogress.Visible = true;
							lblStatus.Visible = false;
							emptyControl.Visible = pvMedia.Items.Count == 0;
							Application.DoEvents();
							pvMedia.BeginUpdate();
						}
						// Voice and podcast items are listed only when their extension is in the
						// music extension list. Other categories are matched on category alone.
						if (media.Category == curMediaCateGory && ((curMediaCateGory != MediaCategoryType.Voice && curMediaCateGory != MediaCategoryType.Podcast) || Global.musicSpliter.Contains(media.Extension.ToUpper())))
						{
							CreateNewMusicItem(media);
						}
					}
				}
				else
				{
					loadprogress.Maximum = device.MusicManager.Musics.Count;
					foreach (IAudio music in device.MusicManager.Musics)
					{
						if (music.ItemState == DataItemState.Active)
						{
							CreateNewMusicItem(music);
							num++;
							loadprogress.Value = num;
							if (num % 1000 == 0)
							{
								pvMedia.EndUpdate();
								loadprogress.Visible = true;
								lblStatus.Visible = false;
								emptyControl.Visible = pvMedia.Items.Count == 0;
								Application.DoEvents();
								pvMedia.BeginUpdate();
							}
						}
					}
				}
			}
			finally
			{
				pvMedia.EndUpdate();
				loadprogress.Visible = false;
				lblStatus.Visible = true;
				// The cached count is set in finally, so it is recorded even if the load throws
				// part-way. The next call then sees the count as unchanged and does not reload.
				syncVersionEx = (musicMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.MusicManager.Musics.Count);
			}
		}

		/// <summary>
		/// Fills the list in playlist order with one row per playlist entry, so a song listed twice
		/// gets two rows. The node must have a playlist, because Items is read without a null
		/// check.
		/// </summary>
		private void LoadPlaylistMusic()
		{
			// The playlist item count serves as its sync version, in the same way the library
			// count does in LoadAllMusic.
			if (syncVersionEx == (resNode as IMusicNode).Playlist.Items.Count)
			{
				return;
			}
			Clear();
			pvMedia.BeginUpdate();
			pvMedia.Items.Clear();
			int num = 0;
			try
			{
				// Builds an id-to-media lookup of the whole library, so each playlist entry
				// resolves with a key lookup instead of a scan. Duplicate ids keep the first media
				// seen.
				SortedList<object, IPlayableMedia> sortedList = new SortedList<object, IPlayableMedia>((!musicMainPage.IsApplePlatform) ? device.MusicManager.Musics.Count : device.MediaManager.Medias.Count);
				// SortedList orders its keys with the default comparer, so all media ids must be
				// mutually comparable values of one type.
				if (musicMainPage.IsApplePlatform)
				{
					foreach (IPlayableMedia media in device.MediaManager.Medias)
					{
						if (media.ItemState != DataItemState.Active)
						{
							continue;
						}
						num++;
						// While the lookup is built, messages are pumped every 1000 items without
						// releasing the update lock.
						if (num % 1000 == 0)
						{
							Application.DoEvents();
						}
						if (!sortedList.ContainsKey(media.Id))
						{
							sortedList.Add(media.Id, media);
						}
					}
				}
				else
				{
					// Inactive items enter the lookup here too. Only the IsApplePlatform branch
					// filters by ItemState.
					foreach (IPlayableMedia music in device.MusicManager.Musics)
					{
						num++;
						if (num % 1000 == 0)
						{
							Application.DoEvents();
						}
						if (!sortedList.ContainsKey(music.Id))
						{
							sortedList.Add(music.Id, music);
						}
					}
				}
				loadprogress.Maximum = (resNode as IMusicNode).Playlist.Items.Count;
				num = 0;
				foreach (IPlaylistItem item in (resNode as IMusicNode).Playlist.Items)
				{
					IPlayableMedia value = null;
					// Playlist entries whose media id is not in the library are skipped and get no
					// row. The progress still counts them.
					sortedList.TryGetValue(item.MediaId, out value);
					if (value != null)
					{
						CreateNewMusicItem(value, item);
					}
					num++;
					loadprogress.Value = num;
					if (num % 1000 == 0)
					{
						loadprogress.Visible = true;
						lblStatus.Visible = false;
						pvMedia.EndUpdate();
						emptyControl.Visible = pvMedia.Items.Count == 0;
						Application.DoEvents();
						pvMedia.BeginUpdate();
					}
				}
			}
			finally
			{
				pvMedia.EndUpdate();
				loadprogress.Visible = false;
				lblStatus.Visible = true;
				syncVersionEx = (resNode as IMusicNode).Playlist.Items.Count;
			}
		}

		/// <summary>
		/// Opens the tag panel for a row. sender is the row that raised EditID3Click, and it
		/// becomes the selection before FillID3Info reads SelectedItem. A null sender keeps the
		/// current selection.
		/// </summary>
		private void item_EditID3Click(object sender, EventArgs e)
		{
			if (sender != null)
			{
				int index = pvMedia.Items.IndexOf((MusicListItem)sender);
				pvMedia.SelectedIndex = index;
			}
			pldetails.Visible = true;
			FillID3Info();
		}

		/// <summary>
		/// Passes a row's rename on to the main page.
		/// </summary>
		private void item_NewNameEvent(NewNameEventArgs args)
		{
			if (musicMainPage != null)
			{
				musicMainPage.musicItem_NameChangedEvent(args);
			}
		}

		/// <summary>
		/// Creates one row and hooks its rename and tag-edit events. plItem is null for library
		/// rows and set for playlist rows. DeleteMusicItems uses it to tell removal from a playlist
		/// apart from deletion.
		/// </summary>
		private void CreateNewMusicItem(IPlayableMedia music, IPlaylistItem plItem = null)
		{
			MusicListItem musicListItem = new MusicListItem(this, music, plItem);
			musicListItem.NewNameEvent += item_NewNameEvent;
			musicListItem.EditID3Click += item_EditID3Click;
			musicListItem.Load(music);
			pvMedia.Items.Add(musicListItem);
		}

		private void item_DoubleClick(object sender, EventArgs e)
		{
			PlaySelectedItem(sender as MusicListItem);
		}

		/// <summary>
		/// With force true, songs are deleted from the device; with false, they are only removed
		/// from the current playlist. Both work on visible checked rows and skip cloud media.
		/// Example: three checked rows, one hidden by the search, give a count of 2 and the plural
		/// prompt.
		/// </summary>
		private void DeleteMusicItems(bool force = false)
		{
			try
			{
				string text = string.Empty;
				int num = 0;
				foreach (MusicListItem item in pvMedia.Items)
				{
					// Only visible, checked rows count, so rows hidden by the search are never
					// deleted.
					if (item != null && item.Visible && item.Checked)
					{
						num++;
					}
				}
				if (num == 1)
				{
					if (force)
					{
						text = ML.GetText("INF_DeleteSingleMusic", "Are you sure you want to delete the selected song on {0}?");
						text = string.Format(text, device.DeviceInfo.DisplayName);
					}
					else
					{
						text = ML.GetText("INF_RemoveSingleMusic", "Are you sure you want to remove the selected song from {0}?");
						text = string.Format(text, resNode.Text);
					}
				}
				else if (force)
				{
					text = ML.GetText("INF_DeleteMusics", "Are you sure you want to delete  these {0} songs on {1}?");
					text = string.Format(text, num, device.DeviceInfo.DisplayName);
				}
				else
				{
					text = ML.GetText("INF_RemoveMusics", "Are you sure you want to remove  these {0} songs from {1}?");
					text = string.Format(text, num, resNode.Text);
				}
				// Cloud items are always skipped below, so the prompt warns about them on Apple
				// devices.
				if (musicMainPage.IsApplePlatform)
				{
					text = ((!force) ? (text + ML.GetText("INF_CloudCannotDelete", "(Cloud files can't be deleted.)")) : (text + ML.GetText("INF_CloundCannotRemoved", "(Cloud files can't be removed from the playlist.)")));
				}
				List<MusicListItem> list = new List<MusicListItem>();
				DialogResult dialogResult = MsgBox.ShowQuestion(text);
				IPlaylist playlist = (resNode as IMusicNode).Playlist;
				// Any answer other than Yes leaves every row and playlist untouched.
				if (dialogResult == DialogResult.Yes)
				{
					// The progress window opens before any change. synctask_Completed, or a
					// finally block that collected nothing, closes it again.
					ShowTransferProgressWindow(create: true);
					new List<string>();
					// Playlist branch. Checked rows either leave only this playlist (remove) or
					// are deleted from the device, together with their entries in every playlist
					// (force). Cloud media is skipped in both cases.
					if (playlist != null)
					{
						// When the manager supports transactions, all changes are batched and
						// committed in finally. The commit task later reports the deleted rows to
						// synctask_Completed, which takes them out of the view.
						if (musicMainPage.Device.MediaManager is IMobileTransaction)
						{
							(musicMainPage.Device.MediaManager as IMobileTransaction).BeginTransaction();
						}
						try
						{
							foreach (MusicListItem item2 in pvMedia.Items)
							{
								if (DeviceManagerUtil.IsCloudMedia(item2.Music))
								{
									continue;
								}
								if (item2.PlaylistItem != null && item2.Visible && item2.Checked)
								{
									if (force)
									{
										list.Add(item2);
										item2.DeleteMusic();
										musicMainPage.MediaDeduplicateionUtil.RemoveItem(item2.Music);
										// Deleting a song from the device also removes its entries
										// from every playlist and saves each playlist, so no
										// playlist is left pointing at a missing media id.
										foreach (IPlaylist item3 in musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists)
										{
											foreach (IPlaylistItem item4 in item3.Items)
											{
												if (item4.MediaId.Equals(item2.Music.Id))
												{
													item4.Delete();
												}
											}
											item3.Save();
										}
									}
									else
									{
										item2.DeleteFromPlayList();
										list.Add(item2);
									}
									// Each changed media is saved at once, before the playlist
									// save below.
									item2.Music.Save();
								}
								else if (item2.Visible && item2.Checked)
								{
									list.Add(item2);
									item2.DeleteMusic();
									musicMainPage.MediaDeduplicateionUtil.RemoveItem(item2.Music);
									item2.Music.Save();
								}
							}
							if (list.Count > 0)
							{
								// The deleted rows are passed as user state. synctask_Completed
								// reads them back from e.UserState to remove exactly those rows.
								IAsyncTask asyncTask = playlist.Save(null, list);
								if (!musicMainPage.IsApplePlatform)
								{
									asyncTask.ProgressChanged += transferingMask_TransferProgressChanged;
									transferingMask_AsscionTask(asyncTask, canStop: true, 100);
									asyncTask.Completed += synctask_Completed;
									string statusText = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
									transferingMask_TransferContentChanged(statusText);
								}
							}
							// This return still runs the finally block below, so the transaction
							// commits before the method exits. The code after this block runs only
							// when the page has no playlist.
							return;
						}
						finally
						{
							if (musicMainPage.Device.MediaManager is IMobileTransaction)
							{
								// With nothing collected, no commit task is started, and the
								// progress window is closed here instead.
								if (list.Count > 0)
								{
									IAsyncTask asyncTask2 = (musicMainPage.Device.MediaManager as IMobileTransaction).Commit(synctask_Completed, list);
									transferingMask_AsscionTask(asyncTask2, canStop: true, 100);
									asyncTask2.ProgressChanged += transferingMask_TransferProgressChanged;
									string statusText2 = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
									transferingMask_TransferContentChanged(statusText2);
								}
								else
								{
									ShowTransferProgressWindow();
								}
							}
						}
					}
					if (musicMainPage.Device.MediaManager is IMobileTransaction)
					{
						(musicMainPage.Device.MediaManager as IMobileTransaction).BeginTransaction();
					}
					try
					{
						foreach (MusicListItem item5 in pvMedia.Items)
						{
							// On a category page, every visible checked non-cloud row is deleted
							// from the device, and its entries are taken out of every playlist.
							if (item5.Visible && item5.Checked && !DeviceManagerUtil.IsCloudMedia(item5.Music))
							{
								list.Add(item5);
								item5.DeleteMusic();
								musicMainPage.MediaDeduplicateionUtil.RemoveItem(item5.Music);
								foreach (IPlaylist item6 in (!musicMainPage.IsApplePlatform) ? device.MusicManager.Playlists : device.MediaManager.Playlists)
								{
									foreach (IPlaylistItem item7 in item6.Items)
									{
										if (item7.MediaId.Equals(item5.Music.Id))
										{
											item7.Delete();
										}
									}
									item6.Save();
								}
							}
						}
						if (list.Count > 0 && device != null)
						{
							// Apple managers save synchronously here, and row removal comes from
							// the transaction commit in finally. Other managers run an async save
							// whose completion removes the rows.
							if (musicMainPage.IsApplePlatform)
							{
								device.MediaManager.Save();
							}
							else
							{
								IAsyncTask asyncTask3 = device.MusicManager.Save(null, list);
								transferingMask_AsscionTask(asyncTask3, canStop: true, 100);
								asyncTask3.ProgressChanged += transferingMask_TransferProgressChanged;
								asyncTask3.Completed += synctask_Completed;
								string statusText3 = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
								transferingMask_TransferContentChanged(statusText3);
							}
						}
					}
					finally
					{
						if (musicMainPage.Device.MediaManager is IMobileTransaction)
						{
							if (list.Count > 0)
							{
								IAsyncTask asyncTask4 = (musicMainPage.Device.MediaManager as IMobileTransaction).Commit(synctask_Completed, list);
								transferingMask_AsscionTask(asyncTask4, canStop: true, 100);
								asyncTask4.ProgressChanged += transferingMask_TransferProgressChanged;
								string statusText4 = ML.GetText("INF_DeletingMusic", "Deleting now,please Wait a moment...");
								transferingMask_TransferContentChanged(statusText4);
							}
							else
							{
								ShowTransferProgressWindow();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Loger.Write(ex);
			}
		}

		/// <summary>
		/// Runs when a save or commit finishes. UserState must be the List&lt;MusicListItem&gt;
		/// passed by DeleteMusicItems. Exactly those rows are removed, and then the progress window
		/// closes.
		/// </summary>
		private void synctask_Completed(object sender, SyncCompletedEventArgs e)
		{
			SafeInvoke(delegate
			{
				List<MusicListItem> list = e.UserState as List<MusicListItem>;
				pvMedia.BeginUpdate();
				try
				{
					foreach (MusicListItem item in list)
					{
						pvMedia.Items.Remove(item);
					}
				}
				finally
				{
					pvMedia.EndUpdate();
				}
				// Resetting the cached version to -1 forces the next LoadMedias to rebuild the
				// list from the device.
				syncVersionEx = -1;
				ShowTransferProgressWindow();
			});
		}

		private void miPlay_Click(object sender, EventArgs e)
		{
			PlaySelectedItem();
		}

		/// <summary>
		/// Opens the duplicate finder modally, passing the main page's category list, or null when
		/// there is no main page. When the form reports changed data, the page reloads through the
		/// refresh handler.
		/// </summary>
		private void btnDeDuplicate_Click(object sender, EventArgs e)
		{
			ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("MusicDuplcate");
			GACollectHelper.CollectDataByPlatfrom("Music", "MusicDuplcate", null, device);
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicDuplcate0", null, device);
			using (DevDuplicateMediasForm devDuplicateMediasForm = new DevDuplicateMediasForm(device, (musicMainPage == null) ? null : musicMainPage.GetCategoryList()))
			{
				devDuplicateMediasForm.ShowDialog(this);
				if (devDuplicateMediasForm.NeedReloadDate)
				{
					btnRefresh_Click(btnRefresh, e);
				}
			}
		}

		/// <summary>
		/// Reloads through the main page, which holds the device data.
		/// </summary>
		private void btnRefresh_Click(object sender, EventArgs e)
		{
			musicMainPage.LoadMediaData(isRefresh: true);
		}

		/// <summary>
		/// The toolbar button deletes on category pages and removes on playlist pages. The context
		/// menu offers both.
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			if ((resNode as MusicResNode).Playlist == null)
			{
				miDelete_Click(sender, e);
			}
			else
			{
				miRemove_Click(sender, e);
			}
		}

		/// <summary>
		/// Runs each time the page is shown. A matching syncVersionEx makes repeat shows cheap.
		/// </summary>
		private void MusicPage_VisibleChanged(object sender, EventArgs e)
		{
			if (base.Visible)
			{
				LoadMedias();
			}
		}

		/// <summary>
		/// Selects or clears every row according to the box's state after the click, inside one
		/// update block.
		/// </summary>
		private void cbSelectAll_Click(object sender, EventArgs e)
		{
			pvMedia.BeginUpdate();
			try
			{
				if (cbSelectAll.Checked)
				{
					pvMedia.SelectAll();
				}
				else
				{
					pvMedia.ClearSelected();
				}
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Control.ModifierKeys reads the live keyboard state. Ctrl+A selects all rows and
		/// refreshes the buttons at once.
		/// </summary>
		private void pvMedia_KeyDown(object sender, KeyEventArgs e)
		{
			if ((Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control && e.KeyCode == System.Windows.Forms.Keys.A)
			{
				pvMedia.SelectAll();
				SetButtonStatus();
			}
		}

		/// <summary>
		/// Runs on every selection change, including a change to no selection, in which case
		/// FillID3Info closes the tag panel.
		/// </summary>
		private void pvMedia_SelectedIndexChanged(object sender, EventArgs e)
		{
			GPhotoView photoView = sender as GPhotoView;
			if (photoView != null && photoView.SelectedItem != null)
			{
				// The previously selected row leaves edit mode before the selection moves.
				if (selectedMusicItem != null)
				{
					selectedMusicItem.EndEdit(true);
				}
				selectedMusicItem = (photoView.SelectedItem as MusicListItem);
			}
			SetButtonStatus();
			FillID3Info();
		}

		private void pvMedia_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Column 0 is the checkbox column. The check and status columns never sort.
			if (pvMedia.Items.Count >= 1 && e.Column != 0)
			{
				DORLAVIO.Ctrls.GHeader.GHeaderItem gHeaderItem = pvMedia.Columns[e.Column];
				if (gHeaderItem != null && gHeaderItem != hStatus && gHeaderItem != hCheck)
				{
					// Clicking the same header cycles its direction. If the cycle lands on None,
					// it is forced to Ascending, so a click always produces a sort.
					gHeaderItem.SpinSortDirection();
					if (gHeaderItem.SortDirection == SortOrder.None)
					{
						gHeaderItem.SortDirection = SortOrder.Ascending;
					}
					SortOrder sortDirection = gHeaderItem.SortDirection;
					// Only one column keeps a direction. GetCurrentSort relies on this to find the
					// active sort column.
					foreach (DORLAVIO.Ctrls.GHeader.GHeaderItem column in pvMedia.Columns)
					{
						if (column != gHeaderItem)
						{
							column.SortDirection = SortOrder.None;
						}
					}
					// The typed comparers read Duration, Size and AddedTime directly, so those
					// columns sort by value rather than by formatted text. For example, "9 MB"
					// sorts below "10 MB".
					ColumDataType cdtType = GetCdtType(gHeaderItem);
					pvMedia.Sort(new MusicListViewComparer(e.Column, cdtType, sortDirection));
				}
			}
		}

		/// <summary>
		/// Maps the time, size and date headers to typed comparisons. Every other header sorts as
		/// text.
		/// </summary>
		private ColumDataType GetCdtType(DORLAVIO.Ctrls.GHeader.GHeaderItem item)
		{
			ColumDataType result = ColumDataType.cdtOthers;
			if (item == hTimeLength)
			{
				result = ColumDataType.cdtDouble;
			}
			else if (item == hSize)
			{
				result = ColumDataType.cdtLong;
			}
			else if (item == hDate)
			{
				result = ColumDataType.cdtDatdTime;
			}
			return result;
		}

		/// <summary>
		/// Keeps the headers and padding matched to the view, as InitPhotoView does at start.
		/// </summary>
		private void pvMedia_ViewChanged(object sender, EventArgs e)
		{
			if (pvMedia.View == View.Details)
			{
				pvMedia.HeaderStyle = ColumnHeaderStyle.Clickable;
				pvMedia.Padding = new Padding(0);
			}
			else
			{
				pvMedia.HeaderStyle = ColumnHeaderStyle.None;
				pvMedia.Padding = new Padding(24, 10, 0, 0);
			}
		}

		/// <summary>
		/// Public, so callers can reset the filter. Both loaders call it before rebuilding.
		/// </summary>
		public void Clear()
		{
			searchBar.SearchTextChanged -= searchBar_SearchTextChanged;
			// The handler is detached while the text is cleared, so clearing does not start a
			// search and a re-sort.
			searchBar.Text = string.Empty;
			searchBar.SearchTextChanged += searchBar_SearchTextChanged;
		}

		private void searchBar_SearchTextChanged(object sender, EventArgs e)
		{
			SetSearch();
		}

		/// <summary>
		/// Recounts rows and updates the buttons, the select-all box and the status line. Example:
		/// 3 checked visible rows out of 120 show "3 of 120 item(s)," with the size of those three.
		/// With none checked, the line shows 120 items and the size of all rows.
		/// </summary>
		public void SetButtonStatus()
		{
			bool flag = true;
			sdCardExists = device.IsStorageExists;
			long num = 0L;
			long num2 = 0L;
			int num3 = 0;
			int num4 = 0;
			int num5;
			foreach (MusicListItem item in pvMedia.Items)
			{
				if (item.Checked && item.Visible)
				{
					num3++;
				}
				if (item.Visible)
				{
					num4++;
				}
				// The selected size counts only checked, visible rows that are not new. The total
				// size counts every row.
				if (item.Music != null && item.Music.ItemState != DataItemState.New && item.Visible && item.Checked)
				{
					num = num + item.Music.Size;
				}
				num2 += item.Music.Size;
			}
			// Export and delete need a storage card and at least one checked, visible row.
			num5 = ((sdCardExists && num3 > 0) ? 1 : 0);
			btnExport.Enabled = ((byte)num5 != 0 && flag);
			btnDelete.Enabled = ((byte)num5 != 0);
			// This tests the row count, not the visible rows, so a search that hides every row
			// does not show the empty placeholder.
			bool flag3 = pvMedia.Items.Count == 0;
			emptyControl.Visible = flag3;
			imghLine.Visible = (flag3 || btnIconView.Checked);
			// The storage warning appears only on an empty list. Otherwise the description is
			// cleared.
			emptyControl.Description = ((!sdCardExists && flag3) ? ML.GetText("INF_NosdCardExists", "SD card is unavaliable.please install SD card firstly.") : string.Empty);
			btnAdd.Enabled = sdCardExists;
			// The header checkbox is checked only when every visible row is checked, unchecked
			// when none is, and indeterminate otherwise.
			if (num3 > 0 && num3 == num4)
			{
				cbSelectAll.CheckState = CheckState.Checked;
			}
			else if (num3 == 0)
			{
				cbSelectAll.CheckState = CheckState.Unchecked;
			}
			else
			{
				cbSelectAll.CheckState = CheckState.Indeterminate;
			}
			string value = string.Empty;
			value = ((num3 <= 0) ? string.Format(ML.GetText("INF_AllCount", "{0} items, {1}"), pvMedia.Items.Count, Global.GetFileSizeStr(num2)) : string.Format(ML.GetText("INF_SelectItemsCount", "{0} of {1} item(s),{2}"), num3, pvMedia.Items.Count, Global.GetFileSizeStr(num)));
			lblStatus.Text = value;
		}

		/// <summary>
		/// Switching between detail and icon view re-applies the colors and re-runs the search,
		/// which re-sorts and recounts.
		/// </summary>
		private void btnDetailsView_CheckedChanged(object sender, EventArgs e)
		{
			if (btnDetailsView.Checked)
			{
				SetViewItemColor(isIcon: false, isDetail: true);
			}
			else
			{
				SetViewItemColor(isIcon: true, isDetail: false);
			}
			SetSearch();
		}

		private void butDetails_Click(object sender, EventArgs e)
		{
			pldetails.Visible = false;
		}

		/// <summary>
		/// With fixing allowed, the batch fix runs on an AsyncTask. Otherwise the panel opens for
		/// manual editing.
		/// </summary>
		private void miFixMusix_Click(object sender, EventArgs e)
		{
			if (ID3FixSwitcher.AllowFixID3Info())
			{
				// The task's user state is true, which AutoFixTaskAdapter passes on as menuFix, so
				// only the selected rows are fixed. The menu item stays disabled until a failure
				// or an empty save pass enables it again.
				new AsyncTask(AutoFixTaskAdapter, true, AutoFixTaskAdapterCompleted, null).Start();
				miFixMusix.Enabled = false;
			}
			else
			{
				pldetails.Visible = true;
				FillID3Info();
			}
		}

		public void SetSearch()
		{
			// The search text is trimmed and converted from full-width to half-width characters,
			// so both forms match the same titles.
			string findText = Global.SBCToDBC(searchBar.Text.Trim());
			Search(findText);
		}

		/// <summary>
		/// Walks pvMedia.GControls and sets each row's Visible. Example: the text "love" keeps a
		/// row titled "Lovely" and a row whose artist contains "LOVE", and hides the rest.
		/// </summary>
		public void Search(string findText)
		{
			pvMedia.BeginUpdate();
			try
			{
				foreach (GControl item in pvMedia.GControls)
				{
					MusicListItem musicListItem = item as MusicListItem;
					if (musicListItem != null)
					{
						string title = musicListItem.Music.Title;
						string album = musicListItem.Music.Album;
						string artist = musicListItem.Music.Artist;
						// An empty search shows every row. Otherwise a row stays visible if its
						// title, album or artist contains the text, ignoring case.
						if (string.IsNullOrEmpty(findText) || (!string.IsNullOrEmpty(title) && title.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0) || (!string.IsNullOrEmpty(album) && album.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0) || (!string.IsNullOrEmpty(artist) && artist.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0))
						{
							musicListItem.Visible = true;
						}
						else
						{
							musicListItem.Visible = false;
						}
					}
				}
				// Sort and SetButtonStatus run inside the same update block, so the list repaints
				// once.
				Sort();
				SetButtonStatus();
			}
			finally
			{
				pvMedia.EndUpdate();
			}
		}

		/// <summary>
		/// Re-applies the header that last received a direction.
		/// </summary>
		private void Sort()
		{
			int index = default(int);
			SortOrder order = default(SortOrder);
			if (GetCurrentSort(out index, out order))
			{
				DORLAVIO.Ctrls.GHeader.GHeaderItem gHeaderItem = pvMedia.Columns[index];
				if (gHeaderItem != null)
				{
					ColumDataType cdtType = GetCdtType(gHeaderItem);
					pvMedia.Sort(new MusicListViewComparer(index, cdtType, order));
				}
			}
		}

		/// <summary>
		/// Returns the position of the first column that has a direction. Example: with
		/// IsApplePlatform true and Size sorted, the count passes hCheck, hName, hCloudType and
		/// hTimeLength, which gives index 4.
		/// </summary>
		private bool GetCurrentSort(out int index, out SortOrder order)
		{
			index = 0;
			foreach (DORLAVIO.Ctrls.GHeader.GHeaderItem column in pvMedia.Columns)
			{
				if (column.SortDirection != SortOrder.None)
				{
					order = column.SortDirection;
					return true;
				}
				index++;
			}
			// Returns -1 and None when no column carries a direction. Sort then leaves the order
			// untouched.
			index = -1;
			order = SortOrder.None;
			return false;
		}

		/// <summary>
		/// Fills an export menu with the library item and one item per other connected device. Both
		/// the toolbar export menu and the context menu's Export submenu use it.
		/// </summary>
		private void AddToiTunesOrDeviceSubItem(ToolStripItemCollection dropDownItems)
		{
			string text = ML.GetText("INF_ExportITunes", "Export to iTunes");
			// The library item is added only when Global.hasBeyond1015System is false.
			if (!Global.hasBeyond1015System)
			{
				Global.addItemToItems(dropDownItems, text, OnExportToiTunes);
			}
			ToolStripSeparator toolStripSeparator = null;
			// The separator is added only when another device is connected. It stays hidden if
			// none of those devices gets a menu item.
			if (DeviceManager.Devices.Count > 1)
			{
				toolStripSeparator = new ToolStripSeparator();
				dropDownItems.Add(toolStripSeparator);
			}
			int num = 0;
			foreach (IMobileDevice device in DeviceManager.Devices)
			{
				// Lists only other devices whose platform is supported and known. Each item
				// carries its device in Tag for OnExportToDevice.
				if (this.device != device && ConnectionFilter.IsSupportPlatform(device.Connection.DeviceInfo.OSPlatform) && device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Unknown)
				{
					string text2 = string.Format(ML.GetText("INF_ExportTo ", "Export to ") + " {0}", device.DeviceInfo.DisplayName);
					// For Arabic, the device name goes before the localized prefix.
					if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.Arabic)
					{
						text2 = string.Format("{0} " + ML.GetText("INF_ExportTo ", "Export to "), device.DeviceInfo.DisplayName);
					}
					Global.addItemToItems(dropDownItems, text2, OnExportToDevice).Tag = device;
					num++;
				}
			}
			if (toolStripSeparator != null)
			{
				toolStripSeparator.Visible = (num > 0);
			}
		}

		/// <summary>
		/// Prepares the context menu for the current selection: playlist targets, export targets,
		/// enabled states, and the fix and ringtone items.
		/// </summary>
		private void mainMenu_Opening(object sender, CancelEventArgs e)
		{
			if (pvMedia.SelectedItems.Count == 0)
			{
				// Opening is cancelled with nothing selected, but the items below are still
				// rebuilt.
				e.Cancel = true;
			}
			pvMedia.Focus();
			IMusicNode musicNode = resNode as IMusicNode;
			if (musicNode == null)
			{
				e.Cancel = true;
			}
			// Playlist targets are offered only on the music page or inside a playlist. The
			// current playlist is left out.
			if (musicNode.MusicPLType == MediaCategoryType.Music || (musicNode.Playlist != null && musicNode.MusicPLType == MediaCategoryType.All))
			{
				// The playlist submenu is rebuilt on every opening, so new or renamed playlists
				// appear.
				miAddToPlaylist.DropDownItems.Clear();
				miAddToPlaylist.TextImageRelation = TextImageRelation.TextBeforeImage;
				IPlaylists iPlaylists = (musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists);
				if (iPlaylists != null)
				{
					foreach (IPlaylist item in iPlaylists)
					{
						if (item != (resNode as IMusicNode).Playlist)
						{
							ToolStripMenuItem toolStripMenuItem = Global.addItemToItems(miAddToPlaylist.DropDownItems, item.Title, item_DropDownItemClicked);
							toolStripMenuItem.Tag = item;
							miAddToPlaylist.DropDownItems.Add(toolStripMenuItem);
						}
					}
				}
				ToolStripSeparator value = new ToolStripSeparator();
				if (miAddToPlaylist.DropDownItems.Count > 0)
				{
					miAddToPlaylist.DropDownItems.Add(value);
				}
				Global.addItemToItems(miAddToPlaylist.DropDownItems, ML.GetText("INF_NewPlayList", "New Playlist"), item_DropDownItemClicked);
			}
			else
			{
				// Other categories hide both the playlist item and its separator.
				miAddToPlaylist.Visible = (Separator3.Visible = false);
			}
			miExport.DropDownItems.Clear();
			string text = ML.GetText("INF_ExportToPC", "My Computer");
			Global.addItemToItems(miExport.DropDownItems, text, miExportPC_Click);
			AddToiTunesOrDeviceSubItem(miExport.DropDownItems);
			// Rename and Property need exactly one selected row. The other actions need at least
			// one.
			int count = pvMedia.SelectedItems.Count;
			bool enabled = count > 0;
			btnExport.Enabled = (miExport.Enabled = enabled);
			miAddToPlaylist.Enabled = enabled;
			miDelete.Enabled = enabled;
			miRename.Enabled = (count == 1);
			miProperty.Enabled = (count == 1);
			miRemove.Enabled = enabled;
			// A row being renamed cannot be renamed again or added to a playlist.
			if (count == 1 && ((MusicListItem)pvMedia.SelectedItems[0]).Editing)
			{
				miAddToPlaylist.Enabled = false;
				miRename.Enabled = false;
			}
			miFixMusix.Enabled = CanAutoFixMusic();
			if (IsSupportFixMediaInfo() && (resNode as MusicResNode).MusicPLType == MediaCategoryType.Music)
			{
				miFixMusix.Visible = true;
				toolStripSeparator1.Visible = true;
			}
			else
			{
				miFixMusix.Visible = false;
				toolStripSeparator1.Visible = false;
			}
			SetRingtoneMenuItemEnable();
		}

		/// <summary>
		/// Enables Ringtone Maker for one qualifying song on the Music category page. Other
		/// categories hide it.
		/// </summary>
		private void SetRingtoneMenuItemEnable()
		{
			if ((resNode as MusicResNode).MusicPLType != MediaCategoryType.Music)
			{
				miRingtoneMaker.Visible = false;
				return;
			}
			miRingtoneMaker.Visible = true;
			if (pvMedia.SelectedItems.Count != 1)
			{
				miRingtoneMaker.Enabled = false;
				return;
			}
			MusicListItem musicListItem = pvMedia.SelectedItems[0] as MusicListItem;
			// The ringtone maker needs exactly one active, non-empty, non-editing song whose
			// extension is on the maker's filter list.
			if (musicListItem == null || musicListItem.IsEditing || musicListItem.Music.ItemState != DataItemState.Active || musicListItem.Music.Size == 0L || string.IsNullOrEmpty(musicListItem.Music.Extension))
			{
				miRingtoneMaker.Enabled = false;
			}
			else
			{
				miRingtoneMaker.Enabled = RingtoneMakerForm.Filter.Contains(musicListItem.Music.Extension.ToLower());
			}
		}

		/// <summary>
		/// Walks the selection in order. A row that is fixing or has a finished query returns false
		/// at once, and the first row still in the None state returns true. Rows in any other state
		/// are passed over, so a selection holding only such rows returns false.
		/// </summary>
		private bool CanAutoFixMusic()
		{
			int num = 0;
			foreach (MusicListItem selectedItem in pvMedia.SelectedItems)
			{
				if (selectedItem.ID3FixController.ID3FixStatus == ZALRELIN.UI.ID3Match.MediaID3FixStatus.ID3Fixing || selectedItem.ID3FixController.ID3FixStatus == ZALRELIN.UI.ID3Match.MediaID3FixStatus.ID3QueryFinished)
				{
					return false;
				}
				if (selectedItem.ID3FixController.ID3FixStatus == ZALRELIN.UI.ID3Match.MediaID3FixStatus.None)
				{
					num++;
					break;
				}
			}
			return num > 0;
		}

		private void miExportPC_Click(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicExportToPC", null, device);
			ExportToPc();
		}

		/// <summary>
		/// Sets the device's call ringtone to the selected song's device path and saves. The result
		/// arrives at OnSetRingTone.
		/// </summary>
		private void miSetPhoneRing_Click(object sender, EventArgs e)
		{
			MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
			if (musicListItem != null)
			{
				device.Settings.SoundSetting.CallRingtone = musicListItem.Music.Path;
				device.Settings.SoundSetting.Save(OnSetRingTone);
			}
		}

		private void OnSetRingTone(object sender, SyncCompletedEventArgs e)
		{
			// The save callback is marshalled to the UI thread before a message box is shown.
			SafeInvoke(new SyncCompletedHandler(SafeSetRingTone), new object[] { sender, e });
		}

		/// <summary>
		/// Reports the save result on the UI thread.
		/// </summary>
		private void SafeSetRingTone(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result == SyncResult.Success)
			{
				MsgBox.ShowInfo(ML.GetText("INF_SetRingToneSuccess", "Congrats! A new ringtone has been set."));
			}
			else
			{
				MsgBox.ShowError(ML.GetText("INF_SetRingToneFailed", "Sorry! Can't set new ringtone"));
			}
		}

		private void miSetAlarmRing_Click(object sender, EventArgs e)
		{
			MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
			if (musicListItem != null)
			{
				device.Settings.SoundSetting.CallRingtone = musicListItem.Music.Path;
				device.Settings.SoundSetting.Save(OnSetRingTone);
			}
		}

		/// <summary>
		/// Same flow for the reminder alert tone.
		/// </summary>
		private void miSetNotifyRing_Click(object sender, EventArgs e)
		{
			MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
			if (musicListItem != null)
			{
				device.Settings.SoundSetting.ReminderAlertRingtone = musicListItem.Music.Path;
				device.Settings.SoundSetting.Save(OnSetRingTone);
			}
		}

		/// <summary>
		/// Starts inline rename on the selected row unless it is cloud media. A finished rename
		/// reaches item_NewNameEvent.
		/// </summary>
		private void miRename_Click(object sender, EventArgs e)
		{
			MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
			if (musicListItem != null)
			{
				if (DeviceManagerUtil.IsCloudMedia(musicListItem.Music))
				{
					MsgBox.ShowInfo(ML.GetText("INF_RenameCloudtip", "Cloud files can't be renamed."));
				}
				else
				{
					musicListItem.Editing = true;
				}
			}
		}

		/// <summary>
		/// Records the delete and then deletes the checked rows from the device. A single selected
		/// row that is still being renamed cancels the delete.
		/// </summary>
		private void miDelete_Click(object sender, EventArgs e)
		{
			ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("MusicDelete");
			GACollectHelper.CollectDataByPlatfrom("Music", "MusicDelete", null, device);
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicDelete0", null, device);
			if (pvMedia.SelectedItems.Count == 1)
			{
				MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
				if (musicListItem != null && musicListItem.Editing)
				{
					return;
				}
			}
			DeleteMusicItems(force: true);
		}

		/// <summary>
		/// Creates a playlist based on expectTitle, using the "{0}{1}" format to join a suffix when
		/// the title is taken, and returns it. The caller adds songs and saves it.
		/// </summary>
		public IPlaylist CreatePlaylist(string expectTitle)
		{
			List<string> list = new List<string>();
			IPlaylists iPlaylists = (musicMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists);
			foreach (IPlaylist item in iPlaylists)
			{
				list.Add(item.Title);
			}
			// Appends to the expected title as needed so it does not clash with an existing
			// playlist title.
			string title = Global.GenerateNewName(expectTitle, list, "{0}{1}");
			return iPlaylists.Add(title);
		}

		/// <summary>
		/// Handles both kinds of playlist menu item. The new-playlist entry is recognized by
		/// comparing its text with the localized label, and only while the page's Tag is null.
		/// Every other item carries its playlist in Tag.
		/// </summary>
		private void item_DropDownItemClicked(object sender, EventArgs e)
		{
			string text = (sender as ToolStripMenuItem).Text;
			object tag = (sender as ToolStripMenuItem).Tag;
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicToPlaylist", null, device);
			// Only the "New Playlist" item creates a playlist. Its name is made unique, the
			// selection is added, and the save callback adds the tree node.
			if (text == ML.GetText("INF_NewPlayList", "New Playlist") && base.Tag == null)
			{
				IPlaylist iPlaylist = CreatePlaylist(ML.GetText("INF_NewPlayList", "New playlist"));
				if (pvMedia.SelectedItems.Count > 0)
				{
					foreach (MusicListItem selectedItem in pvMedia.SelectedItems)
					{
						// A new playlist takes every selected id without a duplicate check.
						iPlaylist.Items.Add(selectedItem.Music.Id);
					}
				}
				// The playlist is the save's user state, so OnCreatPLSavePlaylist can add its tree
				// node.
				iPlaylist.Save(OnCreatPLSavePlaylist, iPlaylist);
			}
			else
			{
				if (!(tag is IPlaylist iPlaylist2))
				{
					return;
				}
				if (pvMedia.SelectedItems.Count > 0)
				{
					foreach (MusicListItem selectedItem2 in pvMedia.SelectedItems)
					{
						// Songs already in the target playlist are skipped, so no duplicate
						// entries are added.
						bool flag = false;
						foreach (IPlaylistItem item in iPlaylist2.Items)
						{
							if (item.MediaId.Equals(selectedItem2.Music.Id))
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							iPlaylist2.Items.Add(selectedItem2.Music.Id);
						}
					}
				}
				// An existing playlist is saved without a callback, so no node changes.
				iPlaylist2.Save();
			}
		}

		/// <summary>
		/// The selection count read here, when the save completes, goes into the node arguments.
		/// </summary>
		public void OnCreatPLSavePlaylist(object sender, SyncCompletedEventArgs e)
		{
			SafeInvoke(delegate
			{
				IPlaylist iPlaylist = e.UserState as IPlaylist;
				// The node is added only after a successful save. A failed save shows a message.
				if (e.Status == TaskCompletedStatus.Completed && iPlaylist != null && musicMainPage != null)
				{
					AddPlaylistNodeArgs args = new AddPlaylistNodeArgs(iPlaylist, pvMedia.SelectedItems.Count, selected: false);
					musicMainPage.musicPage_AddPlaylistNodeEnent(args);
				}
				if (e.Status == TaskCompletedStatus.Faulted)
				{
					MsgBox.ShowInfo(ML.GetText("INF_AddPlayListFailed", "Fail to create playlist"));
				}
			});
		}

		private void miRemove_Click(object sender, EventArgs e)
		{
			DeleteMusicItems(force: false);
		}

		/// <summary>
		/// Opens the details form for selectedMusicItem, the last row that became selected.
		/// </summary>
		private void miProperty_Click(object sender, EventArgs e)
		{
			if (pvMedia.SelectedItems != null && pvMedia.SelectedItems.Count > 0)
			{
				MusicListItem musicListItem = selectedMusicItem;
				if (musicListItem != null)
				{
					using (MediaDetailsForm mediaDetailsForm = new MediaDetailsForm(musicListItem.Music, device))
					{
						mediaDetailsForm.ShowDialog(this);
					}
				}
			}
		}

		private void pvMedia_DoubleClick(object sender, EventArgs e)
		{
			PlaySelectedItem();
		}

		/// <summary>
		/// Plays the given row, or the last selected row when item is null.
		/// </summary>
		public void PlaySelectedItem(MusicListItem item = null)
		{
			MusicListItem musicListItem = ((item != null) ? item : selectedMusicItem);
			// Only active, visible rows play. The whole list is handed to the player as its queue.
			if (musicListItem != null && musicListItem.Music.ItemState == DataItemState.Active && musicListItem.Visible)
			{
				Play(new MusicPlayList(pvMedia.Items), selectedMusicItem.Index);
			}
		}

		/// <summary>
		/// Hands the queue and the start index to the shared player form.
		/// </summary>
		private void Play(ZALRELIN.UI.MediaPlay.IMediaPlayList playlist, int index)
		{
			AVPlayForm.GetInstance().Play(playlist, index, device);
		}

		/// <summary>
		/// Refreshes the panel when the query for the selected row finishes. Media.Id is unboxed to
		/// long for the comparison, so the id must be a boxed long.
		/// </summary>
		internal void OneID3QueryCompleted(object sender, ZALRELIN.UI.ID3Match.ID3InfoQueryCompleteEventArgs e)
		{
			if (!pldetails.Visible)
			{
				return;
			}
			if (pvMedia.SelectedItem is MusicListItem musicListItem && (long)musicListItem.ID3FixController.Media.Id == e.MediaId)
			{
				SafeInvoke(delegate
				{
					FillID3Info();
				});
			}
		}

		/// <summary>
		/// Shows the querying state while the selected row's query runs.
		/// </summary>
		internal void ID3InfoQueryProgressChanged(object sender, ZALRELIN.UI.ID3Match.ID3InfoQueryProgressChangedEventArgs e)
		{
			if (!pldetails.Visible)
			{
				return;
			}
			if (pvMedia.SelectedItem is MusicListItem musicListItem && (long)musicListItem.ID3FixController.Media.Id == e.MediaId)
			{
				SafeInvoke(delegate
				{
					lbProgressInfo.Visible = true;
					lbProgressInfo.Text = ML.GetText("INF_FixQueryTxt", "Accessing Gracenote® Database");
					imgStatus.Visible = true;
					imgStatus.SkinName = "ID3QueryStatus";
				});
			}
		}

		/// <summary>
		/// Shows the outcome of a tag save and reloads the cover strip. Unlike the query handlers,
		/// it does not compare media ids, so it updates the panel for whichever row is selected.
		/// </summary>
		internal void SaveID3InfoCompleted(object sender, ZALRELIN.UI.ID3Match.SaveID3InfoCompletedEventArgs e)
		{
			if (!pldetails.Visible)
			{
				return;
			}
			SafeInvoke(delegate
			{
				btnfix.Visible = false;
				btnfix.Enabled = false;
				btnSave.Visible = false;
				btnSave.Enabled = false;
				btnignore.Enabled = false;
				btnignore.Visible = false;
				lbProgressInfo.Visible = true;
				imgStatus.Visible = true;
				if (e.Result == SyncResult.Success)
				{
					lbProgressInfo.Text = ML.GetText("INF_SaveSucessfully", "save sucessfully.");
					imgStatus.SkinName = "ID3OKStatus";
				}
				else
				{
					lbProgressInfo.Text = ML.GetText("INF_FixSaveFailed", "Failed to save.");
					imgStatus.SkinName = "ID3FailureStatus";
				}
				if (pvMedia.SelectedItem is MusicListItem item)
				{
					ReFillImage(item);
				}
			});
		}

		public void FillID3Info()
		{
			if (pvMedia.SelectedIndex == -1)
			{
				// With no selection, the panel is closed asynchronously through the same handler
				// as its close button.
				BeginInvoke(new EventHandler(butDetails_Click), this, EventArgs.Empty);
			}
			else if (pldetails.Visible)
			{
				MusicListItem item = pvMedia.SelectedItem as MusicListItem;
				SetId3Info(item);
			}
		}

		/// <summary>
		/// Fills the panel from a row's media. Media that is not IIOSMedia returns early and leaves
		/// the previous values in place. Example: TrackNumber 0 shows an empty track field, and 7
		/// shows "7".
		/// </summary>
		private void SetId3Info(MusicListItem item)
		{
			if (item != null)
			{
				if (!(item.ID3FixController.Media is IIOSMedia iIOSMedia))
				{
					return;
				}
				txtAlbum.Text = iIOSMedia.Album;
				txtArtist.Text = iIOSMedia.Artist;
				id3Title = (txtName.Text = iIOSMedia.Title);
				// Zero is shown as an empty field for track and year.
				txtTrack.Text = ((iIOSMedia.TrackNumber.ToString() == "0") ? "" : iIOSMedia.TrackNumber.ToString());
				txtYear.Text = ((iIOSMedia.Year.ToString() == "0") ? "" : iIOSMedia.Year.ToString());
				cboxGenre.Text = iIOSMedia.Genre;
				// While a save is running, the cover images are not reloaded. The files they are
				// read from are being rewritten then.
				if (item.ID3FixController.ID3FixStatus != ZALRELIN.UI.ID3Match.MediaID3FixStatus.Saving)
				{
					ReFillImage(item);
				}
				// InitButonStatus runs after the fields are filled, and its last check can still
				// disable them.
				InitButonStatus(item);
			}
		}

		/// <summary>
		/// Reloads currImgList from the row's thumbnail folder. A missing folder makes GetFiles
		/// throw; the exception is logged, and the list then comes back empty.
		/// </summary>
		private void ReFillImage(MusicListItem item)
		{
			string mediaThumbnailImageFolderPath = item.ID3FixController.MediaThumbnailImageFolderPath;
			if (!string.IsNullOrEmpty(mediaThumbnailImageFolderPath))
			{
				try
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(mediaThumbnailImageFolderPath);
					// If the thumbnail folder is empty, the current cover is written into it as
					// 1.jpg at 210x210, so the strip always has at least the existing cover.
					if (directoryInfo.GetFiles().Length == 0)
					{
						Image thumbnailImage = item.ID3FixController.GetThumbnailImage(new Size(210, 210));
						if (thumbnailImage != null)
						{
							new Bitmap(thumbnailImage).Save(mediaThumbnailImageFolderPath + "/1.jpg");
							thumbnailImage.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					Loger.WriteLine("ReFillImage:", ex);
				}
			}
			// With an empty folder path this still runs and returns an empty list, which clears
			// the strip.
			currImgList = GetFolderPathImage(mediaThumbnailImageFolderPath, item.ID3FixController.MediaThumbnailImagePath);
			FillImage(currImgList);
		}

		/// <summary>
		/// Loads every .jpg in the folder at 210x210, logging and skipping any file that fails to
		/// load. A null or empty path, or a missing folder, yields an empty list.
		/// </summary>
		private List<Image> GetFolderPathImage(string folderPath, string curThumbFile)
		{
			List<Image> list = new List<Image>();
			if (string.IsNullOrEmpty(folderPath))
			{
				return list;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);
			if (directoryInfo.Exists)
			{
				FileInfo[] files = directoryInfo.GetFiles("*.jpg");
				foreach (FileInfo fileInfo in files)
				{
					try
					{
						Image image = GetImage(fileInfo.FullName);
						if (!list.Contains(image))
						{
							// The image whose file name matches the current thumbnail goes first,
							// so it becomes the main cover at index 0.
							if (Path.GetFileNameWithoutExtension(curThumbFile) == Path.GetFileNameWithoutExtension(fileInfo.Name))
							{
								list.Insert(0, image);
							}
							else
							{
								list.Add(image);
							}
						}
					}
					catch (Exception ex)
					{
						Loger.Write(ex);
					}
				}
				return list;
			}
			return list;
		}

		/// <summary>
		/// Every strip image goes through here, so all thumbnails share one size.
		/// </summary>
		private Image GetImage(string imgPath)
		{
			using (Image image = Image.FromFile(imgPath))
			{
				Size size = new Size(210, 210);
				// The file is copied into a new 210x210 bitmap and then released, so the jpg is
				// not kept locked and can later be deleted or overwritten.
				Bitmap result = new Bitmap(image, size);
				image.Dispose();
				return result;
			}
		}

		/// <summary>
		/// Shows up to four thumbnails starting at startIndex, and the cover from that same index.
		/// The slot after the last image stays visible while empty, as a place to add one.
		/// startIndex must be less than the list count when the list is not empty.
		/// </summary>
		private void FillImage(List<Image> allImgae, int startIndex = 0)
		{
			imageStartIndex = startIndex;
			// Example: six images starting at 2 show [2] as the cover and in img1, and [3] to [5]
			// in img2 to img4, with both arrows. Next moves the start to 3: img4 is empty but
			// visible because img3 has an image, and Next hides.
			if (allImgae != null && allImgae.Count > 0)
			{
				imgCover.Image = allImgae[startIndex];
				img1.Image = allImgae[startIndex];
				if (allImgae.Count > startIndex + 1)
				{
					img2.Image = allImgae[startIndex + 1];
					img2.Visible = true;
				}
				else
				{
					img2.Image = null;
					img2.Visible = (img1.Image != null);
				}
				if (allImgae.Count > startIndex + 2)
				{
					img3.Image = allImgae[startIndex + 2];
					img3.Visible = true;
				}
				else
				{
					img3.Image = null;
					img3.Visible = (img2.Image != null);
				}
				if (allImgae.Count > startIndex + 3)
				{
					img4.Image = allImgae[startIndex + 3];
					img4.Visible = true;
				}
				else
				{
					img4.Image = null;
					img4.Visible = (img3.Image != null);
				}
				// Previous appears whenever the window is not at the start. Next appears while a
				// fourth slot is filled from the list.
				btnPrevImg.Visible = ((startIndex != 0) ? true : false);
				if (allImgae.Count > startIndex + 3)
				{
					btnNextImg.Visible = true;
				}
				else
				{
					btnNextImg.Visible = false;
				}
			}
			else
			{
				imgCover.Image = null;
				img1.Image = null;
				img2.Image = null;
				img2.Visible = false;
				img3.Image = null;
				img3.Visible = false;
				img4.Image = null;
				img4.Visible = false;
				btnPrevImg.Visible = false;
				btnNextImg.Visible = false;
			}
		}

		/// <summary>
		/// Sets the panel's buttons and status for a row. It casts the media to IIOSMedia directly,
		/// so callers must pass a row whose media is IIOSMedia; SetId3Info checks this before
		/// calling. Complete tags show a done message, and incomplete ones show Fix, or Edit when
		/// fixing is off.
		/// </summary>
		private void InitButonStatus(MusicListItem mediaView)
		{
			// When the fix service is off, incomplete songs get a plain Edit button in place of
			// Fix.
			if (!ID3FixSwitcher.AllowFixID3Info())
			{
				IIOSMedia info = (IIOSMedia)mediaView.ID3FixController.Media;
				if (mediaView.ID3FixController.IsID3InfoComplete(info))
				{
					lbProgressInfo.Visible = true;
					lbProgressInfo.Text = ML.GetText("INF_FixMusicInfoNoMissing", "No music info missing.");
					imgStatus.Visible = true;
					imgStatus.SkinName = "ID3OKStatus";
					btnfix.Visible = false;
					btnSave.Visible = false;
					btnignore.Visible = false;
				}
				else
				{
					lbProgressInfo.Visible = false;
					imgStatus.Visible = false;
					btnfix.Visible = false;
					btnfix.Enabled = true;
					btnfix.Text = ML.GetText("INF_FixSongInfo", "Fix Song Info");
					btnSave.Visible = true;
					btnSave.Enabled = true;
					btnignore.Visible = false;
					btnignore.Enabled = false;
					btnSave.Text = ML.GetText("INF_Edit", "Edit");
				}
				SetEidtControlEnabled(isEnabled: true);
			}
			else
			{
				switch (mediaView.ID3FixController.ID3FixStatus)
				{
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.None:
				default:
				{
					IIOSMedia info3 = (IIOSMedia)mediaView.ID3FixController.Media;
					if (mediaView.ID3FixController.IsID3InfoComplete(info3))
					{
						lbProgressInfo.Visible = true;
						lbProgressInfo.Text = ML.GetText("INF_FixMusicInfoNoMissing", "No music info missing.");
						imgStatus.Visible = true;
						imgStatus.SkinName = "ID3OKStatus";
						btnfix.Visible = false;
						btnSave.Visible = false;
						btnignore.Visible = false;
					}
					else
					{
						lbProgressInfo.Visible = false;
						imgStatus.Visible = false;
						btnfix.Visible = true;
						btnfix.Enabled = true;
						btnfix.Text = ML.GetText("INF_FixSongInfo", "Fix Song Info");
						btnSave.Visible = false;
						btnSave.Enabled = false;
						btnignore.Visible = false;
						btnignore.Enabled = false;
					}
					SetEidtControlEnabled(isEnabled: true);
					break;
				}
				// When no matching is running, these states leave the panel as the previous row
				// set it.
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.Wating:
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.ID3Fixing:
					// A waiting or fixing row changes the panel only while matching is actually in
					// progress.
					if (mediaView.ID3FixController.IsID3Matching)
					{
						SetFixingButonStatus();
					}
					break;
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.ID3QueryFinished:
					lbProgressInfo.Visible = false;
					imgStatus.Visible = false;
					btnfix.Visible = false;
					btnfix.Enabled = false;
					btnSave.Visible = true;
					btnSave.Enabled = true;
					btnignore.Visible = true;
					btnignore.Enabled = true;
					btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
					SetEidtControlEnabled(isEnabled: true);
					break;
				// A failed query offers a retry, and Back returns to the Fix state through
				// SetBackStatu.
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.ID3QueryFailed:
					lbProgressInfo.Visible = false;
					imgStatus.Visible = false;
					btnfix.Visible = true;
					btnfix.Enabled = true;
					btnfix.Text = ML.GetText("INF_FixTryAgain", "Try Again");
					btnSave.Visible = false;
					btnSave.Enabled = false;
					btnignore.Visible = true;
					btnignore.Enabled = true;
					btnignore.Text = ML.GetText("INF_FixBack", "Back");
					SetEidtControlEnabled(isEnabled: true);
					break;
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.Saving:
					SetEidtControlEnabled(isEnabled: false);
					lbProgressInfo.Visible = true;
					lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving");
					imgStatus.Visible = true;
					imgStatus.SkinName = "ID3QueryStatus";
					btnfix.Visible = false;
					btnfix.Enabled = false;
					btnSave.Visible = false;
					btnSave.Enabled = false;
					btnignore.Visible = false;
					btnignore.Enabled = false;
					break;
				case ZALRELIN.UI.ID3Match.MediaID3FixStatus.UploadFinished:
				{
					IIOSMedia info2 = (IIOSMedia)mediaView.ID3FixController.Media;
					if (mediaView.ID3FixController.IsID3InfoComplete(info2))
					{
						lbProgressInfo.Visible = true;
						lbProgressInfo.Text = ML.GetText("INF_FixMusicInfoNoMissing", "No music info missing.");
						imgStatus.Visible = true;
						imgStatus.SkinName = "ID3OKStatus";
						btnfix.Visible = false;
						btnSave.Visible = false;
						btnignore.Visible = false;
					}
					else
					{
						lbProgressInfo.Visible = false;
						imgStatus.Visible = false;
						btnfix.Visible = true;
						btnfix.Enabled = true;
						btnfix.Text = ML.GetText("INF_FixSongInfo", "Fix Song Info");
						btnSave.Visible = false;
						btnSave.Enabled = false;
						btnignore.Visible = false;
						btnignore.Enabled = false;
					}
					SetEidtControlEnabled(isEnabled: true);
					break;
				}
				}
			}
			// Media from an unknown sync source cannot be identified. This final check overrides
			// whatever the status switch set and locks editing.
			IIOSMedia iIOSMedia = mediaView.ID3FixController.Media as IIOSMedia;
			if (iIOSMedia != null && iIOSMedia.ItemState != DataItemState.New && iIOSMedia.Source == ZALRELIN.Device.IOS.SyncSource.Unknown)
			{
				lbProgressInfo.Visible = true;
				lbProgressInfo.Text = ML.GetText("INF_FixNoSupportType", "Can't identify.");
				imgStatus.Visible = true;
				imgStatus.SkinName = "ID3OKStatus";
				btnfix.Visible = false;
				btnfix.Enabled = false;
				btnSave.Visible = false;
				btnSave.Enabled = false;
				btnignore.Visible = false;
				btnignore.Enabled = false;
				SetEidtControlEnabled(isEnabled: false);
			}
		}

		/// <summary>
		/// Locks the panel while a query runs.
		/// </summary>
		private void SetFixingButonStatus()
		{
			btnfix.Visible = false;
			btnfix.Enabled = false;
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Enabled = false;
			btnignore.Visible = false;
			lbProgressInfo.Visible = true;
			lbProgressInfo.Text = ML.GetText("INF_FixQueryTxt", "Accessing Gracenote® Database");
			imgStatus.Visible = true;
			imgStatus.SkinName = "ID3QueryStatus";
			SetEidtControlEnabled(isEnabled: false);
		}

		/// <summary>
		/// Enables or disables the cover, the thumbnails and the text fields. The buttons are left
		/// to the callers.
		/// </summary>
		private void SetEidtControlEnabled(bool isEnabled)
		{
			imgCover.Enabled = isEnabled;
			img1.Enabled = isEnabled;
			img2.Enabled = isEnabled;
			img3.Enabled = isEnabled;
			img4.Enabled = isEnabled;
			cboxGenre.Enabled = isEnabled;
			txtName.Enabled = isEnabled;
			txtArtist.Enabled = isEnabled;
			txtAlbum.Enabled = isEnabled;
			txtYear.Enabled = isEnabled;
			txtTrack.Enabled = isEnabled;
		}

		/// <summary>
		/// Edit mode shows Save, plus Ignore when fixing is allowed, so a pending result can be
		/// dropped.
		/// </summary>
		private void SetSaveStatu()
		{
			lbProgressInfo.Visible = false;
			imgStatus.Visible = false;
			btnfix.Visible = false;
			btnfix.Enabled = false;
			btnSave.Visible = true;
			btnSave.Enabled = true;
			if (ID3FixSwitcher.AllowFixID3Info())
			{
				btnignore.Visible = true;
				btnignore.Text = ML.GetText("INF_FixIgnore", "Ignore");
				btnignore.Enabled = true;
			}
			SetEidtControlEnabled(isEnabled: true);
		}

		/// <summary>
		/// Locks the panel while SaveID3Info runs. SaveID3InfoCompleted later replaces this state.
		/// </summary>
		private void SetSavingBtnStatus()
		{
			btnfix.Visible = false;
			btnfix.Enabled = false;
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Enabled = false;
			btnignore.Visible = false;
			lbProgressInfo.Visible = true;
			lbProgressInfo.Text = ML.GetText("INF_FixSaving", "Saving...");
			imgStatus.Visible = true;
			imgStatus.SkinName = "ID3QueryStatus";
			SetEidtControlEnabled(isEnabled: false);
		}

		/// <summary>
		/// Returns the panel to the Fix state and discards the selected row's query result.
		/// </summary>
		private void SetBackStatu()
		{
			lbProgressInfo.Visible = false;
			imgStatus.Visible = false;
			btnfix.Visible = true;
			btnfix.Enabled = true;
			btnfix.Text = ML.GetText("INF_FixSongInfo", "Fix Song Info");
			btnSave.Visible = false;
			btnSave.Enabled = false;
			btnignore.Visible = false;
			btnignore.Enabled = false;
			if (pvMedia.SelectedItem is MusicListItem item)
			{
				cleanImg(item);
				// Ignoring a result first deletes the downloaded candidate covers, then discards
				// the query result.
				item.ID3FixController.IgnoreMedifyID3Info();
			}
		}

		/// <summary>
		/// Deletes the row's whole thumbnail folder. The next ReFillImage then finds it missing and
		/// shows no thumbnails.
		/// </summary>
		private void cleanImg(MusicListItem item)
		{
			string mediaThumbnailImageFolderPath = item.ID3FixController.MediaThumbnailImageFolderPath;
			if (!string.IsNullOrEmpty(mediaThumbnailImageFolderPath))
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(mediaThumbnailImageFolderPath);
				if (directoryInfo.Exists)
				{
					directoryInfo.Delete(recursive: true);
				}
			}
		}

		/// <summary>
		/// Clicking the thumbnail that is already the cover does nothing.
		/// </summary>
		private void Img_Click(object sender, EventArgs e)
		{
			if (!(sender is GImage gImage))
			{
				return;
			}
			// Clicking a filled thumbnail makes it the cover and switches to save mode. Clicking
			// an empty slot opens the file picker to add one.
			if (gImage.Image != null && imgCover.Image != gImage.Image)
			{
				imgCover.Image = gImage.Image;
				ID3InfoEdit_Click(sender, e);
			}
			else if (gImage.Image == null)
			{
				imgCover_MouseDoubleClick(sender, null);
			}
		}

		private void ID3InfoEdit_Click(object sender, EventArgs e)
		{
			SetSaveStatu();
		}

		/// <summary>
		/// Adds a cover chosen from disk. e may be null because the click handlers call this
		/// directly, and it is never read. Any load failure is logged and leaves the strip
		/// unchanged.
		/// </summary>
		private void imgCover_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			try
			{
				openFileDialog1.Multiselect = false;
				openFileDialog1.Filter = "bmp&jpg|*.bmp;*.jpg|All Files|*.*";
				if (openFileDialog1.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				Image original = Image.FromFile(openFileDialog1.FileName);
				// The image is copied into a Bitmap and the original disposed, so the chosen file
				// is not kept locked. The new image goes first and becomes the cover.
				Image image = new Bitmap(original);
				original.Dispose();
				currImgList.Insert(0, image);
				// FillImage restarts at index 0, so the new image becomes the cover.
				FillImage(currImgList);
				ID3InfoEdit_Click(sender, e);
			}
			catch (Exception ex)
			{
				Loger.WriteLine("imgCover_MouseDoubleClick:", ex);
			}
		}

		/// <summary>
		/// An empty cover opens the picker. Save mode is entered afterwards even if the picker was
		/// cancelled, because the second ID3InfoEdit_Click runs either way.
		/// </summary>
		private void imgCover_Click(object sender, EventArgs e)
		{
			if (imgCover.Image == null)
			{
				imgCover_MouseDoubleClick(sender, null);
				ID3InfoEdit_Click(sender, e);
			}
		}

		/// <summary>
		/// Every tag field uses this handler, so pressing into any field switches to save mode.
		/// </summary>
		private void txtName_MouseDown(object sender, MouseEventArgs e)
		{
			ID3InfoEdit_Click(sender, e);
		}

		/// <summary>
		/// Saves the panel's tags for the selected row. The empty-title check comes before any file
		/// is touched, so an abandoned save deletes nothing. Year and track are sent as text, and
		/// the cover path stays empty when there is no cover or no covers folder.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
				IIOSMedia iIOSMedia = (IIOSMedia)musicListItem.ID3FixController.Media;
				MediaID3Info mediaID3Info = new MediaID3Info();
				mediaID3Info.ID = (long)iIOSMedia.Id;
				mediaID3Info.Album_name = txtAlbum.Text;
				// Album artist and artist are both taken from the single artist field.
				mediaID3Info.AlbumArtist = txtArtist.Text;
				// An empty title is not saved. The field gets the last loaded title back, and the
				// save is abandoned.
				if (string.IsNullOrEmpty(txtName.Text))
				{
					txtName.Text = id3Title;
					return;
				}
				mediaID3Info.Artist = txtArtist.Text;
				mediaID3Info.Track_title = txtName.Text;
				mediaID3Info.Track_trackNum = txtTrack.Text;
				mediaID3Info.Album_year = txtYear.Text;
				mediaID3Info.Album_genre = cboxGenre.Text;
				string text = string.Empty;
				if (imgCover.Image != null)
				{
					if (!string.IsNullOrEmpty(musicListItem.ID3FixController.CoversPath))
					{
						DirectoryInfo directoryInfo = new DirectoryInfo(musicListItem.ID3FixController.CoversPath);
						if (directoryInfo.Exists)
						{
							FileInfo[] files = directoryInfo.GetFiles();
							foreach (FileInfo fileInfo in files)
							{
								fileInfo.Delete();
							}
							// The chosen cover is moved to the front. All images are then
							// rewritten as 1.jpg, 2.jpg and so on, after the folder is emptied, so
							// 1.jpg is always the cover handed to SaveID3Info.
							currImgList.Remove(imgCover.Image);
							currImgList.Insert(0, imgCover.Image);
							// Example: three images with the chosen cover at index 2 are written
							// as 1.jpg = cover, 2.jpg = old first and 3.jpg = old second.
							for (int j = 1; j <= currImgList.Count; j++)
							{
								currImgList[j - 1].Save(directoryInfo.FullName + $"/{j}.jpg");
							}
							text = directoryInfo.FullName + $"/{1}.jpg";
						}
					}
					// The old thumbnail file is deleted so the new cover is not shadowed by a
					// stale one.
					FileInfo fileInfo2 = new FileInfo(musicListItem.ID3FixController.MediaThumbnailImagePath);
					if (fileInfo2.Exists)
					{
						fileInfo2.Delete();
					}
				}
				musicListItem.ID3FixController.SaveID3Info(mediaID3Info, text);
				// The panel stays locked until SaveID3InfoCompleted reports the result.
				SetSavingBtnStatus();
			}
			catch (Exception ex)
			{
				Loger.WriteLine("btnSave_Click:", ex);
			}
		}

		private void btnIgnore_Click(object sender, EventArgs e)
		{
			SetBackStatu();
		}

		/// <summary>
		/// Previous is shown only when the window start is above 0, so this index stays at 0 or
		/// more.
		/// </summary>
		private void gbtnPrevImg_Click(object sender, EventArgs e)
		{
			FillImage(currImgList, --imageStartIndex);
		}

		/// <summary>
		/// Next is shown only when a fourth slot was filled, so the new start is still inside the
		/// list.
		/// </summary>
		private void gbtnNextImg_Click(object sender, EventArgs e)
		{
			FillImage(currImgList, ++imageStartIndex);
		}

		/// <summary>
		/// Starts a tag query for the selected row after checking the network and the register
		/// limit. InitButonStatus then shows the querying state.
		/// </summary>
		private void btnfix_Click(object sender, EventArgs e)
		{
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicFix", null, device);
			int flags = 0;
			if (!Global.InternetGetConnectedState(out flags, 0))
			{
				MsgBox.ShowInfo(ML.GetText("INF_NetworkError", "Network failure! Please check your network and try again."));
				return;
			}
			MusicListItem musicListItem = pvMedia.SelectedItem as MusicListItem;
			if (musicListItem == null)
			{
				return;
			}
			int actual;
			// The first call checks eligibility without a tooltip. The second reserves one use,
			// which is committed only when the product is not registered.
			if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("FixMusic"), this, "FixMusic", showTip: false) && ZALRELIN.UI.Main.RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("FixMusic"), 1, out actual, this, "FixMusic"))
			{
				musicListItem.ID3FixController.StartQueryID3Info();
				InitButonStatus(musicListItem);
				if (!RegisterHelper.Registered)
				{
					RegisterHelper.Commit(RegisterHelper.GetCurrentKey("FixMusic"), 1);
				}
			}
		}

		/// <summary>
		/// A failed batch re-enables the fix menu item that miFixMusix_Click disabled.
		/// </summary>
		private void AutoFixTaskAdapterCompleted(object sender, SyncCompletedEventArgs e)
		{
			if (e.Result != SyncResult.Success)
			{
				SafeInvoke(delegate
				{
					miFixMusix.Enabled = true;
				});
			}
		}

		/// <summary>
		/// Worker entry point for the batch fix.
		/// </summary>
		private bool AutoFixTaskAdapter(AsyncTask sender, object userState)
		{
			if (userState is bool)
			{
				return AutoFixId3Info((bool)userState);
			}
			// Any user state that is not a bool makes the task report false without doing
			// anything.
			return false;
		}

		/// <summary>
		/// Batch fix on the worker thread. Candidates are the selected rows (menuFix) or all rows,
		/// limited to media that is not new, has a known source, is in the None state and has
		/// incomplete tags. The register check caps the count, the user confirms, and one query per
		/// song runs inside an AutoFixID3InfoTask. Returns true only when that task started.
		/// </summary>
		private bool AutoFixId3Info(bool menuFix = false)
		{
			bool result = false;
			int flags = 0;
			if (!Global.InternetGetConnectedState(out flags, 0))
			{
				MsgBox.ShowInfo(ML.GetText("INF_NetworkError", "Network failure! Please check your network and try again."));
				return result;
			}
			bool trailResult = false;
			// AutoFixId3Info runs on the AsyncTask worker. Register checks, dialogs and reads of
			// control state are marshalled to the UI thread through SafeInvoke, and results come
			// back through captured locals.
			SafeInvoke(delegate
			{
				trailResult = RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("FixMusic"), this, "FixMusic", showTip: false);
			});
			if (trailResult)
			{
				int actual;
				ZALRELIN.UI.ID3Match.ID3InfoStoreCenter.ClearAutoFixRecord();
				List<MusicListItem> list = new List<MusicListItem>();
				if (menuFix)
				{
					foreach (MusicListItem current in pvMedia.SelectedItems)
					{
						IIOSMedia iIOSMedia = current.ID3FixController.Media as IIOSMedia;
						if (iIOSMedia != null && iIOSMedia.ItemState != DataItemState.New && iIOSMedia.Source != ZALRELIN.Device.IOS.SyncSource.Unknown && current.ID3FixController.ID3FixStatus == ZALRELIN.UI.ID3Match.MediaID3FixStatus.None)
						{
							list.Add(current);
						}
					}
				}
				else
				{
					foreach (MusicListItem item in pvMedia.Items)
					{
						IIOSMedia iIOSMedia2 = item.ID3FixController.Media as IIOSMedia;
						if (iIOSMedia2 != null && iIOSMedia2.ItemState != DataItemState.New && iIOSMedia2.Source != ZALRELIN.Device.IOS.SyncSource.Unknown && item.ID3FixController.ID3FixStatus == ZALRELIN.UI.ID3Match.MediaID3FixStatus.None)
						{
							list.Add(item);
						}
					}
				}
				List<MusicListItem> list2 = new List<MusicListItem>();
				foreach (MusicListItem item2 in list)
				{
					// Only songs whose tag info is incomplete are queued. Songs that are new, of
					// unknown source, or already in a fix state are filtered out earlier.
					if (item2.ID3FixController.Media is IIOSMedia info && !item2.ID3FixController.IsID3InfoComplete(info))
					{
						list2.Add(item2);
					}
				}
				if (list2.Count > 0)
				{
					List<MusicListItem> needFixlist = new List<MusicListItem>();
					SafeInvoke(delegate
					{
						// The register check may allow fewer songs than were requested. Only the
						// first "actual" songs are queued. In unregistered mode that many uses are
						// committed against the FixMusic key.
						if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("FixMusic"), list2.Count, out actual, this, "FixMusic"))
						{
							int num = 0;
							foreach (MusicListItem item3 in list2)
							{
								if (num >= actual)
								{
									break;
								}
								needFixlist.Add(item3);
								num++;
							}
							if (!RegisterHelper.Registered)
							{
								RegisterHelper.Commit(RegisterHelper.GetCurrentKey("FixMusic"), actual);
							}
						}
					});
					if (needFixlist.Count > 0)
					{
						string confirmTitle = ML.GetText("INF_FixTimeLv1", "{0} songs in the list need to be fixed. It will take about a few minutes. Do you want to fix them all?");
						// The prompt text grows with the batch size: under 20, under 100, or 100
						// and more.
						if (needFixlist.Count < 20)
						{
							// Example: a batch of 45 songs falls in the second band, and the
							// prompt is formatted with 45.
							confirmTitle = ML.GetText("INF_FixTimeLv1", "{0} songs in the list need to be fixed. It will take about a few minutes. Do you want to fix them all?");
						}
						else if (needFixlist.Count < 100)
						{
							confirmTitle = ML.GetText("INF_FixTimeLv2", "{0} songs in the list need to be fixed. It will take about half an hour. Do you want to fix them all?");
						}
						else
						{
							confirmTitle = ML.GetText("INF_FixTimeLv3", "{0} songs in the list need to be fixed. It will take long time. Go and get a coffee, or better yet, look at some awesome photos. Can we start to fix them now?");
						}
						// No is the default, so the batch does not start unless the dialog returns
						// Yes.
						DialogResult dresult = DialogResult.No;
						SafeInvoke(delegate
						{
							dresult = MsgBox.ShowQuestion(string.Format(confirmTitle, needFixlist.Count));
						});
						if (dresult == DialogResult.Yes)
						{
							try
							{
								fixMusicCount = needFixlist.Count;
								List<IAsyncTask> list3 = new List<IAsyncTask>();
								foreach (MusicListItem item4 in needFixlist)
								{
									// Each query task is created with run: true and gathered into
									// one AutoFixID3InfoTask. Its completion asks whether to save
									// all results.
									list3.Add(item4.ID3FixController.StartQueryID3Info(run: true));
								}
								ZALRELIN.UI.ID3Match.AutoFixID3InfoTask autoFixID3InfoTask = new ZALRELIN.UI.ID3Match.AutoFixID3InfoTask(list3.ToArray());
								autoFixID3InfoTask.Completed += AutoFixCompleted;
								autoFixID3InfoTask.Start();
								result = true;
							}
							catch (Exception ex)
							{
								Loger.Write(ex);
							}
							finally
							{
								// After starting, the details panel is refreshed for the first
								// selected row so it shows the fixing state.
								SafeInvoke(delegate
								{
									if (pvMedia.SelectedItems.Count > 0)
									{
										pldetails.Visible = true;
										MusicListItem arg = pvMedia.SelectedItems[0] as MusicListItem;
										SetId3Info(arg);
									}
								});
							}
						}
					}
				}
				else
				{
					// Shown when no candidate has incomplete tags.
					SafeInvoke(delegate
					{
						MsgBox.ShowInfo(ML.GetText("INF_FixNotInfoMissing", "Perfect music library! No music info missing."));
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Asks whether to save the results. No leaves them unsaved and fixedlist untouched.
		/// </summary>
		private void AutoFixCompleted(object sender, SyncCompletedEventArgs e)
		{
			DialogResult dresult = DialogResult.No;
			SafeInvoke(delegate
			{
				dresult = MsgBox.ShowQuestion(ML.GetText("INF_FixConfirmSave", "Fixing completed! Do you want to save all information?"));
			});
			if (dresult == DialogResult.Yes)
			{
				// The records are read only after Yes, and AutoFixSave then uses them up.
				fixedlist = ZALRELIN.UI.ID3Match.ID3InfoStoreCenter.GetAllAutoFixRecord();
				AutoFixSave();
			}
		}

		/// <summary>
		/// Saves fixedlist entries for the listed rows in batches of ten. Example with 23 fixed
		/// songs: the passes save 10, 10 and 3, each ending in a commit whose callback starts the
		/// next pass. The fourth pass finds nothing, opens no transaction, and re-enables the fix
		/// menu item because saveCount is 0.
		/// </summary>
		private void AutoFixSave()
		{
			try
			{
				foreach (MusicListItem item in pvMedia.Items)
				{
					long key = (long)item.ID3FixController.Media.Id;
					if (fixedlist.ContainsKey(key))
					{
						// The transaction is opened lazily on the first matching item, and at most
						// once per batch through isBeginTransaction.
						if (device.MediaManager is IMobileTransaction && !isBeginTransaction)
						{
							(device.MediaManager as IMobileTransaction).BeginTransaction();
							Loger.WriteLine(">>>AutoFix AutoFixSave BeginTransaction");
							isBeginTransaction = true;
						}
						MediaID3Info mediaID3Info = fixedlist[key];
						string empty = string.Empty;
						if (string.IsNullOrEmpty(mediaID3Info.CoversPath))
						{
							new List<Image>();
						}
						else
						{
							// With a covers folder, GetImagePath picks the cover file to save.
							// Without one, the path stays empty.
							empty = mediaID3Info.GetImagePath(mediaID3Info.CoversPath);
						}
						item.ID3FixController.SaveID3Info(mediaID3Info, empty, isAutoFix: true);
						saveCount++;
						// Each saved entry is removed from fixedlist and from the store, so the
						// next batch continues with the songs not yet saved.
						fixedlist.Remove(key);
						ZALRELIN.UI.ID3Match.ID3InfoStoreCenter.DeleteID3InfoRecord(key);
					}
					// Saves at most 10 fixed songs per transaction. The commit callback resets the
					// counters and calls this method again, so the remaining songs are saved in
					// later batches.
					if (saveCount > 0 && saveCount % 10 == 0)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				Loger.Write(ex);
			}
			finally
			{
				// The commit callback re-enters AutoFixSave, so the loop continues until a pass
				// saves nothing.
				if (isBeginTransaction && device.MediaManager is IMobileTransaction)
				{
					(device.MediaManager as IMobileTransaction).Commit(AutoFixSaveCompletedHandler);
					Loger.WriteLine(">>>AutoFix AutoFixSave Commit");
				}
				// A pass that saved nothing means the queue is empty or the pass failed, so the
				// menu item is enabled again here.
				if (saveCount == 0)
				{
					SafeInvoke(delegate
					{
						miFixMusix.Enabled = true;
					});
				}
			}
		}

		/// <summary>
		/// Commit callback that resets the batch state and starts the next pass.
		/// </summary>
		private void AutoFixSaveCompletedHandler(object sender, SyncCompletedEventArgs e)
		{
			Loger.WriteLine(">>>AutoFix AutoFixSaveCompletedHandler");
			isBeginTransaction = false;
			saveCount = 0;
			AutoFixSave();
		}

		/// <summary>
		/// Re-reads the header and menu texts. Playlist pages label the delete button Remove.
		/// </summary>
		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			hName.Text = ML.GetText("INF_Name", "Name");
			hTimeLength.Text = ML.GetText("INF_Time", "Time");
			hSize.Text = ML.GetText("INF_Size", "Size");
			hDate.Text = ML.GetText("INF_DateCreated", "Date created");
			hStatus.Text = ML.GetText("INF_Fix", "Fix");
			miExport.Text = ML.GetText("INF_Export", "Export");
			miRename.Text = ML.GetText("INF_Rename", "Rename");
			miDelete.Text = ML.GetText("INF_Delete", "Delete");
			hArtist.Text = ML.GetText("INF_Artist", "Artist");
			hAlbum.Text = ML.GetText("INF_Album", "Album");
			if ((resNode as MusicResNode).Playlist != null)
			{
				btnDelete.Text = ML.GetText("INF_Remove", "Remove");
			}
		}

		private void imgCloudtype_Click(object sender, EventArgs e)
		{
			// Clicking the cloud icon is routed as a click on column index 2, where InitPhotoView
			// places hCloudType on Apple devices.
			pvMedia_ColumnClick(hCloudType, new ColumnClickEventArgs(2));
		}

		/// <summary>
		/// Opens the ringtone maker with the first selected song that passes the same checks as
		/// SetRingtoneMenuItemEnable, or with null when none does.
		/// </summary>
		private void btnRingtoneMaker_Click(object sender, EventArgs e)
		{
			IPlayableMedia music = null;
			foreach (MusicListItem selectedItem in pvMedia.SelectedItems)
			{
				// Opens the maker with the first selected song that qualifies, or with null when
				// none does.
				if (selectedItem != null && !selectedItem.IsEditing && selectedItem.Music != null && selectedItem.Music.ItemState == DataItemState.Active && selectedItem.Music.Size > 0 && !string.IsNullOrEmpty(selectedItem.Music.Extension) && RingtoneMakerForm.Filter.Contains(selectedItem.Music.Extension.ToLower()))
				{
					music = selectedItem.Music;
					break;
				}
			}
			GACollectHelper.CollectDataByPlatfrom("Music1", "MusicRingtone", null, device);
			RingtoneMakerForm.ShowRingtoneForm(this, music);
		}

		/// <summary>
		/// Disposes the components container, which holds the context menu, before the base
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out every control, including the tag panel and the context menu, and
		/// wires the handlers of the panel's buttons, images and fields. The nine columns added
		/// here are cleared and rebuilt by InitPhotoView in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			btnDeDuplicate = new DORLAVIO.Ctrls.GButton();
			hCheck = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hName = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hTimeLength = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hSize = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hArtist = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hAlbum = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hDate = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hStatus = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			hCloudType = new DORLAVIO.Ctrls.GHeader.GHeaderItem();
			mainMenu = new System.Windows.Forms.ContextMenuStrip(components);
			miDelete = new System.Windows.Forms.ToolStripMenuItem();
			miRename = new System.Windows.Forms.ToolStripMenuItem();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			miFixMusix = new System.Windows.Forms.ToolStripMenuItem();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			miExport = new System.Windows.Forms.ToolStripMenuItem();
			Separator3 = new System.Windows.Forms.ToolStripSeparator();
			miAddToPlaylist = new System.Windows.Forms.ToolStripMenuItem();
			miRemove = new System.Windows.Forms.ToolStripMenuItem();
			miRingtoneMaker = new System.Windows.Forms.ToolStripMenuItem();
			Separator4 = new System.Windows.Forms.ToolStripSeparator();
			miProperty = new System.Windows.Forms.ToolStripMenuItem();
			pldetails = new DORLAVIO.Ctrls.GPanel();
			imgCover = new DORLAVIO.Ctrls.GImage();
			btnfix = new DORLAVIO.Ctrls.GButton();
			btnSave = new DORLAVIO.Ctrls.GButton();
			label1 = new DORLAVIO.Ctrls.GLabel();
			label2 = new DORLAVIO.Ctrls.GLabel();
			label3 = new DORLAVIO.Ctrls.GLabel();
			label4 = new DORLAVIO.Ctrls.GLabel();
			label5 = new DORLAVIO.Ctrls.GLabel();
			label6 = new DORLAVIO.Ctrls.GLabel();
			img4 = new DORLAVIO.Ctrls.GImage();
			img3 = new DORLAVIO.Ctrls.GImage();
			img2 = new DORLAVIO.Ctrls.GImage();
			img1 = new DORLAVIO.Ctrls.GImage();
			btnPrevImg = new DORLAVIO.Ctrls.GButton();
			btnNextImg = new DORLAVIO.Ctrls.GButton();
			plDetailsTitle = new DORLAVIO.Ctrls.GPanel();
			lbDetails = new DORLAVIO.Ctrls.GLabel();
			butDetails = new DORLAVIO.Ctrls.GButton();
			gImage1 = new DORLAVIO.Ctrls.GImage();
			lbProgressInfo = new DORLAVIO.Ctrls.GLabel();
			btnignore = new DORLAVIO.Ctrls.GButton();
			imgStatus = new DORLAVIO.Ctrls.GImage();
			txtTrack = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			txtYear = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			cboxGenre = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderGComboBox();
			txtAlbum = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			txtArtist = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			txtName = new ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media.NoneBorderSkinTextBox();
			openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			imgCloudtype = new DORLAVIO.Ctrls.GImage();
			imghLine = new DORLAVIO.Ctrls.GImage();
			btnRingtoneMaker = new DORLAVIO.Ctrls.GButton();
			pnlTop.SuspendLayout();
			pnlStatus.SuspendLayout();
			mainMenu.SuspendLayout();
			pldetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)imgCover).BeginInit();
			((System.ComponentModel.ISupportInitialize)img4).BeginInit();
			((System.ComponentModel.ISupportInitialize)img3).BeginInit();
			((System.ComponentModel.ISupportInitialize)img2).BeginInit();
			((System.ComponentModel.ISupportInitialize)img1).BeginInit();
			plDetailsTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)gImage1).BeginInit();
			((System.ComponentModel.ISupportInitialize)imgStatus).BeginInit();
			((System.ComponentModel.ISupportInitialize)imgCloudtype).BeginInit();
			((System.ComponentModel.ISupportInitialize)imghLine).BeginInit();
			SuspendLayout();
			pnlTop.GControls.Add(btnDeDuplicate);
			pnlTop.GControls.Add(imghLine);
			pnlTop.GControls.Add(btnRingtoneMaker);
			pvMedia.Columns.AddRange(new DORLAVIO.Ctrls.GHeader.GHeaderItem[9]
			{
				hCheck,
				hName,
				hCloudType,
				hTimeLength,
				hSize,
				hArtist,
				hAlbum,
				hDate,
				hStatus
			});
			pvMedia.HighlightForeColor = System.Drawing.SystemColors.ControlText;
			pvMedia.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(236, 236, 236);
			pvMedia.HotlightForeColor = System.Drawing.SystemColors.ControlText;
			pvMedia.Size = new System.Drawing.Size(549, 542);
			btnAdd.Size = new System.Drawing.Size(80, 21);
			btnExport.Location = new System.Drawing.Point(80, 10);
			btnExport.Size = new System.Drawing.Size(80, 21);
			btnDelete.Location = new System.Drawing.Point(160, 10);
			btnDelete.Size = new System.Drawing.Size(75, 21);
			btnRefresh.Location = new System.Drawing.Point(235, 10);
			btnRefresh.Size = new System.Drawing.Size(76, 21);
			btnIconView.Checked = false;
			btnDetailsView.Checked = true;
			btnDetailsView.TabStop = true;
			btnDetailsView.CheckedChanged += new System.EventHandler(btnDetailsView_CheckedChanged);
			emptyControl.DescriptionVisible = true;
			btnDeDuplicate.AutoSize = true;
			btnDeDuplicate.BackgroundSkin = "ToolBtnFrom";
			btnDeDuplicate.Font = new System.Drawing.Font("Tahoma", 10.5f);
			btnDeDuplicate.GlyphSkin = "btnDuplicateIcon";
			btnDeDuplicate.Location = new System.Drawing.Point(332, 10);
			btnDeDuplicate.Name = "btnDeDuplicate";
			btnDeDuplicate.Size = new System.Drawing.Size(88, 26);
			btnDeDuplicate.Text = "De-Dup";
			btnDeDuplicate.Click += new System.EventHandler(btnDeDuplicate_Click);
			hCheck.AllowResize = false;
			hCheck.MinimumSize = new System.Drawing.Size(40, 0);
			hCheck.Name = "hCheck";
			hCheck.Width = 40;
			hName.Font = new System.Drawing.Font("Tahoma", 9f);
			hName.MinimumSize = new System.Drawing.Size(80, 0);
			hName.Name = "hName";
			hName.Text = "Name";
			hName.Width = 170;
			hTimeLength.Font = new System.Drawing.Font("Tahoma", 9f);
			hTimeLength.MinimumSize = new System.Drawing.Size(50, 0);
			hTimeLength.Name = "hTimeLength";
			hTimeLength.Text = "Time";
			hTimeLength.Width = 100;
			hSize.Font = new System.Drawing.Font("Tahoma", 9f);
			hSize.MinimumSize = new System.Drawing.Size(50, 0);
			hSize.Name = "hSize";
			hSize.Text = "Size";
			hSize.Width = 80;
			hArtist.Font = new System.Drawing.Font("Tahoma", 9f);
			hArtist.MinimumSize = new System.Drawing.Size(50, 0);
			hArtist.Name = "hArtist";
			hArtist.Text = "Artist";
			hArtist.Width = 80;
			hAlbum.Font = new System.Drawing.Font("Tahoma", 9f);
			hAlbum.MinimumSize = new System.Drawing.Size(50, 0);
			hAlbum.Name = "hAlbum";
			hAlbum.Text = "Album";
			hAlbum.Width = 100;
			hDate.Font = new System.Drawing.Font("Tahoma", 9f);
			hDate.MinimumSize = new System.Drawing.Size(50, 0);
			hDate.Name = "hDate";
			hDate.Text = "Date created";
			hDate.Width = 120;
			hStatus.Font = new System.Drawing.Font("Tahoma", 9f);
			hStatus.MinimumSize = new System.Drawing.Size(50, 0);
			hStatus.Name = "hStatus";
			hStatus.Text = "Status";
			hStatus.Width = 110;
			hCloudType.Font = new System.Drawing.Font("Tahoma", 8f);
			hCloudType.MinimumSize = new System.Drawing.Size(50, 0);
			hCloudType.Name = "hCloudType";
			hCloudType.Width = 50;
			mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[12]
			{
				miDelete,
				miRename,
				toolStripSeparator1,
				miFixMusix,
				toolStripSeparator2,
				miExport,
				Separator3,
				miAddToPlaylist,
				miRemove,
				miRingtoneMaker,
				Separator4,
				miProperty
			});
			mainMenu.Name = "playlistMenu";
			mainMenu.ShowImageMargin = false;
			mainMenu.Size = new System.Drawing.Size(177, 204);
			miDelete.Name = "miDelete";
			miDelete.Size = new System.Drawing.Size(176, 22);
			miDelete.Text = "Delete";
			miDelete.Click += new System.EventHandler(miDelete_Click);
			miRename.Name = "miRename";
			miRename.Size = new System.Drawing.Size(176, 22);
			miRename.Text = "Rename";
			miRename.Click += new System.EventHandler(miRename_Click);
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new System.Drawing.Size(173, 6);
			miFixMusix.Name = "miFixMusix";
			miFixMusix.Size = new System.Drawing.Size(176, 22);
			miFixMusix.Text = "Fix Music";
			miFixMusix.Click += new System.EventHandler(miFixMusix_Click);
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new System.Drawing.Size(173, 6);
			miExport.Name = "miExport";
			miExport.Size = new System.Drawing.Size(176, 22);
			miExport.Text = "Export to";
			Separator3.Name = "Separator3";
			Separator3.Size = new System.Drawing.Size(173, 6);
			miAddToPlaylist.Name = "miAddToPlaylist";
			miAddToPlaylist.Size = new System.Drawing.Size(176, 22);
			miAddToPlaylist.Text = "Add to playlist";
			miRemove.Name = "miRemove";
			miRemove.Size = new System.Drawing.Size(176, 22);
			miRemove.Text = "Remove from PlayList";
			miRemove.Click += new System.EventHandler(miRemove_Click);
			miRingtoneMaker.Name = "miRingtoneMaker";
			miRingtoneMaker.Size = new System.Drawing.Size(176, 22);
			miRingtoneMaker.Text = "Ringtone Maker";
			Separator4.Name = "Separator4";
			Separator4.Size = new System.Drawing.Size(173, 6);
			miProperty.Name = "miProperty";
			miProperty.Size = new System.Drawing.Size(176, 22);
			miProperty.Text = "Property";
			miProperty.Click += new System.EventHandler(miProperty_Click);
			pldetails.BackColor = System.Drawing.Color.FromArgb(252, 252, 252);
			pldetails.BackgroundSkin = "pnlID3EditBk";
			pldetails.Dock = System.Windows.Forms.DockStyle.Right;
			pldetails.GControls.Add(imgCover);
			pldetails.GControls.Add(btnfix);
			pldetails.GControls.Add(btnSave);
			pldetails.GControls.Add(label1);
			pldetails.GControls.Add(label2);
			pldetails.GControls.Add(label3);
			pldetails.GControls.Add(label4);
			pldetails.GControls.Add(label5);
			pldetails.GControls.Add(label6);
			pldetails.GControls.Add(img4);
			pldetails.GControls.Add(img3);
			pldetails.GControls.Add(img2);
			pldetails.GControls.Add(img1);
			pldetails.GControls.Add(btnPrevImg);
			pldetails.GControls.Add(btnNextImg);
			pldetails.GControls.Add(plDetailsTitle);
			pldetails.GControls.Add(lbProgressInfo);
			pldetails.GControls.Add(btnignore);
			pldetails.GControls.Add(imgStatus);
			pldetails.GControls.Add(txtTrack);
			pldetails.GControls.Add(txtYear);
			pldetails.GControls.Add(cboxGenre);
			pldetails.GControls.Add(txtAlbum);
			pldetails.GControls.Add(txtArtist);
			pldetails.GControls.Add(txtName);
			pldetails.Location = new System.Drawing.Point(549, 45);
			pldetails.Margin = new System.Windows.Forms.Padding(0);
			pldetails.MaximumSize = new System.Drawing.Size(213, 0);
			pldetails.MinimumSize = new System.Drawing.Size(213, 0);
			pldetails.Name = "pldetails";
			pldetails.Size = new System.Drawing.Size(213, 542);
			pldetails.TabIndex = 7;
			pldetails.Visible = false;
			imgCover.BackColor = System.Drawing.Color.Transparent;
			imgCover.Location = new System.Drawing.Point(52, 64);
			imgCover.Margin = new System.Windows.Forms.Padding(0);
			imgCover.Name = "imgCover";
			imgCover.Size = new System.Drawing.Size(100, 100);
			imgCover.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			imgCover.SkinName = "BigCoverImage";
			imgCover.ToolTip = "Add cover";
			imgCover.Click += new System.EventHandler(imgCover_Click);
			imgCover.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(imgCover_MouseDoubleClick);
			btnfix.BackgroundSkin = "BlueButton";
			btnfix.Location = new System.Drawing.Point(12, 441);
			btnfix.Name = "btnfix";
			btnfix.Size = new System.Drawing.Size(189, 29);
			btnfix.TabIndex = 10;
			btnfix.Text = "Fix Song info";
			btnfix.Click += new System.EventHandler(btnfix_Click);
			btnSave.BackgroundSkin = "BlueButton";
			btnSave.Location = new System.Drawing.Point(12, 442);
			btnSave.Name = "btnSave";
			btnSave.Size = new System.Drawing.Size(189, 29);
			btnSave.TabIndex = 7;
			btnSave.Text = "Save";
			btnSave.Click += new System.EventHandler(btnSave_Click);
			label1.AutoEllipsis = true;
			label1.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label1.Location = new System.Drawing.Point(12, 275);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(53, 13);
			label1.Text = "Name:";
			label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label2.AutoEllipsis = true;
			label2.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label2.Location = new System.Drawing.Point(12, 303);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(53, 13);
			label2.Text = "Artist:";
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label3.AutoEllipsis = true;
			label3.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label3.Location = new System.Drawing.Point(12, 330);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(53, 13);
			label3.Text = "Album:";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label4.AutoEllipsis = true;
			label4.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label4.Location = new System.Drawing.Point(12, 357);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(53, 13);
			label4.Text = "Genre:";
			label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label5.AutoEllipsis = true;
			label5.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label5.Location = new System.Drawing.Point(12, 380);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(53, 13);
			label5.Text = "Year:";
			label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			label6.AutoEllipsis = true;
			label6.ForeColor = System.Drawing.Color.FromArgb(139, 139, 139);
			label6.Location = new System.Drawing.Point(12, 408);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(53, 13);
			label6.Text = "Track:";
			label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			img4.BackColor = System.Drawing.Color.Transparent;
			img4.Location = new System.Drawing.Point(151, 217);
			img4.MaximumSize = new System.Drawing.Size(42, 42);
			img4.MinimumSize = new System.Drawing.Size(42, 42);
			img4.Name = "img4";
			img4.Size = new System.Drawing.Size(42, 42);
			img4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			img4.SkinName = "CoverImage";
			img4.Click += new System.EventHandler(Img_Click);
			img3.BackColor = System.Drawing.Color.Transparent;
			img3.Location = new System.Drawing.Point(108, 217);
			img3.MaximumSize = new System.Drawing.Size(42, 42);
			img3.MinimumSize = new System.Drawing.Size(42, 42);
			img3.Name = "img3";
			img3.Size = new System.Drawing.Size(42, 42);
			img3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			img3.SkinName = "CoverImage";
			img3.Click += new System.EventHandler(Img_Click);
			img2.BackColor = System.Drawing.Color.Transparent;
			img2.Location = new System.Drawing.Point(65, 217);
			img2.MaximumSize = new System.Drawing.Size(42, 42);
			img2.MinimumSize = new System.Drawing.Size(42, 42);
			img2.Name = "img2";
			img2.Size = new System.Drawing.Size(42, 42);
			img2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			img2.SkinName = "CoverImage";
			img2.Click += new System.EventHandler(Img_Click);
			img1.BackColor = System.Drawing.Color.Transparent;
			img1.Location = new System.Drawing.Point(22, 217);
			img1.MaximumSize = new System.Drawing.Size(42, 42);
			img1.MinimumSize = new System.Drawing.Size(42, 42);
			img1.Name = "img1";
			img1.Size = new System.Drawing.Size(42, 42);
			img1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			img1.SkinName = "CoverImage";
			img1.Click += new System.EventHandler(Img_Click);
			btnPrevImg.BackgroundSkin = "TransparentBtnPrve";
			btnPrevImg.Location = new System.Drawing.Point(5, 217);
			btnPrevImg.Name = "btnPrevImg";
			btnPrevImg.Size = new System.Drawing.Size(16, 42);
			btnPrevImg.Visible = false;
			btnPrevImg.Click += new System.EventHandler(gbtnPrevImg_Click);
			btnNextImg.BackgroundSkin = "TransparentBtnNext";
			btnNextImg.Location = new System.Drawing.Point(194, 217);
			btnNextImg.Name = "btnNextImg";
			btnNextImg.Size = new System.Drawing.Size(16, 42);
			btnNextImg.Visible = false;
			btnNextImg.Click += new System.EventHandler(gbtnNextImg_Click);
			plDetailsTitle.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			plDetailsTitle.BackColor = System.Drawing.Color.White;
			plDetailsTitle.GControls.Add(lbDetails);
			plDetailsTitle.GControls.Add(butDetails);
			plDetailsTitle.GControls.Add(gImage1);
			plDetailsTitle.Location = new System.Drawing.Point(1, 0);
			plDetailsTitle.Margin = new System.Windows.Forms.Padding(0);
			plDetailsTitle.Name = "plDetailsTitle";
			plDetailsTitle.Size = new System.Drawing.Size(212, 31);
			lbDetails.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			lbDetails.BackColor = System.Drawing.Color.Transparent;
			lbDetails.Location = new System.Drawing.Point(26, 5);
			lbDetails.Name = "lbDetails";
			lbDetails.Size = new System.Drawing.Size(186, 21);
			lbDetails.TabIndex = 1;
			lbDetails.Text = "Details";
			lbDetails.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			butDetails.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			butDetails.BackgroundSkin = "DetailsButton2";
			butDetails.Location = new System.Drawing.Point(5, 8);
			butDetails.Name = "butDetails";
			butDetails.Size = new System.Drawing.Size(20, 14);
			butDetails.TabIndex = 2;
			butDetails.Click += new System.EventHandler(butDetails_Click);
			gImage1.Location = new System.Drawing.Point(0, -1);
			gImage1.Margin = new System.Windows.Forms.Padding(0);
			gImage1.Name = "gImage1";
			gImage1.Size = new System.Drawing.Size(212, 2);
			gImage1.SkinName = "imgHline";
			gImage1.TabIndex = 3;
			lbProgressInfo.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			lbProgressInfo.Location = new System.Drawing.Point(42, 453);
			lbProgressInfo.Name = "lbProgressInfo";
			lbProgressInfo.Size = new System.Drawing.Size(158, 31);
			lbProgressInfo.TabIndex = 11;
			lbProgressInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			btnignore.Location = new System.Drawing.Point(12, 472);
			btnignore.Name = "btnignore";
			btnignore.Size = new System.Drawing.Size(188, 29);
			btnignore.TabIndex = 8;
			btnignore.Text = "Ignore";
			btnignore.Click += new System.EventHandler(btnIgnore_Click);
			imgStatus.Location = new System.Drawing.Point(15, 453);
			imgStatus.Name = "imgStatus";
			imgStatus.Size = new System.Drawing.Size(25, 25);
			imgStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			imgStatus.SkinName = "ID3QueryStatus";
			txtTrack.BackColor = System.Drawing.Color.Transparent;
			txtTrack.Location = new System.Drawing.Point(72, 403);
			txtTrack.Name = "txtTrack";
			txtTrack.NumberOnly = true;
			txtTrack.Size = new System.Drawing.Size(129, 26);
			txtTrack.TabIndex = 17;
			txtTrack.TabStop = true;
			txtTrack.Click += new System.EventHandler(ID3InfoEdit_Click);
			txtTrack.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			txtYear.BackColor = System.Drawing.Color.Transparent;
			txtYear.Location = new System.Drawing.Point(72, 376);
			txtYear.Name = "txtYear";
			txtYear.NumberOnly = true;
			txtYear.Size = new System.Drawing.Size(129, 26);
			txtYear.TabIndex = 16;
			txtYear.TabStop = true;
			txtYear.Click += new System.EventHandler(ID3InfoEdit_Click);
			txtYear.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			cboxGenre.BackColor = System.Drawing.Color.FromArgb(252, 252, 252);
			cboxGenre.Items.AddRange(new object[27]
			{
				"Alternative & Punk",
				"Blues",
				"Books & Spoken",
				"Classical",
				"Children's Music",
				"Country",
				"Data",
				"Easy Listening",
				"Electronica/Dance",
				"Folk",
				"Gospel & Religious",
				"Hip Hop/Rap",
				"Holiday",
				"Industrial",
				"Jazz",
				"Latin",
				"Metal",
				"New Age",
				"Other",
				"Pop",
				"R&B",
				"Reggae",
				"Rock",
				"Soundtrack",
				"Unclassifiable",
				"Urban",
				"World"
			});
			cboxGenre.Location = new System.Drawing.Point(72, 352);
			cboxGenre.Name = "cboxGenre";
			cboxGenre.Size = new System.Drawing.Size(129, 26);
			cboxGenre.TabIndex = 15;
			cboxGenre.TabStop = true;
			cboxGenre.Click += new System.EventHandler(ID3InfoEdit_Click);
			cboxGenre.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			txtAlbum.BackColor = System.Drawing.Color.Transparent;
			txtAlbum.Location = new System.Drawing.Point(72, 325);
			txtAlbum.Name = "txtAlbum";
			txtAlbum.Size = new System.Drawing.Size(129, 26);
			txtAlbum.TabIndex = 14;
			txtAlbum.TabStop = true;
			txtAlbum.Click += new System.EventHandler(ID3InfoEdit_Click);
			txtAlbum.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			txtArtist.BackColor = System.Drawing.Color.Transparent;
			txtArtist.Location = new System.Drawing.Point(72, 298);
			txtArtist.Name = "txtArtist";
			txtArtist.Size = new System.Drawing.Size(129, 26);
			txtArtist.TabIndex = 13;
			txtArtist.TabStop = true;
			txtArtist.Click += new System.EventHandler(ID3InfoEdit_Click);
			txtArtist.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			txtName.BackColor = System.Drawing.Color.Transparent;
			txtName.Location = new System.Drawing.Point(72, 271);
			txtName.Name = "txtName";
			txtName.Size = new System.Drawing.Size(129, 26);
			txtName.TabIndex = 12;
			txtName.TabStop = true;
			txtName.Click += new System.EventHandler(ID3InfoEdit_Click);
			txtName.MouseDown += new System.Windows.Forms.MouseEventHandler(txtName_MouseDown);
			openFileDialog1.FileName = "openFileDialog1";
			imgCloudtype.Location = new System.Drawing.Point(223, 51);
			imgCloudtype.Name = "imgCloudtype";
			imgCloudtype.Size = new System.Drawing.Size(18, 18);
			imgCloudtype.SkinName = "imgCloud";
			imgCloudtype.Click += new System.EventHandler(imgCloudtype_Click);
			imghLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			imghLine.Location = new System.Drawing.Point(0, 43);
			imghLine.Name = "imghLine";
			imghLine.Size = new System.Drawing.Size(762, 2);
			imghLine.SkinName = "imgHline";
			imghLine.Visible = false;
			btnRingtoneMaker.AutoSize = true;
			btnRingtoneMaker.BackgroundSkin = "ToolBtnFrom";
			btnRingtoneMaker.Font = new System.Drawing.Font("Tahoma", 10.5f);
			btnRingtoneMaker.GlyphSkin = "RingToneIcon";
			btnRingtoneMaker.Location = new System.Drawing.Point(433, 9);
			btnRingtoneMaker.Name = "btnRingtoneMaker";
			btnRingtoneMaker.Size = new System.Drawing.Size(135, 26);
			btnRingtoneMaker.Text = "Ringtone Maker";
			btnRingtoneMaker.Click += new System.EventHandler(btnRingtoneMaker_Click);
			AllowDrop = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			GControls.Add(pldetails);
			GControls.Add(imgCloudtype);
			base.Name = "MusicPage";
			VisibleChanged += new System.EventHandler(MusicPage_VisibleChanged);
			pnlTop.ResumeLayout(false);
			pnlTop.PerformLayout();
			pnlStatus.ResumeLayout(false);
			pnlStatus.PerformLayout();
			mainMenu.ResumeLayout(false);
			pldetails.ResumeLayout(false);
			pldetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)imgCover).EndInit();
			((System.ComponentModel.ISupportInitialize)img4).EndInit();
			((System.ComponentModel.ISupportInitialize)img3).EndInit();
			((System.ComponentModel.ISupportInitialize)img2).EndInit();
			((System.ComponentModel.ISupportInitialize)img1).EndInit();
			plDetailsTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)gImage1).EndInit();
			((System.ComponentModel.ISupportInitialize)imgStatus).EndInit();
			((System.ComponentModel.ISupportInitialize)imgCloudtype).EndInit();
			((System.ComponentModel.ISupportInitialize)imghLine).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
