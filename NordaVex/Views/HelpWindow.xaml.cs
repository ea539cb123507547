/*
 * A window that only loads its XAML and holds no logic.
 */
using System.Windows;

namespace DorteRo.DesktopApplication.Views
{
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
        }
    }
}
