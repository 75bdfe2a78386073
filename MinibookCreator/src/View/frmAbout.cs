/*
 * Lays out a fixed dialog whose constructor applies the given skin name and shows the executing
 * assembly's version; its one OK button answers both Enter and Escape.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MinibookCreator.View
{
    /// <summary>
    /// Shows the program's name, picture and version, in the skin of the main window.
    /// </summary>
    public class frmAbout : DevExpress.XtraEditors.XtraForm
    {
        private PictureBox pbLogo;
        private Label lblTitle;
        private Label lblVersion;
        private Button btnOK;

        public frmAbout(string sSkinName)
        {
            InitializeComponent();
            LookAndFeel.SkinName = sSkinName;
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void InitializeComponent()
        {
            this.pbLogo = new PictureBox();
            this.lblTitle = new Label();
            this.lblVersion = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.Image = Properties.Resources.ElephantLogo;
            this.pbLogo.Location = new Point(16, 16);
            this.pbLogo.Size = new Size(32, 32);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Tahoma", 12F);
            this.lblTitle.Location = new Point(60, 16);
            this.lblTitle.Text = "Mini-book Creator";
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(62, 44);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(192, 76);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // frmAbout
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(284, 112);
            this.Controls.Add(this.pbLogo);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About Mini-book Creator";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
