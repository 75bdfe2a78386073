/*
 * Checks the text of registered WinForms and DevExpress editor controls against per-control rules
 * and shows each failure through a DXErrorProvider. FormValidator keeps one ValidatorTarget per
 * control, keyed by the control's Name. Targets are created through the AddControl overloads,
 * which all end in the full overload with null for any omitted pattern or callback.
 * FormValidator.ValidateControl and ValidateAllControls look up targets and call
 * ValidatorTarget.ValidateControl. That method runs an optional application callback first, then
 * for text boxes, DevExpress text editors and combo boxes checks mandatory, maximum length,
 * permitted characters and numeric or date format, stopping at the first failure and returning its
 * message, or an empty string when valid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Text.RegularExpressions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.DXErrorProvider;

// Use this class to validate the entries on a form
//
// Each control has
//    Name
//    Mandatory true/false
//    Type - numeric/datetime etc
//    Min Length
//    Max Length
// The text value in the control is compared agaist the validation settings of the control
namespace VelreLia.General
{
    /// <summary>
    /// Holds the validation rules for one control together with the error provider that displays
    /// its message; every field is fixed at construction.
    /// </summary>
    public class ValidatorTarget
    {
        private readonly Control m_control;                             // Text is read from this
        private readonly string m_sControlDescription;                  // Name to be presented to user, instead of control name
        private readonly DXErrorProvider m_ep;                          // Error message is displayed against this control
        private readonly enumFieldType m_FieldType;						// Type of data in Control (numeric/date/string)
        private readonly bool m_bMandatory;							    // Field cannot be blank
        private readonly int m_nMinLength;								// If a value is entered, must be at least this long
        private readonly int m_nMaxLength;								// If a value is entered, must be no longer than this
        /// <summary>
        /// Each match is removed from the text and any character left over fails validation, so the
        /// pattern should describe single allowed characters rather than a whole value.
        /// </summary>
        private readonly Regex m_regPermittedCharacters;                 // Characters the user may enter into this field
        /// <summary>
        /// Runs before the built-in checks and for any control type; returning false with an error
        /// text ends validation with that text.
        /// </summary>
        private readonly deligateCustomValidationCallback m_CustomValidationCallback;  // Callback for client app specific validation

        public ValidatorTarget
        (
          Control c,
          string sControlDescription,
          DXErrorProvider ep,
          enumFieldType FieldType,
          bool bMandatory,
          int nMinLength,
          int nMaxLength,
          Regex regPermittedCharacters,
          deligateCustomValidationCallback CustomValidationCallback
        )
        {
            m_control = c;
            m_sControlDescription = sControlDescription;
            m_ep = ep;
            m_FieldType = FieldType;
            m_bMandatory = bMandatory;
            m_nMinLength = nMinLength;
            m_nMaxLength = nMaxLength;
            m_regPermittedCharacters = regPermittedCharacters;
            m_CustomValidationCallback = CustomValidationCallback;
        }

        /// <summary>
        /// Returns the error text if validation fails, else an empty string
        /// </summary>
        public string ValidateControl(bool bSetFocusOnValidationFailure)
        {
            // Checks stop at the first failure: each failure sets the error on the provider,
            // optionally moves focus to the control, and returns the text, so at most one message
            // is reported per call.
            string sErrorText;

            // First pass onto application callback, if any
            if (m_CustomValidationCallback != null)
            {
                // The callback receives the control and supplies its message through the out
                // parameter; when it returns true the built-in checks still run.
                if (!m_CustomValidationCallback(m_control, out sErrorText))
                {
                    m_ep.SetError(m_control, sErrorText);
                    if (bSetFocusOnValidationFailure)
                    {
                        m_control.Focus();
                    }

                    return sErrorText;
                }
            }


            // The built-in checks apply only to these three control kinds; any other control is
            // treated as valid once the callback, if any, accepts it, and its error is still
            // cleared.
            if ((m_control is TextBox) || (m_control is TextEdit) || (m_control is ComboBox))
            {
                // If the field is mandatory, but is empty return failure
                if (m_bMandatory && string.IsNullOrEmpty(m_control.Text))
                {
                    // Reached only for null or empty text; text made only of spaces counts as
                    // entered and passes this check.
                    sErrorText = m_sControlDescription + " cannot be blank";
                    m_ep.SetError(m_control, sErrorText);                    
                    if (bSetFocusOnValidationFailure)
                    {
                        m_control.Focus();
                    }
                    return sErrorText;
                }

                // Confirm maximum length
                if (m_nMaxLength > 0
                && m_control.Text != null
                    && m_control.Text.Length > m_nMaxLength)
                {
                    // A maximum of zero or less disables this check; the untrimmed length is
                    // compared, so with a maximum of 5 the text 'abcdef' fails and 'abcde' passes.
                    sErrorText = m_sControlDescription + " cannot be longer than " + m_nMaxLength + " characters";
                    m_ep.SetError(m_control, sErrorText);                    
                    if (bSetFocusOnValidationFailure)
                    {
                        m_control.Focus();
                    }

                    return sErrorText;
                }

                // Confirm all the characters entered are acceptable
                if (m_regPermittedCharacters != null
                && m_control.Text != null
                && m_regPermittedCharacters.Replace(m_control.Text, "") != "")
                {
                    // Example: with a pattern matching one letter or digit, 'ab-1' reduces to '-',
                    // which is not empty, so it fails; an empty text reduces to empty and passes.
                    sErrorText = m_sControlDescription + " contains invalid characters characters - please use letters and numbers";
                    m_ep.SetError(m_control, sErrorText);                    
                    if (bSetFocusOnValidationFailure)
                    {
                        m_control.Focus();
                    }

                    return sErrorText;
                }

                // Confirm type is ok
                switch (m_FieldType)
                {
                    // String fields need no format check beyond the tests above.
                    case enumFieldType.String:
                        break;

                    case enumFieldType.Integer:
                        long l;
                        // Empty text skips the parse, leaving blanks to the mandatory test; the
                        // trimmed text must fit a long, so ' 42 ' passes while '4.2' or a value
                        // beyond the long range fails.
                        if (!string.IsNullOrEmpty(m_control.Text) && !long.TryParse(m_control.Text.Trim(), out l))
                        {
                            sErrorText = m_sControlDescription + " must be a number";
                            m_ep.SetError(m_control, sErrorText);                            
                            if (bSetFocusOnValidationFailure)
                            {
                                m_control.Focus();
                            }
                            return sErrorText;
                        }
                        break;

                    case enumFieldType.Date:
                        DateTime dt;
                        // DateTime.TryParse uses the current culture, so which texts count as
                        // dates depends on the machine's regional settings.
                        if (!string.IsNullOrEmpty(m_control.Text) && !DateTime.TryParse(m_control.Text.Trim(), out dt))
                        {
                            sErrorText = m_sControlDescription + " must be a date";
                            m_ep.SetError(m_control, sErrorText);                            
                            if (bSetFocusOnValidationFailure)
                            {
                                m_control.Focus();
                            }
                            return sErrorText;
                        }
                        break;
                }
            }

            // Control is valid - clear its error, leaving those of other controls on the provider
            m_ep.SetError(m_control, "");
            // The empty string is the success signal that FormValidator tests for.
            return "";
        }

        /// <summary>
        /// Clears all errors on the error provider
        /// </summary>
        public void ClearError()
        {
            // ClearErrors removes the messages of every control on this provider, not only this
            // target's control.
            m_ep.ClearErrors();
        }
    }



    /// <summary>
    /// Registry of validation targets for a form; a control must be added before it can be
    /// validated, and each control Name may be registered once.
    /// </summary>
    public class FormValidator
    {
        /// <summary>
        /// Keyed by Control.Name, so two controls sharing a Name cannot both be registered, and
        /// lookups depend on the Name not changing after AddControl.
        /// </summary>
        readonly Dictionary<string, ValidatorTarget> m_controls;

        public FormValidator()
        {
            m_controls = new Dictionary<string, ValidatorTarget>();
        }

        public void AddControl
            (
                Control c,
                string sControlDescription,
                DXErrorProvider ep,
                enumFieldType FieldType,
                bool bMandatory,
                int nMinLength,
                int nMaxLength
            )
        {
            // The shorter overloads forward to the full one, passing null for the
            // permitted-character pattern or callback they leave out.
            AddControl(c, sControlDescription, ep, FieldType, bMandatory, nMinLength, nMaxLength, null, null);
        }

        public void AddControl
            (
                    Control c,
                    string sControlDescription,
                    DXErrorProvider ep,
                    enumFieldType FieldType,
                    bool bMandatory,
                    int nMinLength,
                    int nMaxLength,
                    deligateCustomValidationCallback CustomValidationCallback
            )
        {
            AddControl(c, sControlDescription, ep, FieldType, bMandatory, nMinLength, nMaxLength, null, CustomValidationCallback);
        }

        public void AddControl
            (
                Control c,
                string sControlDescription,
                DXErrorProvider ep,
                enumFieldType FieldType,
                bool bMandatory,
                int nMinLength,
                int nMaxLength,
                Regex regPermittedCharacters
            )
        {
            AddControl(c, sControlDescription, ep, FieldType, bMandatory, nMinLength, nMaxLength, regPermittedCharacters, null);
        }
        
        public void AddControl
        (
          Control c,
          string sControlDescription,
          DXErrorProvider ep,
          enumFieldType FieldType,
          bool bMandatory,
          int nMinLength,
          int nMaxLength,
          Regex regPermittedCharacters,
          deligateCustomValidationCallback CustomValidationCallback
        )
        {
            // Check the control has not already been added
            //  - means the user has past in a control more than once
            if (m_controls.ContainsKey(c.Name))
            {
                // A repeated Name is rejected rather than overwritten, so an earlier target's
                // rules are never replaced silently.
                throw new Exception("AddControl() was passed a control which has already been added");
            }

            m_controls.Add(
                                    c.Name,
                                    new ValidatorTarget(c,
                                                        sControlDescription,
                                                        ep,
                                                        FieldType,
                                                        bMandatory,
                                                        nMinLength,
                                                        nMaxLength,
                                                        regPermittedCharacters,
                                                        CustomValidationCallback)
                            );
        }

        public bool ValidateControl(Control c, bool bSetFocusOnValidationFailure)
        {
            string sError;
            return ValidateControl(c, bSetFocusOnValidationFailure, out sError);
        }

        public bool ValidateControl(Control c, bool bSetFocusOnValidationFailure, out string sError)
        {
            // Only registered controls can be validated; an unknown Name throws instead of
            // reporting the control as valid.
            if (!m_controls.ContainsKey(c.Name))
            {
                throw new Exception("ValidateControl() passed unknown control");
            }

            sError = m_controls[c.Name].ValidateControl(bSetFocusOnValidationFailure);

            // Valid exactly when the target returned the empty string.
            return (sError == "");
        }

        public bool ValidateAllControls()
        {
            string sError;
            return ValidateAllControls(out sError);
        }

        public bool ValidateAllControls(out string sError)
        {
            // bAllOk doubles as the focus flag: it stays true until the first failure, so only the
            // first failing control in dictionary enumeration order receives focus, while every
            // control is still checked and marked.
            bool bAllOk = true;
            sError = "";

            foreach (KeyValuePair<string, ValidatorTarget> kvp in m_controls)
            {
                string s = kvp.Value.ValidateControl(bAllOk);
                if (s != "")
                {
                    // Messages are joined as indented bullet lines separated by blank lines; two
                    // failures give '  - A cannot be blank\n\n  - B must be a number\n\n'.
                    sError += "  - " + s + "\n\n";
                    bAllOk = false;
                }
            }

            return bAllOk;
        }

        /// <summary>
        /// Clears ErrorProvider on all Validation targets
        /// </summary>
        public void ClearErrors()
        {
            // Each target clears its whole provider, so a provider shared by several targets is
            // cleared once per target.
            foreach (ValidatorTarget target in m_controls.Values)
            {
                target.ClearError();
            }
        }
    }
}
