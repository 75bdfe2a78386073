using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MinibookCreator.Model;
using MinibookCreator.View;

namespace MinibookCreator
{
    public static class Program
    {
        public static UserSettings settings;
        public static List<MiniBookTemplate> lstTemplates = new List<MiniBookTemplate>();

        /// <summary>
        /// The main window shows its splash screen while it is built. Start Page closes the main
        /// window with Retry, which opens it again with a new book; any other result ends the
        /// program.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LoadSettingsAndTemplates(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Templates"));

            frmMiniBookCreator2 frm = new frmMiniBookCreator2(args);
            Application.Run(frm);
            while (frm.DialogResult == DialogResult.Retry)
            {
                frm = new frmMiniBookCreator2(new string[0]);
                Application.Run(frm);
            }
        }

        /// <summary>
        /// Settings come from the stored XML text, first-start defaults when there is none. There is
        /// one template per .mbk file of the folder, titled by its file name without the extension;
        /// a missing folder gives none.
        /// </summary>
        public static void LoadSettingsAndTemplates(string sTemplateFolder)
        {
            settings = UserSettings.LoadFromXML(Properties.Settings.Default.SettingsXML);
            lstTemplates = new List<MiniBookTemplate>();
            if (Directory.Exists(sTemplateFolder))
            {
                foreach (string sFile in Directory.GetFiles(sTemplateFolder, "*.mbk"))
                    lstTemplates.Add(new MiniBookTemplate(Path.GetFileNameWithoutExtension(sFile), "", "", null, null, sFile));
            }
        }
    }
}
