/*
 * Ties a skin list to a shared UserSettings object: the constructor fills and selects the list
 * from it, the list handler previews each pick, and the FormClosed handler decides whether the
 * pick is kept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MinibookCreator.View
{
    /// <summary>
    /// Options: the skin. Each pick is announced through SkinChanged at once; OK writes it into the
    /// settings object given; any other close announces the old skin again.
    /// </summary>
    public class frmSettings : DevExpress.XtraEditors.XtraForm
    {
        public delegate void delSkinChanged(string sSkinName);
        public event delSkinChanged SkinChanged;

        private static readonly string[] c_asSkins = { "Office 2007 Blue", "Caramel" };

        private readonly UserSettings _settings;
        private Label lblSkin;
        private ListBox lbSkins;
        private Button btnOK;
        private Button btnCancel;

        public frmSettings(UserSettings settings)
        {
            _settings = settings;
            InitializeComponent();
            LookAndFeel.SkinName = settings.Skin;
            lbSkins.Items.AddRange(c_asSkins);
            // A saved skin outside the two listed names is added, so it can still be shown
            // selected and kept.
            if (!lbSkins.Items.Contains(settings.Skin)) lbSkins.Items.Add(settings.Skin);
            lbSkins.SelectedItem = settings.Skin;
            // Attached only after the first selection, so opening the form raises no SkinChanged.
            lbSkins.SelectedIndexChanged += new EventHandler(lbSkins_SelectedIndexChanged);
        }

        private void lbSkins_SelectedIndexChanged(object sender, EventArgs e)
        {
            LookAndFeel.SkinName = (string)lbSkins.SelectedItem;
            if (SkinChanged != null) SkinChanged(LookAndFeel.SkinName);
        }

        private void frmSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing through the title bar or Cancel leaves DialogResult as Cancel, so only OK
            // keeps the choice.
            if (DialogResult == DialogResult.OK)
                _settings.Skin = (string)lbSkins.SelectedItem;
            else if (SkinChanged != null)
                SkinChanged(_settings.Skin);
        }

        private void InitializeComponent()
        {
            this.lblSkin = new Label();
            this.lbSkins = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblSkin
            // 
            this.lblSkin.AutoSize = true;
            this.lblSkin.Location = new Point(12, 12);
            this.lblSkin.Text = "Skin:";
            // 
            // lbSkins
            // 
            this.lbSkins.Location = new Point(12, 32);
            this.lbSkins.Size = new Size(260, 95);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(116, 140);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 140);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // frmSettings
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 176);
            this.Controls.Add(this.lblSkin);
            this.Controls.Add(this.lbSkins);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Options";
            this.FormClosed += new FormClosedEventHandler(this.frmSettings_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
