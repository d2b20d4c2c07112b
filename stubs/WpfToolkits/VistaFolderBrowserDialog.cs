// Stand-in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog, which no registry here serves:
// it hands on to WinForms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        /// <summary>
        /// Never read in this stub, whereas Ookii's dialog shows Description as the window title
        /// when this is set.
        /// </summary>
        public bool UseDescriptionForTitle { get; set; }
        public String Description { get; set; }
        public String SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Description, SelectedPath = SelectedPath })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
