using System;
using System.Drawing;
using System.Windows.Forms;
using DORLAVIO.Ctrls;
using DORLAVIO.Localization;
using ZALRELIN.UI.Main;

namespace TunesGo.Register
{
    /// <summary>Asks which licence to buy: iOS, Android or both. PurchaseId is empty when cancelled.</summary>
    public class PurchaseTypeSelectForm : BaseForm
    {
        private readonly GLabel lblTitle;
        private readonly GRadioButton rbIOS;
        private readonly GRadioButton rbAndroid;
        private readonly GRadioButton rbBoth;
        private readonly GButton btnOK;
        private readonly GButton btnCancel;

        public PurchaseTypeSelectForm()
        {
            lblTitle = new GLabel();
            rbIOS = new GRadioButton();
            rbAndroid = new GRadioButton();
            rbBoth = new GRadioButton();
            btnOK = new GButton();
            btnCancel = new GButton();
            SuspendLayout();
            lblTitle.Bounds = new Rectangle(20, 15, 360, 20);
            rbIOS.Bounds = new Rectangle(30, 45, 340, 22);
            rbAndroid.Bounds = new Rectangle(30, 70, 340, 22);
            rbBoth.Bounds = new Rectangle(30, 95, 340, 22);
            rbBoth.Checked = true;
            btnOK.Bounds = new Rectangle(190, 135, 90, 30);
            btnOK.Click += btnOK_Click;
            btnCancel.Bounds = new Rectangle(290, 135, 90, 30);
            btnCancel.DialogResult = DialogResult.Cancel;
            GControls.Add(lblTitle);
            GControls.Add(rbIOS);
            GControls.Add(rbAndroid);
            GControls.Add(rbBoth);
            GControls.Add(btnOK);
            GControls.Add(btnCancel);
            ClientSize = new Size(400, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            CancelButton = btnCancel;
            ResumeLayout(false);
        }

        public string PurchaseId { get; private set; }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            Text = ML.GetText("INF_BuyNow", "Buy Now");
            lblTitle.Text = ML.GetText("INF_SelectPurchaseType", "Which devices do you want to manage?");
            rbIOS.Text = ML.GetText("INF_PurchaseiOS", "iOS devices");
            rbAndroid.Text = ML.GetText("INF_PurchaseAndroid", "Android devices");
            rbBoth.Text = ML.GetText("INF_PurchaseBoth", "iOS and Android devices");
            btnOK.Text = ML.GetText("INF_OK", "OK");
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PurchaseId = rbIOS.Checked ? RegisterHelper.PurchaseId : rbAndroid.Checked ? RegisterHelper.AndroidPurchaseId : RegisterHelper.BothPurchaseId;
            DialogResult = DialogResult.OK;
        }
    }
}
