/*
 * Sets up the first-run page: the constructor makes a view model its data context and shows
 * optional elements based on the saved user configuration and the current culture. A
 * camera-connect click runs the view model's command, hides the page and flags MainWindow that
 * navigation to the main page is under way. Ctrl+Shift+1 reveals the DE1270 panel and saves that
 * choice, so later page loads show it too.
 */
using DorteRo.DesktopApplication.Views;
using NordaVex.ViewModels;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Settings = DorteRo.Core.Services.Settings;

namespace NordaVex.Views
{
    public partial class OnBoardingPage : Page
    {
        private OnBoardingViewModel viewModel;
        private Settings _settings = new Settings();

        public OnBoardingPage()
        {
            viewModel = new OnBoardingViewModel();
            DataContext = viewModel;
            this.InitializeComponent();
            // Runs after InitializeComponent, because the named panel it sets does not exist
            // before then.
            CheckDe1270Availability();
            // Only the exact name "de-DE" matches, so "de-AT" leaves the word hidden.
            if (CultureInfo.CurrentCulture.Name == "de-DE")
            {
                GermanWordAfterTnC.Visibility = Visibility.Visible;
            }
        }

        private void CheckDe1270Availability()
        {
            if (_settings.GetUserConfiguration().IsDE1270Enabled)
            {
                DE1270_Panel.Visibility = Visibility.Visible;
            }
        }

        private void CameraConnect_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CameraConnectCommand.Execute(null);
            this.Visibility = Visibility.Hidden;
            MainWindow.NavigatingToMainPage = true;
        }

        private void openPDF_Click(object sender, RoutedEventArgs e)
        {
            LicenseWindow licenseWindow = new LicenseWindow();
            // ShowDialog blocks here until the license window closes.
            licenseWindow.ShowDialog();
        }

        private async void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // Detect all three buttons to be pressed together.
            if (e.Key == Key.D1 && (Keyboard.Modifiers &
                (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                DE1270_Panel.Visibility = Visibility.Visible;
                // Saving the flag lets CheckDe1270Availability show the panel on later page loads.
                _settings.SaveUserConfiguration("IsDE1270Enabled", true);
            }
        }
    }
}
