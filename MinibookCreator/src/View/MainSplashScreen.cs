/*
 * Lays out a fixed 320 by 100 window, centred on screen, with the logo, the title and a
 * "Starting..." line; it has no other behaviour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MinibookCreator.View
{
    /// <summary>
    /// Borderless window shown while the main window is being built: the program's picture and
    /// name.
    /// </summary>
    public class MainSplashScreen : DevExpress.XtraSplashScreen.SplashScreen
    {
        private PictureBox pbLogo;
        private Label lblTitle;
        private Label lblLoading;

        public MainSplashScreen()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pbLogo = new PictureBox();
            this.lblTitle = new Label();
            this.lblLoading = new Label();
            this.SuspendLayout();
            // 
            // pbLogo
            // 
            this.pbLogo.Image = Properties.Resources.ElephantLogo;
            this.pbLogo.Location = new Point(20, 20);
            this.pbLogo.Size = new Size(32, 32);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Tahoma", 14.25F);
            this.lblTitle.Location = new Point(64, 22);
            this.lblTitle.Text = "Mini-book Creator";
            // 
            // lblLoading
            // 
            this.lblLoading.AutoSize = true;
            this.lblLoading.Location = new Point(66, 60);
            this.lblLoading.Text = "Starting...";
            // 
            // MainSplashScreen
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(320, 100);
            this.Controls.Add(this.pbLogo);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblLoading);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
