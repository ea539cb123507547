using System;
using System.IO;
using System.Windows;
using DorteRo.Core.Constants;

namespace DorteRo.DesktopApplication.Views
{
    /// <summary>
    /// Shows the SLA document that ships beside the program.
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public LicenseWindow()
        {
            InitializeComponent();
            PdfView.Source = new Uri(Path.Combine(AppContext.BaseDirectory, AppConstants.FireFlySlaDocument));
        }
    }
}
