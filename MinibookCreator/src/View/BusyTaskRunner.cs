/*
 * Runs a caller-supplied task on a BackgroundWorker while the calling UI thread waits inside
 * RunTask, pumping messages. If the task is still running after a pause, it shows a small window
 * with a spinning blob indicator and a message. A Mutex, held by the worker for the whole task,
 * links the two threads with a shared result object that becomes non-null when the task ends;
 * RunTask polls the mutex, and each timed wait also paces the animation. The task can change the
 * message through Text from its own thread, and its result or exception goes back to RunTask's
 * caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace MinibookCreator.View
{
    public class BusyTaskRunner : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The task gets the caller's arguments and this runner, so it can set Text from the worker
        /// thread.
        /// </summary>
        public delegate object BusyTask(object[] userargs, BusyTaskRunner runner);

        private const int c_nBlobsInIndicator = 11;
        private const float c_fIndicatorMargin = 4.0f;
        private const float c_fIndicatorBlobDiameter = 9.0f;
        private const int c_nMilliSecsBetweenFrames = 100;

        private System.ComponentModel.IContainer components = null;
        private System.ComponentModel.BackgroundWorker bwTask;
        private DevExpress.XtraEditors.PanelControl pnlIndicator;
        private DevExpress.XtraEditors.TextEdit teMessage;
        private DevExpress.XtraEditors.PanelControl panelControl1;

        private readonly Mutex _mtx = new Mutex();

        /// <summary>
        /// Hides Form.Text, so every Text assignment made through this class, including the one in
        /// InitializeComponent, goes to the message box.
        /// </summary>
        public string Text
        {
            get { return teMessage.Text; }
            set
            {
                // If the form's Handle has been created, and the current thread
                // is not the same thread that created the handle for the control
                // (which can be checked by using the InvokeRequired property)...
                if (teMessage.InvokeRequired)
                {
                    // ...invoke this method on the correct thread.
                    Type t = this.GetType();
                    PropertyInfo f = t.GetProperty("Text");
                    // delSetValue has the same signature as PropertyInfo.SetValue, so Invoke runs
                    // this same setter again on the UI thread, where the else branch applies.
                    delSetValue d = new delSetValue(f.SetValue);
                    object[] o = { this, value, null };

                    teMessage.Invoke(d, o);
                }
                else
                {
                    // The current thread is the one that created the control,
                    // so it's safe to set its (Text) property.
                    teMessage.Text = value;
                }
            }
        }
        public delegate void delSetValue(object obj, object value, object[] index);

        /// <summary>
        /// Index of the blob drawn red, kept in the range 0 to 10 by the modulo in RunTask.
        /// </summary>
        private int _nBlobPosition;

        private BusyTask _task;

        public BusyTaskRunner()
        {
            // Following guys will allow me to draw blob on the form without the ghosting effect.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.bwTask = new System.ComponentModel.BackgroundWorker();
            this.pnlIndicator = new DevExpress.XtraEditors.PanelControl();
            this.teMessage = new DevExpress.XtraEditors.TextEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.pnlIndicator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMessage.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bwTask
            // 
            this.bwTask.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwTask_DoWork);
            this.bwTask.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwAnimate_RunWorkerCompleted);
            // 
            // pnlIndicator
            // 
            this.pnlIndicator.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlIndicator.Location = new System.Drawing.Point(17, 17);
            this.pnlIndicator.Name = "pnlIndicator";
            this.pnlIndicator.Size = new System.Drawing.Size(60, 60);
            this.pnlIndicator.TabIndex = 0;
            this.pnlIndicator.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlIndicator_Paint);
            // 
            // teMessage
            // 
            this.teMessage.EditValue = "<Message to user>";
            this.teMessage.Enabled = false;
            this.teMessage.Location = new System.Drawing.Point(94, 18);
            this.teMessage.Name = "teMessage";
            this.teMessage.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(247, 245, 241);
            this.teMessage.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.teMessage.Properties.Appearance.Options.UseBackColor = true;
            this.teMessage.Properties.Appearance.Options.UseFont = true;
            this.teMessage.Properties.AppearanceDisabled.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.teMessage.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.Black;
            this.teMessage.Properties.AppearanceDisabled.Options.UseFont = true;
            this.teMessage.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.teMessage.Properties.AutoHeight = false;
            this.teMessage.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.teMessage.Size = new System.Drawing.Size(346, 60);
            this.teMessage.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.teMessage);
            this.panelControl1.Controls.Add(this.pnlIndicator);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(454, 94);
            this.panelControl1.TabIndex = 2;
            // 
            // BusyTaskRunner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 94);
            this.Controls.Add(this.panelControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.LookAndFeel.SkinName = "Caramel";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "BusyTaskRunner";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BusyForm";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pnlIndicator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teMessage.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Blocks the caller, pumping messages, until the task ends and returns its result or throws
        /// its exception. The form is shown only if the task outlasts nPauseBeforeShow; zero or a
        /// negative pause shows it at once.
        /// </summary>
        public object RunTask(BusyTask task, object[] userargs, int nPauseBeforeShow)
        {
            _task = task;
            // Cleared so that a result left from an earlier run is not mistaken for the end of
            // this one.
            _result = null;
            // The worker stays busy until its completion from an earlier run has been handled here.
            while (bwTask.IsBusy)
            {
                Application.DoEvents();
            }
            // The caller holds the mutex while it starts the worker, so the worker's own WaitOne
            // blocks until the release below.
            _mtx.WaitOne();
            bwTask.RunWorkerAsync(userargs);
            Application.DoEvents();
            _mtx.ReleaseMutex();

            DateTime xEndTime = DateTime.Now.AddMilliseconds(nPauseBeforeShow);
            while(DateTime.Now < xEndTime)
            {
                // A timeout means the worker holds the mutex, so the task is still running; the
                // loop stops early and the form is shown.
                if(_mtx.WaitOne(nPauseBeforeShow) == false)
                {
                    break;
                }
                _mtx.ReleaseMutex();
                // A result that is already set means the task finished within the pause, so the
                // form is never shown.
                if(_result != null)
                {
                    return _result.Get();
                }
                Thread.Sleep(c_nMilliSecsBetweenFrames);
            }
            Show();
            bool bEnded = false;
            do
            {
                // Each timed wait below acts as the frame delay, so the red blob moves one step
                // every 100 ms or so, wrapping from position 10 to 0.
                pnlIndicator.Invalidate();
                _nBlobPosition = (_nBlobPosition + 1) % c_nBlobsInIndicator;
                Application.DoEvents();
                // Each successful wait is let go at once, so a worker that has not started yet
                // can still take the mutex.
                if (_mtx.WaitOne(c_nMilliSecsBetweenFrames))
                {
                    bEnded = _result != null;
                    _mtx.ReleaseMutex();
                }
            } while (!bEnded);
            Application.DoEvents();
            // Hidden rather than closed, so the same form can be used for later runs.
            Hide();
            return _result.Get();
        }

        /// <summary>
        /// Written by the worker while it holds the mutex; RunTask treats a non-null value as the
        /// end of the task.
        /// </summary>
        private BusyTaskResult _result = null;
        class BusyTaskResult
        {
            public object result;
            public Exception error;

            /// <summary>
            /// The task's result, or its exception thrown again on the caller's thread.
            /// </summary>
            public object Get()
            {
                if (error != null)
                {
                    ExceptionDispatchInfo.Capture(error).Throw();
                }
                return result;
            }
        }

        private void bwTask_DoWork(object sender, DoWorkEventArgs e)
        {
            // Held until the task returns or throws; RunTask's timed waits fail during this time,
            // which is how it sees that the task is still running.
            _mtx.WaitOne();
            try
            {
                object result = _task((object[])e.Argument, this);
                _result = new BusyTaskResult();
                _result.result = result;
            }
            catch (Exception ex)
            {
                // A failed task has ended too; RunTask throws its exception to its caller.
                _result = new BusyTaskResult();
                _result.error = ex;
            }
            finally
            {
                _mtx.ReleaseMutex();
            }
        }

        private void bwAnimate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Rethrown on the thread that handles completion, which is reached only when
                // DoWork itself failed outside the catch below.
                throw e.Error;
            }
        }

        private void DrawIndicator(Graphics g, int nPosition, int nTotalPositions)
        {
            // For the 60×60 panel, the center is (30,30) and the default blob square is 9×9 at
            // (25.5,4), at the top of the ring.
            PointF xIndicatorCenter = new PointF(pnlIndicator.Width / 2.0f, pnlIndicator.Height / 2.0f);
            float fBlobCenterAdjustment = c_fIndicatorBlobDiameter / 2.0f;
            RectangleF xDefaultBlobPosition = new RectangleF(xIndicatorCenter.X - fBlobCenterAdjustment, c_fIndicatorMargin, c_fIndicatorBlobDiameter, c_fIndicatorBlobDiameter);

            // With 11 blobs each step is about 32.7 degrees; the red blob starts at _nBlobPosition
            // steps, because Paint passes the position plus one.
            float fBlobAngle = 360.0f / nTotalPositions;
            float fNextBlobAngle = fBlobAngle * (nPosition - 1);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            for (int i = 0; i < nTotalPositions; i++)
            {
                // Moving to the origin, rotating and moving back turns the blob about the panel
                // center.
                g.TranslateTransform(-1.0f * xIndicatorCenter.X, -1.0f * xIndicatorCenter.Y, System.Drawing.Drawing2D.MatrixOrder.Append);  //MatrixOrder  means right-multiply
                g.RotateTransform(fNextBlobAngle, System.Drawing.Drawing2D.MatrixOrder.Append);
                g.TranslateTransform(xIndicatorCenter.X, xIndicatorCenter.Y, System.Drawing.Drawing2D.MatrixOrder.Append);

                Brush xBgBrush = new SolidBrush(pnlIndicator.BackColor);
                Brush xBrush;
                if (i == 0)
                {
                    xBrush = new SolidBrush(Color.Red);
                }
                else
                {
                    // Integer math makes blob 1 gray level 182 and blob 10 gray level 19.
                    int nGrayScale = (255 - (55 + i * 200 / nTotalPositions));
                    xBrush = new SolidBrush(Color.FromArgb(255, nGrayScale, nGrayScale, nGrayScale));
                }
                // The background square is painted first so the blob from the earlier frame does
                // not stay visible.
                g.FillRectangle(xBgBrush, xDefaultBlobPosition);
                g.FillEllipse(xBrush, xDefaultBlobPosition);
                xBgBrush.Dispose();
                xBrush.Dispose();
                g.ResetTransform();
                fNextBlobAngle += fBlobAngle;
                if (fNextBlobAngle > 360)
                {
                    fNextBlobAngle = fNextBlobAngle - 360.0f;
                }
            }
        }

        private void pnlIndicator_Paint(object sender, PaintEventArgs e)
        {
            DrawIndicator(e.Graphics, _nBlobPosition + 1, c_nBlobsInIndicator);
        }

    }
}
