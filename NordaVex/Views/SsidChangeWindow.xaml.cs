/*
 * Takes a new SSID from the user and sends it to the camera with the camera prefix added. It
 * reports the outcome in a dialog and records it in isChanged.
 */
using System.Net;
using System.Windows;
using DorteRo.Core.Constants;
using DorteRo.Core.Enums;
using DorteRo.Core.Utilities;

namespace DorteRo.DesktopApplication.Views
{
    public partial class SsidChangeWindow : Window
    {
        /// <summary>
        /// True once the camera has taken the new SSID; MainPage then waits for the camera to
        /// come back.
        /// </summary>
        public bool isChanged;
        private readonly CameraConnectivity _connectivity = new CameraConnectivity();

        public SsidChangeWindow()
        {
            InitializeComponent();
        }

        private async void ChangeSSID_Click(object sender, RoutedEventArgs e)
        {
            // Too short a name returns with no message, and the window stays open.
            if (NewSSID.Text.Length < AppConstants.SsidMinLength)
            {
                return;
            }

            var status = await _connectivity.ChangeCameraSsid(AppConstants.CameraSsidPrefix + NewSSID.Text);
            // The call returns a status name, so only the text "OK" counts as success. Any other
            // answer leaves isChanged false.
            isChanged = status == HttpStatusCode.OK.ToString();
            new GenericDialogWindow(
                isChanged ? StatusHttpResponse.Success.ToString() : StatusHttpResponse.Error.ToString(),
                isChanged ? AppConstants.SsidChangedMessage : AppConstants.ErrorResponseMessage).ShowDialog();
            Close();
        }
    }
}
