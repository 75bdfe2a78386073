/*
 * Shows a modal dialog with a message, a caption, an optional icon and one to three buttons, and
 * returns the DialogResult of the button that closes it. Show builds the form through the private
 * constructor, which sets the button captions and results, the accept button and the icon, and
 * stores the caption and message for later. When ShowDialog loads the form, the Load handler
 * applies the caption and puts the message into the rich text box as RTF or plain text. The box
 * then reports its content height, and the resize handler stretches it and moves the buttons below
 * it, while the auto-sizing form follows.
 */
using System;
using System.ComponentModel;
 
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VelreLia;
namespace VelreLia
{
    /// <summary>
    /// Modal message dialog with up to three buttons. It is created only through Show, and the icon
    /// column stays on the left while the message area grows downward.
    /// </summary>
    public class MLMessageBox : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Written once by the constructor and read in the Load handler, so the caption reaches the
        /// title bar only when the form loads.
        /// </summary>
        private readonly string _sCaption = "";
        /// <summary>
        /// Holds the raw message until Load decides between RTF and plain text, and a null passed
        /// to Show is stored here as is.
        /// </summary>
        private readonly string _sRtfMessage = "";
        
        private IContainer components;
        private SimpleButton btnOne;
        private SimpleButton btnTwo;
        private SimpleButton btnThree;
        private RichTextBox rtbMessage;
        private PictureEdit peIcon;
         
        /// <summary>
        /// Button sets fill from the right, so btnThree is always visible and shorter sets hide
        /// btnOne first, then btnTwo.
        /// </summary>
        private MLMessageBox(string sMessage, string sCaption, MessageBoxButtons buttons, MLMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Must run first because every switch below writes to controls that
            // InitializeComponent creates.
            InitializeComponent();

            _sRtfMessage = sMessage;
            _sCaption = sCaption;


            // A buttons value with no case here leaves all three buttons visible with their
            // designer captions.
            switch (buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    btnOne.Text = "&Abort";
                    btnOne.DialogResult = DialogResult.Abort;

                    btnTwo.Text = "&Retry";
                    btnTwo.DialogResult = DialogResult.Retry;

                    btnThree.Text = "&Ignore";
                    btnThree.DialogResult = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.OK:
                    btnOne.Visible = false;
                    btnTwo.Visible = false;

                    btnThree.Text = "&Ok";
                    btnThree.DialogResult = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    btnOne.Visible = false;

                    btnTwo.Text = "&Ok";
                    btnTwo.DialogResult = DialogResult.OK;

                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.RetryCancel:
                    btnOne.Visible = false;

                    btnTwo.Text = "&Retry";
                    btnTwo.DialogResult = DialogResult.Retry;

                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    btnOne.Visible = false;

                    btnTwo.Text = "&Yes";
                    btnTwo.DialogResult = DialogResult.Yes;

                    btnThree.Text = "&No";
                    btnThree.DialogResult = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    btnOne.Text = "&Yes";
                    btnOne.DialogResult = DialogResult.Yes;

                    btnTwo.Text = "&No";
                    btnTwo.DialogResult = DialogResult.No;

                    btnThree.Text = "&Cancel";
                    btnThree.DialogResult = DialogResult.Cancel;
                    break;
            }

            // Button1 to Button3 name btnOne to btnThree by position, even when that button is
            // hidden for a shorter set.
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    AcceptButton = btnOne;
                    break;
                case MessageBoxDefaultButton.Button2:
                    AcceptButton = btnTwo;
                    break;
                case MessageBoxDefaultButton.Button3:
                    AcceptButton = btnThree;
                    break;
            }

