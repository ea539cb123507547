/*
 * Shared settings values for the application: numeric limits and steps for zoom, brightness and
 * network caching, HTTP and heartbeat timing, the camera host and the links derived from it, file
 * and folder names, user-facing messages, the camera SSID pattern, and string names for UI
 * elements. Everything is a compile-time constant except the host and its three links, which are
 * computed once when the type is first used.
 */
using System;

namespace DorteRo.Core.Constants
{
    public static class AppConstants
    {
        /// <summary>
        /// With MinZoomValue 50, MaxZoomValue 200 and ZoomDifferenceValue 5, stepping from the
        /// minimum to the maximum gives (200 - 50) / 5 + 1 = 31 settings, and the default of 100 is
        /// one of them.
        /// </summary>
        public const int DefaultZoomValue = 100;
        public const int SocketPort = 3333;
        public const int MaxZoomValue = 200;
        public const int MinZoomValue = 50;
        public const int MaxOpacityValue = 255;
        public const int SsidMinLength = 4;
        public const int PasswordMaxLength = 8;
        /// <summary>
        /// Brightness runs from BrightnessMinValue 1 to BrightnessMaxValue 9, and the default of 5
        /// sits at the midpoint of that range.
        /// </summary>
        public const int DefaultBrightness = 5;
        public const int ZoomDifferenceValue = 5;
        /// <summary>
        /// Network caching runs from 0 to 1000 in steps of 50, which gives 21 settings;
        /// UserConfiguration starts it at 1000 / 4 = 250, itself a multiple of 50.
        /// </summary>
        public const int MaxNetworkCacheValue = 1000;
        public const int MinNetworkCacheValue = 0;
        public const int NetworkCacheDifference = 50;
        public const int BrightnessMaxValue = 9;
        public const int BrightnessMinValue = 1;
        /// <summary>
        /// Numerically equal to ZoomDifferenceValue divided by DefaultZoomValue, 5 / 100 = 0.05.
        /// </summary>
        public const float ZoomFactorValue = 0.05F;
        public const float CanvasDpi = 96;
        /// <summary>
        /// Seconds; HttpClientManager passes one of these two to TimeSpan.FromSeconds, and uses the
        /// shorter one when its caller asks for the non-standard timeout.
        /// </summary>
        public const double HttpClientTimeoutValue = 3;
        public const double HttpClientTimeoutValueWhenCameraDisconnected = 2;
        /// <summary>
        /// Bare host for Ping, which cannot take a URL with a scheme. The CAMERA_HOST environment
        /// variable replaces it when set. Declared first, since the links below read it.
        /// </summary>
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("CAMERA_HOST") ?? "192.168.1.254";
        /// <summary>
        /// Built once at type initialization, so a CAMERA_HOST change after first use does not
        /// reach these links; CameraUrl ends in a slash, and the command URLs in CameraConnectivity
        /// append their query string directly after it.
        /// </summary>
        public static readonly string RtspStreamLink = $"rtsp://{BaseUrl}";
        public static readonly string MotionJpegStreamLink = $"http://{BaseUrl}:8192";
        public static readonly string CameraUrl = $"http://{BaseUrl}/";
        public const string CameraShutterSoundLink = "ms-appx:///Assets/camera-shutter.wav";
        public const string AvailableNetworksDrawerLink = "ms-availablenetworks:";
        public const string ImageCaptureNamePrefix = "Image - ";
        public const string VideoCaptureNamePrefix = "FF_Video_";
        public const string SsidChangedMessage = "SSID Changed Successfully";
        public const string PasswordChangedMessage = "Password Changed Successfully";
        public const string ErrorResponseMessage = "Something Went Wrong, Please Try Again";
        public const string FireFlySlaDocument = "Firefly_SLA.pdf";
        public const string FolderImageLink = "Assets/folder.png";
        public const string FireFlyVersionPrefix = "FireFly Pro Wifi - Version";
        public const string ZoomTypeIn = "In";
        public const string ZoomTypeOut = "Out";
        public const string Increase = "Increase";
        public const string Decrease = "Decrease";
        public const string Normal = "Normal";
        public const string AssetsFolder = "Assets";
        public const string LocalAppDataFolderName = "FireFlyDesktopApplication";
        public const string UserConfigurationFileName = "UserConfiguration.json";
        public const string CameraConfigurationFileName = "CameraConfiguration.json";

        //WiFi SSID naming convention check Regex expression
        public const string RegexForCameraSsid = "(FF[_](Camera|Otoscope)[_](\\d{4}))";
        public const string PictureLibraryCustomFolder = "FireFly";

        //UI Elements
        public const string ScrolledCameraView = "CamView";
        public const string TitleBarGrid = "TitleBarGrid";
        public const string HelpPopUpGrid = "GrdHelpPopup";
        public const string HelpPopUpGridLayout = "GrdHelpLayout";
        public const string CameraViewContainer = "MediaPlacingGrid";
        public const string GridBarToggleSwitch = "GridSwitch";
        public const string VlcMediaGrid = "VlcPlayerGrid";
        public const string LoaderImage = "LoaderImage";
        public const string RtspCacheGrid = "NetworkCacheBox";
        public const string CacheGridLayout = "CacheBoxOuterGrid";
        public const string SnapShotButton = "SnapShot";
        public const string PasswordChangeTextBox = "NewPassword";
        public const string SsidChangeTextBox = "NewSSID";
        public const string ChangePasswordButton = "ChangePassword";
        public const string ChangeSsidButton = "ChangeSSID";
        public const string MotionJpegImage = "imgMjpeg";
        public const string FireFlyHyperLink = "FireFlyWebsite";
        public const string BrightnessSlider = "BrightnessSlider";
        public const string MotionJpegMediaGrid = "MJPEGMediaGrid";
        public const string CameraSsidPrefix = "FF_Camera_";

        //Network Cache parameter name
        public const string NetworkCacheKeyword = "network-caching";

        //OnBoarding - Agreement and EULA
        public const string OnBoardingMainScrollView = "MainScrollView";
        public const string OnBoardingPdfViewLayout = "PDFViewLayout";
        public const string PdfHyperLinkName = "openPDF";
        /// <summary>
        /// GenericBoxMainMessage and GenericBoxStatusBlock hold the same text, so both resolve to
        /// the same name.
        /// </summary>
        public const string GenericBoxMainMessage = "MainMessage";
        public const string PercentageSymbol = "%";
        public const string GenericBoxMessageBlock = "ErrorMessage";
        public const string GenericBoxStatusBlock = "MainMessage";
        public const string Standard = "Standard";
        public const string High = "High";
        public const string CameraGridLinesPanel = "CameraGridPanel";
        public const string VerticalScroll = "VerticalScroll";
        public const string HorizontalScroll = "HorizontalScroll";
        public const string VlcMediaPlayer = "VlcMediaPlayer";

        //HeartBeatCmd
        public const double StandardHeartBeatIntervalInSeconds = 3;
        public const double FailureHeartBeatIntervalInSeconds = 1.5;
    }
}
