/*
 * Shows one photo album from the device as a selectable resource node and opens that album's photo
 * page on demand. The constructor reads the album's title for the node label and keeps the
 * label-edit handler it is given. It then chooses an icon skin name from the album's runtime type
 * and folder data. ResPage builds a PhotoPage for this node on first access and keeps it.
 */
namespace TunesGo.DeviceRes.Photo{
	using DORLAVIO.Ctrls;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

public class AlbumNode : ResNode, IAlbumNode {
  private System.ComponentModel.IContainer components;


  public  ZALRELIN.Device.IPhotoAlbum Album{ get {   return album;   }
                                        set
                                           {   album = value;
                                               this.Text = album.Title;
                                           }
                                       }


   ZALRELIN.Device.IPhotoAlbum album;
   


   public AlbumNode()  {   InitializeComponent();   }

  /// <summary>
  /// The album is read for its Title before the body runs, so it must be non-null. The empty icon
  /// skin name given to the base is replaced at the end of the body.
  /// </summary>
  public AlbumNode
  ( ZALRELIN.Device.IPhotoAlbum album, AfterLabelEditEventHandler onAfterlabelEdit)
  : base(album.Title, string.Empty)
  {   InitializeComponent();
      this.album = album;
      this.onAfterLabelEdit = onAfterlabelEdit;
      IconSkinName  =  GetIconSkinName() ;
  }

private string GetIconSkinName( )
{
   // Favorite folders are checked before photo folders. Each listed subclass maps to its own skin,
   // so Ringtone gives "AlbumIcon(Ringtone)". Any other subclass value falls back to
   // "AlbumIcon(None)".
   if (album is ZALRELIN.Device.IFavoriteFolder)
   {  var subclass = (album as ZALRELIN.Device.IFavoriteFolder).SubClass;
      switch (subclass )
      {
        case   ZALRELIN.Device.FavoriteSubClass.Ringtone:
        case   ZALRELIN.Device.FavoriteSubClass.WalkPak:
        case   ZALRELIN.Device.FavoriteSubClass.CD:
        case   ZALRELIN.Device.FavoriteSubClass.Pic:
        case   ZALRELIN.Device.FavoriteSubClass.EQ:
        case   ZALRELIN.Device.FavoriteSubClass.Relief:
        case   ZALRELIN.Device.FavoriteSubClass.Faver:
        case   ZALRELIN.Device.FavoriteSubClass.None: return string.Format("AlbumIcon({0})", subclass );
      }
      return "AlbumIcon(None)";
   }
   // An album that is neither a favorite folder nor a photo folder gets the library icon.
   var folder = album as ZALRELIN.Device.IPhotoFolder;
   if (folder == null) return "AlbumIcon(Library)";
   var category = (folder as ZALRELIN.Device.IBaseFolder).Category;
   // Camera and RecentlyDeleted folders have their own icons, and every other category uses the
   // library icon.
   switch ( category )
   {
     case ZALRELIN.Device.MediaFolderCategory.Camera: return "AlbumIcon(Camera)";
     case ZALRELIN.Device.MediaFolderCategory.RecentlyDeleted: return "AlbumIcon(RecentlyDeleted)";
   }
   return "AlbumIcon(Library)";
}

PhotoPage photoPage;
  public override  IResPage ResPage
  {get
   {  if (photoPage ==  null) photoPage =  new PhotoPage(this);
      return photoPage;
   }
  }

  /// <summary>
  /// 清理所有正在使用的资源。
  /// </summary>
  protected override void Dispose( bool disposing )  {

      if( disposing && (components != null) ) components.Dispose();
      base.Dispose( disposing );
  }

  #region Windows Form Designer generated code
  private void InitializeComponent( ) {
   ((System.ComponentModel.ISupportInitialize)(imgIcon)).BeginInit();
   this.SuspendLayout();
   // 
   // imgIcon
   // 
   this.imgIcon.Location = new System.Drawing.Point(24, 8);
   this.imgIcon.SkinName = "AlbumIcon";
   // 
   // lblText
   // 
   this.lblText.Location = new System.Drawing.Point(59, 9);
   this.lblText.Text = "";
   // 
   // AlbumNode
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
   this.IconSkinName = "AlbumIcon";
   this.Name = "AlbumNode";
   ((System.ComponentModel.ISupportInitialize)(imgIcon)).EndInit();
   this.ResumeLayout(false);
   this.PerformLayout();
  }

    #endregion

  #region IResNode Members

  void IResNode.EndEdit(bool isCancel)
  {   base.EndEdit (isCancel);    }

  #endregion
}
}
