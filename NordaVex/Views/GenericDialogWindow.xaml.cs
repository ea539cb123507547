/*
 * A modal message box: the constructor puts the heading and the message into the window's two text
 * blocks, and OK closes it.
 */
using System.Windows;

namespace DorteRo.DesktopApplication.Views
{
    public partial class GenericDialogWindow : Window
    {
        public GenericDialogWindow(string heading, string message)
        {
            InitializeComponent();
            MainMessage.Text = heading;
            ErrorMessage.Text = message;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