            // The images come from MLMessageBoxIcons and are shown squeezed into the 67 by 67
            // picture box.
            switch (icon)
            {
                case MLMessageBoxIcon.Error:
                    peIcon.EditValue = MLMessageBoxIcons.error;
                    break;
                case MLMessageBoxIcon.Question:
                    peIcon.EditValue = MLMessageBoxIcons.question;
                    break;
                case MLMessageBoxIcon.Information:
                    peIcon.EditValue = MLMessageBoxIcons.info;
                    break;
                case MLMessageBoxIcon.Warning:
                    peIcon.EditValue = MLMessageBoxIcons.warning;
                    break;
                case MLMessageBoxIcon.Update:
                    peIcon.EditValue = MLMessageBoxIcons.update;
                    break;
                // An unlisted icon value leaves the picture empty.
                default:
                    peIcon.EditValue = null;
                    break;
            }
        }

        #region Events

        /// <summary>
        /// Handles ContentsResized, which the box raises when its text changes, including when Load
        /// fills it.
        /// </summary>
        private void rtbMessage_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            // Keep the gap between the message and the buttons fixed while the text grows. With
            // the designer layout, 92 - (12 + 67) = 13, so a new content height of 120 puts the
            // buttons at 12 + 120 + 13 = 145.
            int gap = btnOne.Top - (rtbMessage.Top + rtbMessage.Height);
            // The gap must be measured before this line, since afterwards the old bottom edge is
            // lost.
            rtbMessage.Height = e.NewRectangle.Height;
            int buttonTop = rtbMessage.Top + rtbMessage.Height + gap;
            btnOne.Top = buttonTop;
            btnTwo.Top = buttonTop;
            btnThree.Top = buttonTop;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Returns the DialogResult of the clicked button.
        /// </summary>
        public static DialogResult Show(string sMessage, string sCaption, MessageBoxButtons buttons,MLMessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (var mb = new MLMessageBox(sMessage,sCaption,buttons,icon,defaultButton))
            {
                // ShowDialog returns once a button with a DialogResult closes the form, and the
                // using block then disposes it.
                return mb.ShowDialog();
            }
        }
        #endregion

        #region private Method

        private void MLMessageBox_Load(object sender, EventArgs e)
        {
            // Setting Text in Load replaces the designer caption with the one passed to Show.
            this.Text = _sCaption;
            
            // A message starting with an RTF header is loaded as rich text, and anything else is
            // shown literally. sMessage must not be null because StartsWith is called on it.
            if (_sRtfMessage.StartsWith(@"{\rtf"))
            {
                // A string that starts like RTF but is malformed makes the Rtf setter throw here.
                rtbMessage.Rtf = _sRtfMessage;
            }
            else
            {
                rtbMessage.Text = _sRtfMessage;
            }
            
            // No scrollbars are shown because ContentsResized sizes the box to fit its content.
            rtbMessage.ScrollBars = RichTextBoxScrollBars.None;
        }
        #endregion

        /// <summary>
        /// Called with disposing true when the using block in Show ends, then hands off to the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls whose positions the resize handler uses, with the buttons at 92
        /// and the message box at 12 with height 67. AutoSize with GrowAndShrink lets the form
        /// resize to its controls, so moving the buttons down makes the dialog taller.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MLMessageBox));
            this.btnOne = new DevExpress.XtraEditors.SimpleButton();
            this.btnTwo = new DevExpress.XtraEditors.SimpleButton();
            this.btnThree = new DevExpress.XtraEditors.SimpleButton();
            this.rtbMessage = new System.Windows.Forms.RichTextBox();
            this.peIcon = new DevExpress.XtraEditors.PictureEdit();
            ((System.ComponentModel.ISupportInitialize)(this.peIcon.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOne
            // 
            this.btnOne.Location = new System.Drawing.Point(164, 92);
            this.btnOne.LookAndFeel.SkinName = "Caramel";
            this.btnOne.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnOne.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new System.Drawing.Size(75, 23);
            this.btnOne.TabIndex = 1;
            this.btnOne.Text = "Button 1";
            // 
            // btnTwo
            // 
            this.btnTwo.Location = new System.Drawing.Point(245, 92);
            this.btnTwo.LookAndFeel.SkinName = "Caramel";
            this.btnTwo.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnTwo.Margin = new System.Windows.Forms.Padding(3, 3, 3, 12);
            this.btnTwo.Name = "btnTwo";
            this.btnTwo.Size = new System.Drawing.Size(75, 23);
            this.btnTwo.TabIndex = 2;
            this.btnTwo.Text = "Button 2";
            // 
            // btnThree
            // 
            this.btnThree.Location = new System.Drawing.Point(326, 92);
            this.btnThree.LookAndFeel.SkinName = "Caramel";
            this.btnThree.LookAndFeel.UseDefaultLookAndFeel = false;
            this.btnThree.Margin = new System.Windows.Forms.Padding(3, 3, 12, 12);
            this.btnThree.Name = "btnThree";
            this.btnThree.Size = new System.Drawing.Size(75, 23);
            this.btnThree.TabIndex = 3;
            this.btnThree.Text = "Button 3";
            // 
            // rtbMessage
            // 
            this.rtbMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(245)))), ((int)(((byte)(241)))));
            this.rtbMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbMessage.Location = new System.Drawing.Point(85, 12);
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.Size = new System.Drawing.Size(316, 67);
            this.rtbMessage.TabIndex = 4;
            this.rtbMessage.Text = "Message";
            this.rtbMessage.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.rtbMessage_ContentsResized);
            // 
            // peIcon
            // 
            this.peIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.peIcon.Location = new System.Drawing.Point(12, 12);
            this.peIcon.Name = "peIcon";
            this.peIcon.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.peIcon.Properties.Appearance.Options.UseBackColor = true;
            this.peIcon.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.peIcon.Properties.LookAndFeel.SkinName = "Caramel";
            this.peIcon.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.peIcon.Properties.NullText = " ";
            this.peIcon.Properties.ShowMenu = false;
            this.peIcon.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.peIcon.Size = new System.Drawing.Size(67, 67);
            this.peIcon.TabIndex = 5;
            // 
            // MLMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(414, 129);
            this.Controls.Add(this.peIcon);
            this.Controls.Add(this.rtbMessage);
            this.Controls.Add(this.btnThree);
            this.Controls.Add(this.btnTwo);
            this.Controls.Add(this.btnOne);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.SkinName = "Caramel";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MLMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MLMessageBox";
            this.Load += new System.EventHandler(this.MLMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.peIcon.Properties)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
