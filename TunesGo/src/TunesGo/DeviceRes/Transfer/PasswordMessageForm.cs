/*
 * A small modal dialog that shows a message, an icon chosen from MessageBoxIcon, a masked password
 * field and a help link. The constructor fills in the text and the icon. OK stays disabled until
 * something is typed. Callers read the typed value through Input once the dialog closes. The link
 * opens the supplied address, or a default one built when none was given.
 */
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>消息框</summary>
    internal partial class PasswordMessageForm : GHostForm
    {
        #region 窗体变量

        /// <summary>图标类型</summary>
        private MessageBoxIcon icon;
        /// <summary>
        /// The address opened by the help link; it may be null or empty, in which case a default is
        /// built on click.
        /// </summary>
        private string lnkUrl;

        #endregion

        #region 构造函数

        internal PasswordMessageForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Calls the designer setup through this() first, so the controls exist before they are
        /// filled in.
        /// </summary>
        internal PasswordMessageForm(string message, string caption,MessageBoxIcon icon,string lnkText,string linkUrl):this()
        {
            this.icon = icon;

            // 消息文本
            labMessage.TextAlign = ContentAlignment.MiddleLeft;
            labMessage.Text = message;
            lnkUrl = linkUrl;
            lnkHowToUnlock.Text = lnkText;
            lnkHowToUnlock.Visible = true;
            // 窗体标题
            this.Text = caption;

            // 消息图标
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    imgIcon.SkinName = "ErrorIcon";
                    // If the skin image is not available, the matching system icon is used
                    // instead.
                    if (!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Warning:
                    imgIcon.SkinName = "WarningIcon";
                    if (!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Exclamation.ToBitmap();
                    break;
                case MessageBoxIcon.Information:
                    imgIcon.SkinName = "InformationIcon";
                    if (!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    imgIcon.SkinName = "QuestionIcon";
                    if (!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Question.ToBitmap();
                    break;
                default:
                    // With no icon shown, the message is centred to fill the space the icon would
                    // have taken.
                    imgIcon.Visible = false;
                    labMessage.TextAlign = ContentAlignment.MiddleCenter;
                    break;
            }
        }

        #endregion

        #region 重载

        protected override void OnLoad(System.EventArgs e)
        {
            // Replaces the designer's button captions with localized text once the form loads.
            base.OnLoad(e);

            // 设置按钮文本
            this.btnOK.Text = ML.GetText("INF_OK");
            this.btnCancel.Text = ML.GetText("INF_Cancel");
        }
        #endregion

        #region 系统消息处理
        /// <summary>
        /// Hides both buttons.
        /// </summary>
        protected void HideButtons()
        {
            this.btnOK.Hide();
            this.btnCancel.Hide();
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // ESC 关闭窗口
            base.OnPreviewKeyDown(e);
            // Escape closes the form even without reaching CancelButton, because KeyPreview is set
            // in the designer.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        #endregion

        #region 控件消息处理

        /// <summary>
        /// The designer wires btnCancel's Click to this handler; btnOK relies on its DialogResult
        /// to close.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The text typed into the masked field.
        /// </summary>
        public string Input
        {
            get
            {
                return edInput.Text;
            }
            set
            {
                edInput.Text = value;
            }
        }

        private void edInput_TextChanged(object sender, System.EventArgs e)
        {
            // OK is enabled only while the field holds at least one character.
            btnOK.Enabled = edInput.TextLength >= 1;
        }
        private void lnkHowToUnlock_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // When no address was given, a default one is built from Application.CompanyName and
            // the client PID.
            if (string.IsNullOrEmpty(lnkUrl))
            {
                lnkUrl = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=10", Application.CompanyName, Syromex.CBS.CustomizeClient.PID);
            }
            Global.OpenUrl(lnkUrl, false);
        }
        #endregion
    }
}
