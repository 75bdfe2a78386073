// Stand-in for DevExpress.XtraSplashScreen (called members only): the splash form is a plain Form, shown by
// the manager until its parent form is shown.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreen : Form
    {
    }

    /// <summary>Shows a new splash form of the given type at once and closes it when the parent form is shown or disposed.</summary>
    public class SplashScreenManager : Component
    {
        private Form m_frmSplash;

        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut)
        {
            m_frmSplash = (Form)Activator.CreateInstance(splashFormType);
            m_frmSplash.Show();
            m_frmSplash.Update();
            parentForm.Shown += (sender, e) => CloseSplash();
            parentForm.Disposed += (sender, e) => CloseSplash();
        }

        private void CloseSplash()
        {
            if (m_frmSplash != null)
            {
                m_frmSplash.Close();
                m_frmSplash.Dispose();
                m_frmSplash = null;
            }
        }
    }
}
