/*
 * Implements a user control for picking an RGB colour. A 256x256 field shows two channels on its
 * axes, while the third, the depth channel chosen by three radio buttons, stays fixed at its
 * slider's value. The three sliders hold the colour: the getter reads them, and field clicks and
 * drags write the two axis sliders through SetCoords. Each slider change runs its ValueChanged
 * handler, which syncs the spin edit, may rebuild the field, recomputes the crosshair, repaints
 * and raises ColorChanged. The zaxis field must mean the same axes in the palette builders,
 * GetCoords and SetCoords, or the crosshair and the pixel colours will disagree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace MinibookCreator.View;

public class CustomColorPicker : XtraUserControl
{
    /// <summary>
    /// Pixel coordinates equal channel values because the bitmap is 256 wide and high, matching the
    /// 0..255 channel range. The palette builders fill it in place, and the picture box shows it as
    /// its Image.
    /// </summary>
    private readonly Bitmap imgColors = new Bitmap(256, 256);
    /// <summary>
    /// When true, each step of the depth slider rebuilds the field in its ValueChanged handler.
    /// When false, only the release handlers rebuild it.
    /// </summary>
    private bool bContinuousScrollZAxis = true;

    private static readonly Color defaultColor = Color.FromArgb(127, 127, 127);
    private const bool defaultContinuousScroll = true;
    private IContainer components;
    private PictureEdit pictureBox;
    private PanelControl panel1;
    private RadioButton radioButtonBlue;
    private RadioButton radioButtonRed;
    private RadioButton radioButtonGreen;
    private TrackBarControl trackBarRed;
    private TrackBarControl trackBarGreen;
    private TrackBarControl trackBarBlue;
    private SpinEdit numericUpDownRed;
    private SpinEdit numericUpDownGreen;
    private SpinEdit numericUpDownBlue;
    /// <summary>
    /// Starts as red, matching radioButtonRed being checked in InitializeComponent.
    /// </summary>
    private ZAxis zaxis = ZAxis.red;
    /// <summary>
    /// The crosshair position in field pixels, which equals the two axis channel values. Only
    /// GetCoords writes it, and the paint handler reads it.
    /// </summary>
    private int x_val;
    private int y_val;
    /// <summary>
    /// Set by a press on the field and cleared by a release over it.
    /// </summary>
    private bool bMouseDown;
    private StyleController styleController;
    private ToolTip toolTip1;

    public CustomColorPicker()
    {
        InitializeComponent();

        pictureBox.Image = imgColors;

        // Goes through the same slider handlers as a user edit, so the spin edits, crosshair and
        // red-depth field start in step with the default grey.
        ResetColor();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();

        base.Dispose(disposing);
        // The bitmap is created here rather than added to components, so it is released
        // separately, after the base disposal.
        if (disposing)
            imgColors.Dispose();
    }

    /// <summary>
    /// Lays out the field, three sliders (0..255, large change 16) and spin edits capped at 255,
    /// and wires the events. The green and blue spin edits send Leave to their slider's Leave
    /// handler.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.pictureBox = new PictureEdit();
        this.styleController = new StyleController(this.components);
        this.radioButtonBlue = new RadioButton();
        this.numericUpDownRed = new SpinEdit();
        this.numericUpDownGreen = new SpinEdit();
        this.radioButtonGreen = new RadioButton();
        this.trackBarRed = new TrackBarControl();
        this.trackBarBlue = new TrackBarControl();
        this.radioButtonRed = new RadioButton();
        this.panel1 = new PanelControl();
        this.trackBarGreen = new TrackBarControl();
        this.numericUpDownBlue = new SpinEdit();
        this.toolTip1 = new ToolTip(this.components);
        ((ISupportInitialize)(this.pictureBox.Properties)).BeginInit();
        ((ISupportInitialize)(this.styleController)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownRed.Properties)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownGreen.Properties)).BeginInit();
        ((ISupportInitialize)(this.trackBarRed)).BeginInit();
        ((ISupportInitialize)(this.trackBarRed.Properties)).BeginInit();
        ((ISupportInitialize)(this.trackBarBlue)).BeginInit();
        ((ISupportInitialize)(this.trackBarBlue.Properties)).BeginInit();
        ((ISupportInitialize)(this.panel1)).BeginInit();
        this.panel1.SuspendLayout();
        ((ISupportInitialize)(this.trackBarGreen)).BeginInit();
        ((ISupportInitialize)(this.trackBarGreen.Properties)).BeginInit();
        ((ISupportInitialize)(this.numericUpDownBlue.Properties)).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBox
        // 
        this.pictureBox.Location = new Point(8, 8);
        this.pictureBox.Name = "pictureBox";
        this.pictureBox.Properties.NullText = "   ";
        this.pictureBox.Properties.ShowMenu = false;
        this.pictureBox.ShowToolTips = false;
        this.pictureBox.Size = new Size(256, 256);
        this.pictureBox.StyleController = this.styleController;
        this.pictureBox.TabIndex = 11;
        this.pictureBox.MouseUp += new MouseEventHandler(this.pictureBox_MouseUp);
        this.pictureBox.Paint += new PaintEventHandler(this.pictureBox_Paint);
        this.pictureBox.MouseMove += new MouseEventHandler(this.pictureBox_MouseMove);
        this.pictureBox.MouseDown += new MouseEventHandler(this.pictureBox_MouseDown);
        // 
        // styleController
        // 
        this.styleController.LookAndFeel.SkinName = "Office 2007 Blue";
        this.styleController.LookAndFeel.UseDefaultLookAndFeel = false;
        // 
        // radioButtonBlue
        // 
        this.radioButtonBlue.Appearance = System.Windows.Forms.Appearance.Button;
        this.radioButtonBlue.BackColor = Color.FromArgb(0, 192, 192);
        this.radioButtonBlue.Location = new Point(96, 0);
        this.radioButtonBlue.Name = "radioButtonBlue";
        this.radioButtonBlue.Size = new Size(48, 24);
        this.radioButtonBlue.TabIndex = 3;
        this.radioButtonBlue.Text = "Blue";
        this.radioButtonBlue.TextAlign = ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.radioButtonBlue, "Set the Z axis to blue");
        this.radioButtonBlue.UseVisualStyleBackColor = false;
        this.radioButtonBlue.CheckedChanged += new EventHandler(this.radioButtonBlue_CheckedChanged);
        // 
        // numericUpDownRed
        // 
        this.numericUpDownRed.EditValue = 0M;
        this.numericUpDownRed.Location = new Point(280, 240);
        this.numericUpDownRed.Name = "numericUpDownRed";
        this.numericUpDownRed.Properties.Buttons.AddRange(new[] { new EditorButton() });
        this.numericUpDownRed.Properties.MaxValue = 255M;
        this.numericUpDownRed.Size = new Size(48, 20);
        this.numericUpDownRed.StyleController = this.styleController;
        this.numericUpDownRed.TabIndex = 7;
        this.numericUpDownRed.ValueChanged += new EventHandler(this.numericUpDownRed_ValueChanged);
        this.numericUpDownRed.Leave += new EventHandler(this.numericUpDownRed_Leave);
        // 
        // numericUpDownGreen
        // 
        this.numericUpDownGreen.EditValue = 0M;
        this.numericUpDownGreen.Location = new Point(328, 240);
        this.numericUpDownGreen.Name = "numericUpDownGreen";
        this.numericUpDownGreen.Properties.Buttons.AddRange(new[] { new EditorButton() });
        this.numericUpDownGreen.Properties.MaxValue = 255M;
        this.numericUpDownGreen.Size = new Size(48, 20);
        this.numericUpDownGreen.StyleController = this.styleController;
        this.numericUpDownGreen.TabIndex = 8;
        this.numericUpDownGreen.ValueChanged += new EventHandler(this.numericUpDownGreen_ValueChanged);
        this.numericUpDownGreen.Leave += new EventHandler(this.trackBarGreen_Leave);
        // 
        // radioButtonGreen
        // 
        this.radioButtonGreen.Appearance = System.Windows.Forms.Appearance.Button;
        this.radioButtonGreen.BackColor = Color.FromArgb(0, 192, 0);
        this.radioButtonGreen.Location = new Point(48, 0);
        this.radioButtonGreen.Name = "radioButtonGreen";
        this.radioButtonGreen.Size = new Size(48, 24);
        this.radioButtonGreen.TabIndex = 2;
        this.radioButtonGreen.Text = "Green";
        this.radioButtonGreen.TextAlign = ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.radioButtonGreen, "Set the Z axis to green");
        this.radioButtonGreen.UseVisualStyleBackColor = false;
        this.radioButtonGreen.CheckedChanged += new EventHandler(this.radioButtonGreen_CheckedChanged);
        // 
        // trackBarRed
        // 
        this.trackBarRed.EditValue = null;
        this.trackBarRed.Location = new Point(287, 32);
        this.trackBarRed.Name = "trackBarRed";
        this.trackBarRed.Properties.LargeChange = 16;
        this.trackBarRed.Properties.Maximum = 255;
        this.trackBarRed.Properties.Orientation = Orientation.Vertical;
        this.trackBarRed.Properties.TickFrequency = 16;
        this.trackBarRed.Properties.TickStyle = TickStyle.Both;
        this.trackBarRed.Size = new Size(42, 208);
        this.trackBarRed.StyleController = this.styleController;
        this.trackBarRed.TabIndex = 4;
        this.trackBarRed.MouseUp += new MouseEventHandler(this.trackBarRed_MouseUp);
        this.trackBarRed.ValueChanged += new EventHandler(this.trackBarRed_ValueChanged);
        this.trackBarRed.Leave += new EventHandler(this.trackBarRed_Leave);
        this.trackBarRed.KeyUp += new KeyEventHandler(this.trackBarRed_KeyUp);
        // 
        // trackBarBlue
        // 
        this.trackBarBlue.EditValue = null;
        this.trackBarBlue.Location = new Point(384, 32);
        this.trackBarBlue.Name = "trackBarBlue";
        this.trackBarBlue.Properties.LargeChange = 16;
        this.trackBarBlue.Properties.Maximum = 255;
        this.trackBarBlue.Properties.Orientation = Orientation.Vertical;
        this.trackBarBlue.Properties.TickFrequency = 16;
        this.trackBarBlue.Properties.TickStyle = TickStyle.Both;
        this.trackBarBlue.Size = new Size(42, 208);
        this.trackBarBlue.StyleController = this.styleController;
        this.trackBarBlue.TabIndex = 6;
        this.trackBarBlue.MouseUp += new MouseEventHandler(this.trackBarBlue_MouseUp);
        this.trackBarBlue.ValueChanged += new EventHandler(this.trackBarBlue_ValueChanged);
        this.trackBarBlue.Leave += new EventHandler(this.trackBarBlue_Leave);
        this.trackBarBlue.KeyUp += new KeyEventHandler(this.trackBarBlue_KeyUp);
        // 
        // radioButtonRed
        // 
        this.radioButtonRed.Appearance = System.Windows.Forms.Appearance.Button;
        this.radioButtonRed.BackColor = Color.OrangeRed;
        this.radioButtonRed.Checked = true;
        this.radioButtonRed.Location = new Point(0, 0);
        this.radioButtonRed.Name = "radioButtonRed";
        this.radioButtonRed.Size = new Size(48, 24);
        this.radioButtonRed.TabIndex = 1;
        this.radioButtonRed.TabStop = true;
        this.radioButtonRed.Text = "Red";
        this.radioButtonRed.TextAlign = ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.radioButtonRed, "Set the Z axis to red");
        this.radioButtonRed.UseVisualStyleBackColor = false;
        this.radioButtonRed.CheckedChanged += new EventHandler(this.radioButtonRed_CheckedChanged);
        // 
        // panel1
        // 
        this.panel1.Controls.Add(this.radioButtonBlue);
        this.panel1.Controls.Add(this.radioButtonRed);
        this.panel1.Controls.Add(this.radioButtonGreen);
        this.panel1.Location = new Point(280, 8);
        this.panel1.Name = "panel1";
        this.panel1.Size = new Size(144, 24);
        this.panel1.TabIndex = 10;
        // 
        // trackBarGreen
        // 
        this.trackBarGreen.EditValue = null;
        this.trackBarGreen.Location = new Point(336, 32);
        this.trackBarGreen.Name = "trackBarGreen";
        this.trackBarGreen.Properties.LargeChange = 16;
        this.trackBarGreen.Properties.Maximum = 255;
        this.trackBarGreen.Properties.Orientation = Orientation.Vertical;
        this.trackBarGreen.Properties.TickFrequency = 16;
        this.trackBarGreen.Properties.TickStyle = TickStyle.Both;
        this.trackBarGreen.Size = new Size(42, 208);
        this.trackBarGreen.StyleController = this.styleController;
        this.trackBarGreen.TabIndex = 5;
        this.trackBarGreen.MouseUp += new MouseEventHandler(this.trackBarGreen_MouseUp);
        this.trackBarGreen.ValueChanged += new EventHandler(this.trackBarGreen_ValueChanged);
        this.trackBarGreen.Leave += new EventHandler(this.trackBarGreen_Leave);
        this.trackBarGreen.KeyUp += new KeyEventHandler(this.trackBarGreen_KeyUp);
        // 
        // numericUpDownBlue
        // 
        this.numericUpDownBlue.EditValue = 0M;
        this.numericUpDownBlue.Location = new Point(376, 240);
        this.numericUpDownBlue.Name = "numericUpDownBlue";
        this.numericUpDownBlue.Properties.Buttons.AddRange(new[] { new EditorButton() });
        this.numericUpDownBlue.Properties.MaxValue = 255M;
        this.numericUpDownBlue.Size = new Size(48, 20);
        this.numericUpDownBlue.StyleController = this.styleController;
        this.numericUpDownBlue.TabIndex = 9;
        this.numericUpDownBlue.ValueChanged += new EventHandler(this.numericUpDownBlue_ValueChanged);
        this.numericUpDownBlue.Leave += new EventHandler(this.trackBarBlue_Leave);
        // 
        // CustomColorPicker
        // 
        this.Appearance.BackColor = Color.FromArgb(224, 224, 224);
        this.Appearance.Options.UseBackColor = true;
        this.Controls.Add(this.pictureBox);
        this.Controls.Add(this.numericUpDownRed);
        this.Controls.Add(this.trackBarRed);
        this.Controls.Add(this.trackBarGreen);
        this.Controls.Add(this.trackBarBlue);
        this.Controls.Add(this.numericUpDownGreen);
        this.Controls.Add(this.numericUpDownBlue);
        this.Controls.Add(this.panel1);
        this.LookAndFeel.SkinName = "Office 2007 Blue";
        this.LookAndFeel.UseDefaultLookAndFeel = false;
        this.Name = "CustomColorPicker";
        this.Size = new Size(448, 272);
        ((ISupportInitialize)(this.pictureBox.Properties)).EndInit();
        ((ISupportInitialize)(this.styleController)).EndInit();
        ((ISupportInitialize)(this.numericUpDownRed.Properties)).EndInit();
        ((ISupportInitialize)(this.numericUpDownGreen.Properties)).EndInit();
        ((ISupportInitialize)(this.trackBarRed.Properties)).EndInit();
        ((ISupportInitialize)(this.trackBarRed)).EndInit();
        ((ISupportInitialize)(this.trackBarBlue.Properties)).EndInit();
        ((ISupportInitialize)(this.trackBarBlue)).EndInit();
        ((ISupportInitialize)(this.panel1)).EndInit();
        this.panel1.ResumeLayout(false);
        ((ISupportInitialize)(this.trackBarGreen.Properties)).EndInit();
        ((ISupportInitialize)(this.trackBarGreen)).EndInit();
        ((ISupportInitialize)(this.numericUpDownBlue.Properties)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void MakePalette()
    {
        // Only OnLoad calls this; the other paths call the builder for their own channel directly.
        switch (zaxis)
        {
            case ZAxis.red:
                MakeRedPalette();
                break;

            case ZAxis.blue:
                MakeBluePalette();
                break;

            case ZAxis.green:
                MakeGreenPalette();
                break;
        }
    }

    /// <summary>
    /// Red is fixed; pixel (i, j) gets green i and blue j, so x is green and y is blue, as
    /// GetCoords and SetCoords expect.
    /// </summary>
    private void MakeRedPalette()
    {
        // Reads the slider rather than the spin edit, since the slider is the value every path
        // ends on.
        int red = trackBarRed.Value;

        // A rebuild is 256 x 256 = 65,536 SetPixel calls, which is why continuous scrolling is
        // optional.
        for (int i = 0; i < 256; ++i)
            for (int j = 0; j < 256; ++j)
                imgColors.SetPixel(i, j, Color.FromArgb(red, i, j));
    }

    /// <summary>
    /// Blue is fixed; x is red and y is green.
    /// </summary>
    private void MakeBluePalette()
    {
        int blue = trackBarBlue.Value;

        for (int i = 0; i < 256; ++i)
            for (int j = 0; j < 256; ++j)
                imgColors.SetPixel(i, j, Color.FromArgb(i, j, blue));
    }

    /// <summary>
    /// Green is fixed; x is red and y is blue.
    /// </summary>
    private void MakeGreenPalette()
    {
        int green = trackBarGreen.Value;

        for (int i = 0; i < 256; ++i)
            for (int j = 0; j < 256; ++j)
                imgColors.SetPixel(i, j, Color.FromArgb(i, green, j));
    }

    /// <summary>
    /// Rebuilds the field after a drag, key press or focus loss, but only when continuous scrolling
    /// is off and red is the depth channel.
    /// </summary>
    private void trackBarRedReleased()
    {
        if (zaxis == ZAxis.red && !bContinuousScrollZAxis)
        {
            MakeRedPalette();
            pictureBox.Refresh();
        }
    }

    private void numericUpDownRed_KeyUp(object sender, KeyEventArgs e)
    {
        trackBarRedReleased();
    }

    private void numericUpDownRed_Leave(object sender, EventArgs e)
    {
        trackBarRedReleased();
    }

    private void numericUpDownRed_MouseUp(object sender, MouseEventArgs e)
    {
        trackBarRedReleased();
    }

    private void trackBarRed_Leave(object sender, EventArgs e)
    {
        trackBarRedReleased();
    }

    private void trackBarRed_KeyUp(object sender, KeyEventArgs e)
    {
        trackBarRedReleased();
    }

    private void trackBarRed_MouseUp(object sender, MouseEventArgs e)
    {
        trackBarRedReleased();
    }

    /// <summary>
    /// The slider and its spin edit set each other's Value; this cycle ends only because assigning
    /// an unchanged value raises no further ValueChanged.
    /// </summary>
    private void trackBarRed_ValueChanged(object sender, EventArgs e)
    {
        numericUpDownRed.Value = trackBarRed.Value;

        // Runs pending window messages before the per-pixel palette rebuild, so other handlers,
        // this one included, can run again before the steps below.
        Application.DoEvents();

        // With continuous scrolling the field is rebuilt on every step of the depth channel;
        // otherwise the release handlers rebuild it once.
        if (zaxis == ZAxis.red && bContinuousScrollZAxis)
            MakeRedPalette();

        // When the depth slider moves, the crosshair stays put. When an axis slider moves, it
        // follows; with red as depth, green set to 40 moves x_val to 40.
        GetCoords();

        pictureBox.Refresh();
        // Raised on every step, including each step of a drag or of a field drag.
        FireColorChangedEvent();
    }

    private void numericUpDownRed_ValueChanged(object sender, EventArgs e)
    {
        // Truncates the decimal value. The assignment feeds back into trackBarRed_ValueChanged
        // unless the value is unchanged.
        trackBarRed.Value = (int)numericUpDownRed.Value;
    }

    private void trackBarBlueReleased()
    {
        if (zaxis == ZAxis.blue && !bContinuousScrollZAxis)
        {
            MakeBluePalette();
            pictureBox.Refresh();
        }
    }

    private void trackBarBlue_Leave(object sender, EventArgs e)
    {
        trackBarBlueReleased();
    }

    private void trackBarBlue_KeyUp(object sender, KeyEventArgs e)
    {
        trackBarBlueReleased();
    }

    private void trackBarBlue_MouseUp(object sender, MouseEventArgs e)
    {
        trackBarBlueReleased();
    }

    /// <summary>
    /// The same chain as the red handler, with blue as the channel.
    /// </summary>
    private void trackBarBlue_ValueChanged(object sender, EventArgs e)
    {
        numericUpDownBlue.Value = trackBarBlue.Value;

        Application.DoEvents();

        // Rebuilds only when blue is the depth; a change to an axis channel leaves the field's
        // pixels the same.
        if (zaxis == ZAxis.blue && bContinuousScrollZAxis)
            MakeBluePalette();

        GetCoords();

        pictureBox.Refresh();
        FireColorChangedEvent();
    }

    private void numericUpDownBlue_ValueChanged(object sender, EventArgs e)
    {
        trackBarBlue.Value = (int)numericUpDownBlue.Value;
    }

    private void trackBarGreenReleased()
    {
        if (zaxis == ZAxis.green && !bContinuousScrollZAxis)
        {
            MakeGreenPalette();
            pictureBox.Refresh();
        }
    }

    private void trackBarGreen_Leave(object sender, EventArgs e)
    {
        trackBarGreenReleased();
    }

    private void trackBarGreen_KeyUp(object sender, KeyEventArgs e)
    {
        trackBarGreenReleased();
    }

    private void trackBarGreen_MouseUp(object sender, MouseEventArgs e)
    {
        trackBarGreenReleased();
    }

    /// <summary>
    /// The same chain as the red handler, with green as the channel.
    /// </summary>
    private void trackBarGreen_ValueChanged(object sender, EventArgs e)
    {
        numericUpDownGreen.Value = trackBarGreen.Value;

        Application.DoEvents();

        if (zaxis == ZAxis.green && bContinuousScrollZAxis)
            MakeGreenPalette();

        GetCoords();

        pictureBox.Refresh();
        FireColorChangedEvent();
    }

    /// <summary>
    /// Maps the two non-depth sliders to the crosshair position; the axes must match the palette
    /// builders.
    /// </summary>
    private void GetCoords()
    {
        // With blue as depth, red 10 and green 200 put the crosshair at (10, 200).
        switch (zaxis)
        {
            case ZAxis.green:
                x_val = trackBarRed.Value;
                y_val = trackBarBlue.Value;
                break;

            case ZAxis.red:
                x_val = trackBarGreen.Value;
                y_val = trackBarBlue.Value;
                break;

            case ZAxis.blue:
                x_val = trackBarRed.Value;
                y_val = trackBarGreen.Value;
                break;
        }
    }

    /// <summary>
    /// Keeps a coordinate within 0..255, so a drag past the field edge pins the channel, e.g. -3
    /// becomes 0 and 300 becomes 255.
    /// </summary>
    private void SetCoordBound(ref int coord)
    {
        if (coord < 0)
            coord = 0;

        if (coord > 255)
            coord = 255;
    }

    /// <summary>
    /// With red as depth, a click at (40, 200) sets green to 40 and blue to 200; the slider
    /// handlers then redraw and report the colour.
    /// </summary>
    private void SetCoords(int x, int y)
    {
        // Clamping comes first because the sliders' Maximum is 255, and a captured drag can report
        // points outside the field.
        SetCoordBound(ref x);
        SetCoordBound(ref y);

        // Each assignment runs that slider's ValueChanged chain at once. The first repaints and
        // reports with only x updated, and the second completes the move.
        switch (zaxis)
        {
            case ZAxis.green:
                trackBarRed.Value = x;
                trackBarBlue.Value = y;
                break;

            case ZAxis.red:
                trackBarGreen.Value = x;
                trackBarBlue.Value = y;
                break;

            case ZAxis.blue:
                trackBarRed.Value = x;
                trackBarGreen.Value = y;
                break;
        }
    }

    private void numericUpDownGreen_ValueChanged(object sender, EventArgs e)
    {
        trackBarGreen.Value = (int)numericUpDownGreen.Value;
    }

    /// <summary>
    /// CheckedChanged fires for the button losing the check as well, so only the newly checked one
    /// switches the depth channel.
    /// </summary>
    private void radioButtonRed_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonRed.Checked)
        {
            zaxis = ZAxis.red;

            // Switching the depth rebuilds the field at once, whatever the continuous scroll
            // setting.
            MakeRedPalette();
            // The axes swap with the depth. With R 10, G 200, B 50, switching from red to blue
            // moves the crosshair from (200, 50) to (10, 200).
            GetCoords();

            pictureBox.Refresh();
        }
    }

    private void radioButtonGreen_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonGreen.Checked)
        {
            zaxis = ZAxis.green;

            MakeGreenPalette();
            GetCoords();

            pictureBox.Refresh();
        }
    }

    private void radioButtonBlue_CheckedChanged(object sender, EventArgs e)
    {
        if (radioButtonBlue.Checked)
        {
            zaxis = ZAxis.blue;

            MakeBluePalette();
            GetCoords();

            pictureBox.Refresh();
        }
    }

    /// <summary>
    /// Draws a crosshair with a 5-pixel gap around the chosen point, plus a 10x10 box; nothing is
    /// drawn while the control is disabled.
    /// </summary>
    private void pictureBox_Paint(object sender, PaintEventArgs e)
    {
        if (Enabled)
        {
            var drawingPen = new Pen(Color.Gray);

            // Each line stops 5 pixels short of the point. With the point at (40, 200), the
            // vertical line covers 0..195 and 205..255.
            e.Graphics.DrawLine(drawingPen, x_val, 0, x_val, y_val - 5);
            e.Graphics.DrawLine(drawingPen, x_val, y_val + 5, x_val, 255);
            e.Graphics.DrawLine(drawingPen, 0, y_val, x_val - 5, y_val);
            e.Graphics.DrawLine(drawingPen, x_val + 5, y_val, 255, y_val);
            // The box spans x_val - 5 to x_val + 5, centred on the point inside the line gaps.
            e.Graphics.DrawRectangle(drawingPen, x_val - 5, y_val - 5, 10, 10);

            drawingPen.Dispose();
            drawingPen = null;
        }
    }

    /// <summary>
    /// Only a drag that started with a press on the field moves the point.
    /// </summary>
    private void pictureBox_MouseMove(object sender, MouseEventArgs e)
    {
        if (bMouseDown)
            SetCoords(e.X, e.Y);
    }

    private void pictureBox_MouseDown(object sender, MouseEventArgs e)
    {
        // The flag is set before SetCoords so that later moves in the same press continue the
        // drag.
        bMouseDown = true;

        SetCoords(e.X, e.Y);
    }

    private void pictureBox_MouseUp(object sender, MouseEventArgs e)
    {
        bMouseDown = false;
    }

    [Category("ColorPicker")]
    [Browsable(true)]
    public event ColorChangedEventHandler ColorChanged;

    /// <summary>
    /// Builds the event argument only when someone is subscribed.
    /// </summary>
    private void FireColorChangedEvent()
    {
        if (ColorChanged != null)
        {
            // Built from the sliders, so alpha is always 255.
            var newColor = Color.FromArgb(trackBarRed.Value, trackBarGreen.Value, trackBarBlue.Value);

            OnColorChanged(new ColorChangedEventArgs(newColor));
        }
    }

    /// <summary>
    /// Subclasses can override this to react before or instead of the subscribers.
    /// </summary>
    protected virtual void OnColorChanged(ColorChangedEventArgs e)
    {
        if (ColorChanged != null)
        {
            ColorChanged.Invoke(this, e);
        }
    }

    [Browsable(true)]
    [Description("Get/set the Skin name")]
    public string SkinName
    {
        get => styleController.LookAndFeel.SkinName;
        // The style controller skins the child editors; LookAndFeel skins this control itself.
        set {
            styleController.LookAndFeel.SkinName = value;
            LookAndFeel.SkinName = value;
        }
    }

    [Category("ColorPanel")]
    [Description("Get/set the pick color.")]
    [Browsable(true)]
    public Color Color
    {
        get => Color.FromArgb(trackBarRed.Value, trackBarGreen.Value, trackBarBlue.Value);
        // Each slider assignment runs its ValueChanged handler, which already reports a colour
        // with only some channels updated; the call below then reports the full colour.
        set {
            // An unchanged colour raises no events. Color equality also compares how a Color was
            // made, so a named colour with the same ARGB still counts as different and reassigns
            // the sliders. The alpha of the value is dropped.
            if (value != Color.FromArgb(trackBarRed.Value, trackBarGreen.Value, trackBarBlue.Value))
            {
                // Order red, blue, green. Each assignment rebuilds the field if it hits the depth
                // channel while continuous scrolling is on.
                trackBarRed.Value = value.R;
                trackBarBlue.Value = value.B;
                trackBarGreen.Value = value.G;

                FireColorChangedEvent();
            }
        }
    }

    /// <summary>
    /// Pairs with ShouldSerializeColor: the designer writes Color only when it differs from mid
    /// grey 127,127,127.
    /// </summary>
    public void ResetColor()
    {
        // Goes through the Color setter, so from the initial all-zero sliders the handlers run for
        // each channel.
        this.Color = CustomColorPicker.defaultColor;
    }

    public bool ShouldSerializeColor()
    {
        return this.Color != CustomColorPicker.defaultColor;
    }

    [DefaultValue(true)]
    [Description("Enable/disable continuous z-axis color.")]
    [Category("ColorPanel")]
    [Browsable(true)]
    public bool EnableContinuousScrollZ
    {
        get => bContinuousScrollZAxis;
        // Changing this does not rebuild the field; it takes effect on the next depth change.
        set => bContinuousScrollZAxis = value;
    }

    /// <summary>
    /// Mirrors Enabled onto every child control; the refresh hides or shows the crosshair.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
        base.OnEnabledChanged(e);

        trackBarBlue.Enabled = Enabled;
        trackBarRed.Enabled = Enabled;
        trackBarGreen.Enabled = Enabled;
        numericUpDownBlue.Enabled = Enabled;
        numericUpDownRed.Enabled = Enabled;
        numericUpDownGreen.Enabled = Enabled;
        radioButtonBlue.Enabled = Enabled;
        radioButtonRed.Enabled = Enabled;
        radioButtonGreen.Enabled = Enabled;
        pictureBox.Enabled = Enabled;

        // Enabled decides in pictureBox_Paint whether the crosshair is drawn, so a repaint is
        // needed to show the change.
        this.Refresh();
    }

    /// <summary>
    /// The field is first filled here. The depth channel starts as red, which matches the checked
    /// Red button.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        // Builds the field for whichever channel zaxis holds when the control loads.
        MakePalette();
        this.Refresh();

        base.OnLoad(e);
    }
}
