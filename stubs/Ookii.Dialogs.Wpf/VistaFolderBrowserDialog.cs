// Stand-in for Ookii.Dialogs.Wpf, which NuGet does not serve: the folder dialog that
// MainViewModel.FolderSelection opens, handing on to WPF's own OpenFolderDialog.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }

        public bool? ShowDialog()
        {
            var dialog = new OpenFolderDialog { InitialDirectory = SelectedPath };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
