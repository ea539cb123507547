using System.Windows;

namespace DorteRo.DesktopApplication.Views
{
    public partial class PasswordChangeWindow : Window
    {
        public PasswordChangeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bound command sends the password and shows the result; the window has done its part.
        /// </summary>
        private void ChangePassword_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
