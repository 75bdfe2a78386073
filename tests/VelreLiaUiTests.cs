/*
 * xUnit tests for three VelreLia UI helpers. FormValidator is checked against TextBoxes on a
 * visible form, with a DXErrorProvider showing the messages. MLMessageBox is driven by a WinForms
 * timer that inspects the modal box and clicks one of its buttons. MLTrace is checked through a
 * listener that records every write. xUnit creates a new FormValidatorTests instance for each
 * test, so each test gets its own form, provider and validator, and Dispose releases the form and
 * provider afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using VelreLia;
using VelreLia.General;
using Xunit;

namespace Tests.VelreLiaUI
{
    public class FormValidatorTests : IDisposable
    {
        private readonly Form m_form = new Form();
        private readonly DXErrorProvider m_ep = new DXErrorProvider();
        private readonly FormValidator m_validator = new FormValidator();

        public FormValidatorTests()
        {
            // The form is shown because a control on a hidden form cannot take focus, and
            // ValidateAllControls_ListsEveryErrorAndFocusesTheFirstFailure checks
            // m_form.ActiveControl.
            m_form.Show();
        }

        public void Dispose()
        {
            m_form.Dispose();
            m_ep.Dispose();
        }

        /// <summary>
        /// Each field is added to m_form so it has a parent that can be focused and shown with
        /// errors.
        /// </summary>
        private TextBox AddField(string sName, string sText)
        {
            var tb = new TextBox { Name = sName, Text = sText };
            m_form.Controls.Add(tb);
            return tb;
        }

        /// <summary>
        /// Each row gives the type, mandatory flag, maximum length, permitted pattern, text and
        /// expected message, where "" means the field passes. " 42 " passes, so surrounding spaces
        /// are accepted. "2023-02-29" fails because 2023 is not a leap year, and an empty
        /// non-mandatory Integer or Date passes. "Ann-a" must fail against [A-Za-z0-9] even though
        /// a match anywhere in it would succeed, so the pattern is applied to characters.
        /// </summary>
        [Theory]
        [InlineData(enumFieldType.String, true, 0, null, "", "Name cannot be blank")]
        [InlineData(enumFieldType.String, true, 0, null, "Anna", "")]
        [InlineData(enumFieldType.String, false, 4, null, "Annabel", "Name cannot be longer than 4 characters")]
        [InlineData(enumFieldType.String, false, 0, "[A-Za-z0-9]", "Ann-a", "Name contains invalid characters characters - please use letters and numbers")]
        [InlineData(enumFieldType.Integer, false, 0, null, " 42 ", "")]
        [InlineData(enumFieldType.Integer, false, 0, null, "4x2", "Name must be a number")]
        [InlineData(enumFieldType.Integer, false, 0, null, "", "")]
        [InlineData(enumFieldType.Date, false, 0, null, "2024-02-29", "")]
        [InlineData(enumFieldType.Date, false, 0, null, "2023-02-29", "Name must be a date")]
        [InlineData(enumFieldType.Date, false, 0, null, "", "")]
        public void ValidateControl_ReturnsAndShowsTheFirstRuleBroken(enumFieldType type, bool bMandatory, int nMaxLength, string sPermitted, string sText, string sExpected)
        {
            TextBox tb = AddField("tbName", sText);
            m_validator.AddControl(tb, "Name", m_ep, type, bMandatory, 0, nMaxLength, sPermitted == null ? null : new Regex(sPermitted));

            string sError;
            bool bOk = m_validator.ValidateControl(tb, true, out sError);

            // The result is true exactly when no message is expected, and the same text must come
            // back through the out parameter and the error provider.
            Assert.Equal(sExpected == "", bOk);
            Assert.Equal(sExpected, sError);
            Assert.Equal(sExpected, m_ep.GetError(tb));
        }

        /// <summary>
        /// If the callback fails, its message wins even on a blank mandatory field. If it passes,
        /// the built-in blank check still runs.
        /// </summary>
        [Theory]
        [InlineData(false, "", "Code is taken")]
        [InlineData(true, "", "Code cannot be blank")]
        public void ValidateControl_CustomCallbackFailureSkipsTheBuiltInChecks(bool bCallbackPasses, string sText, string sExpected)
        {
            TextBox tb = AddField("tbCode", sText);
            Control cSeen = null;
            m_validator.AddControl(tb, "Code", m_ep, enumFieldType.String, true, 0, 0,
                (Control c, out string s) => { cSeen = c; s = bCallbackPasses ? "" : "Code is taken"; return bCallbackPasses; });

            string sError;
            m_validator.ValidateControl(tb, false, out sError);

            Assert.Same(tb, cSeen);
            Assert.Equal(sExpected, sError);
            Assert.Equal(sExpected, m_ep.GetError(tb));
        }

        [Fact]
        public void ValidateAllControls_ListsEveryErrorAndFocusesTheFirstFailure()
        {
            // Only Age ("old" is not a number) and Name (blank but mandatory) fail. "0150" is four
            // characters, within the limit of 4, and parses as an integer.
            TextBox tbOk = AddField("tbCity", "Oslo");
            TextBox tbAge = AddField("tbAge", "old");
            TextBox tbName = AddField("tbName", "");
            TextBox tbZip = AddField("tbZip", "0150");
            m_validator.AddControl(tbOk, "City", m_ep, enumFieldType.String, true, 0, 10);
            m_validator.AddControl(tbAge, "Age", m_ep, enumFieldType.Integer, false, 0, 3);
            m_validator.AddControl(tbName, "Name", m_ep, enumFieldType.String, true, 0, 10);
            m_validator.AddControl(tbZip, "Zip", m_ep, enumFieldType.Integer, false, 0, 4);
            // Focus starts on a passing field, so a later ActiveControl of tbAge shows that the
            // validator moved it.
            tbOk.Focus();

            string sError;
            Assert.False(m_validator.ValidateAllControls(out sError));

            // Messages follow registration order, and each is prefixed with two spaces and a dash
            // and followed by two newlines.
            Assert.Equal("  - Age must be a number\n\n  - Name cannot be blank\n\n", sError);
            Assert.Equal("Age must be a number", m_ep.GetError(tbAge));
            Assert.Equal("Name cannot be blank", m_ep.GetError(tbName));
            Assert.Same(tbAge, m_form.ActiveControl);
        }

        [Fact]
        public void AddControlTwiceOrValidatingAnUnknownControl_Throws()
        {
            TextBox tb = AddField("tbName", "");
            m_validator.AddControl(tb, "Name", m_ep, enumFieldType.String, true, 0, 0);

            // Assert.Throws matches the exact type, so these calls must throw Exception itself and
            // not a subclass.
            Assert.Throws<Exception>(() => m_validator.AddControl(tb, "Name", m_ep, enumFieldType.String, false, 0, 0));
            Assert.Throws<Exception>(() => m_validator.ValidateControl(AddField("tbOther", ""), false));
        }
    }

    public class MLMessageBoxTests
    {
        /// <summary>
        /// Runs show, which opens a message box, looks at the box from a timer, then clicks the
        /// button with the given text.
        /// </summary>
        private static DialogResult ShowAndClick(Func<DialogResult> show, string sButton, Action<MLMessageBox> inspect)
        {
            Exception exInspect = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                MLMessageBox box = Application.OpenForms.OfType<MLMessageBox>().FirstOrDefault();
                // Ticks before the box exists or is visible are ignored, so polling repeats every
                // 100 ms.
                if (box == null || !box.Visible)
                {
                    return;
                }
                // Stopping first keeps a later tick from clicking a second time.
                timer.Stop();
                try
                {
                    inspect(box);
                }
                catch (Exception ex)
                {
                    exInspect = ex;
                }
                // Exactly one visible button must carry the text, including the & mnemonic.
                box.Controls.OfType<Button>().Single(b => b.Visible && b.Text == sButton).PerformClick();
            };
            timer.Start();
            DialogResult result = show();
            timer.Dispose();
            if (exInspect != null)
            {
                throw exInspect;
            }
            return result;
        }

        [Fact]
        public void Show_ReturnsTheButtonPressed()
        {
            DialogResult result = ShowAndClick(
                () => MLMessageBox.Show("Save the {changes}?", "Minibook", MessageBoxButtons.YesNoCancel, MLMessageBoxIcon.Question, MessageBoxDefaultButton.Button2),
                "&No",
                box =>
                {
                    Assert.Equal("Minibook", box.Text);
                    Assert.Equal("Save the {changes}?", box.Controls.OfType<RichTextBox>().Single().Text);
                    Assert.Equal("&No", ((Button)box.AcceptButton).Text);
                    Assert.NotNull(box.Controls.OfType<PictureEdit>().Single().EditValue);
                });

            Assert.Equal(DialogResult.No, result);
        }

        [Fact]
        public void ShowTraceExceptionMessageBox_ShowsTheTraceInTheRtfText()
        {
            var ex = new Exception("Cannot write the log", new Exception(@"Access to C:\Logs\GalvevikLINK.log denied"));

            ShowAndClick(
                () => { new MLTrace().ShowTraceExceptionMessageBox(ex); return DialogResult.OK; },
                "&Ok",
                box =>
                {
                    string sText = box.Controls.OfType<RichTextBox>().Single().Text;
                    Assert.Equal("Trace Log Error", box.Text);
                    Assert.StartsWith("The trace log could not be written:", sText);
                    Assert.Contains("Cannot write the log", sText);
                    // The inner exception's message must appear as well as the outer one.
                    Assert.Contains(@"Access to C:\Logs\GalvevikLINK.log denied", sText);
                    Assert.DoesNotContain("[ERROR]", sText);
                });
        }
    }

    public class MLTraceTests
    {
        /// <summary>
        /// Write and WriteLine both go to Lines, so Assert.Single catches any split or extra
        /// output, and Flushes counts Flush calls.
        /// </summary>
        private class RecordingListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public int Flushes;

            public override void Write(string sMessage)
            {
                Lines.Add(sMessage);
            }

            public override void WriteLine(string sMessage)
            {
                Lines.Add(sMessage);
            }

            public override void Flush()
            {
                Flushes++;
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Log_WritesATimestampedLineToTheTraceListeners(bool bFlush)
        {
            var listener = new RecordingListener();
            // Trace.Listeners is process-wide, so the listener is removed in finally even when
            // logging throws.
            Trace.Listeners.Add(listener);
            try
            {
                if (bFlush)
                {
                    MLTrace.Log(" CopyProgress(TotalFileSize = {0}, BytesTransfered = {1}", 300, 100);
                }
                else
                {
                    MLTrace.LogNoFlush(" CopyProgress(TotalFileSize = {0}, BytesTransfered = {1}", 300, 100);
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            string sLine = Assert.Single(listener.Lines);
            // The message's own leading space plus the one after "Z:" give the two spaces before
            // CopyProgress, and both arguments are formatted in.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\dZ:  CopyProgress\(TotalFileSize = 300, BytesTransfered = 100$", sLine);
            // Log flushes once, while LogNoFlush must never flush.
            Assert.Equal(bFlush ? 1 : 0, listener.Flushes);
        }
    }
}
