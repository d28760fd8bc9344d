/*
 * Represents one video category in the device resource list and builds that category's video page
 * the first time it is requested. The node keeps the shared main video page and the category type
 * it was constructed with. When the page is created it receives the node's current View as its
 * view mode. After that, reading View reports the page's ListView.
 */
using System;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Video{
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

[System.ComponentModel.ToolboxItem(true)]
public class VideoResNode : ResNode {
  private System.ComponentModel.IContainer components = null;
#region Private members
  private VideoMainPage videoMainPage = null;
  private VideoPage videoPage = null;
  MediaCategoryType mediaCategoryType;
#endregion

#region Construct
  public VideoResNode() {
    InitializeComponent();
  }

  /// <summary>
  /// The text and icon skin go to the base node. The main page and category are kept for later page
  /// creation.
  /// </summary>
  public VideoResNode(VideoMainPage videoMainPage, string text, string iconSkinName, MediaCategoryType mediaCategoryType)
    : base(text, iconSkinName) {
    InitializeComponent();
    this.videoMainPage = videoMainPage;
    this.mediaCategoryType = mediaCategoryType;
  }
  #endregion
#region Public Methods

  #region Override
  protected override void OnSelectedChanged(EventArgs e) {
    base.OnSelectedChanged(e);
  }
  #endregion

#region Properties

  public MediaCategoryType MediaCategoryType {
    get { return mediaCategoryType; }
    set { mediaCategoryType = value; }
  }

  public override IResPage ResPage {
    get {
      if (videoPage == null) {
        // The View read here decides the initial list mode, which is Details unless View was set
        // before this first access.
        videoPage = new VideoPage(this, videoMainPage, View);
      }

      return videoPage;
    }
  }

  private View listView = View.Details;

  public View View
  {
      get {
        // Once the page exists, each read copies the page's ListView into listView, so a value
        // assigned through the setter is replaced on the next read.
        if (videoPage != null) {
          listView = videoPage.ListView;
        }

        return listView;
      }
      set { listView = value; }
    }
  #endregion

  /// <summary>
  /// 清理所有正在使用的资源。
  /// </summary>
  protected override void Dispose( bool disposing ) {
    if( disposing && (components != null) ) {
      components.Dispose();
    }
    base.Dispose( disposing );
  }

#region Component Designer generated code

  private void InitializeComponent() {
    ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
    this.SuspendLayout();
    //
    // imgIcon
    //
    this.imgIcon.Location = new System.Drawing.Point(15, 8);
    //
    // lblText
    //
    this.lblText.Location = new System.Drawing.Point(40, 9);
    this.lblText.Size = new System.Drawing.Size(132, 21);
    this.lblText.Text = "";
    //
    // VideoResNode
    //
    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    this.Name = "VideoResNode";
    ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
    this.ResumeLayout(false);
    this.PerformLayout();

  }



#endregion
#endregion
}
}
