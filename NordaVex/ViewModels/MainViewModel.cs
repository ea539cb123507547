/*
 * A WPF view model for a Wi-Fi camera viewer. The constructor loads saved user settings, picks a
 * video player, and checks Wi-Fi, in that order, because the player choice reads the camera name
 * and network caching that the first step loads. After that, bound commands and property setters
 * drive everything. Most setters both notify the view and write the value back through
 * `Settings.SaveUserConfiguration`, so the UI state and the stored configuration stay in step.
 * Camera requests such as the mode, SSID and password changes go through `CameraConnectivity`.
 * Live video comes from a LibVLC player that is torn down and rebuilt whenever its settings
 * change.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using DorteRo.Core.Constants;
using DorteRo.Core.Enums;
using DorteRo.Core.Helpers;
using DorteRo.Core.Models;
using DorteRo.Core.Services;
using DorteRo.Core.Utilities;
using LibVLCSharp.Shared;
using log4net;
using log4net.Config;
using Ookii.Dialogs.Wpf;
using Media = LibVLCSharp.Shared.Media;
using MediaPlayer = LibVLCSharp.Shared.MediaPlayer;
using Color = System.Drawing.Color;

namespace NordaVex.ViewModels;

/// <summary>
/// Bound to the main window and shared as DataContext with the help and password dialogs, so those
/// dialogs read and write the same state.
/// </summary>
internal class MainViewModel : ViewModelBase
{
   #region Private Variables

   /// <summary>
   /// Always reached through `VlcMediaPlayer`, so that replacing it raises a change notification
   /// for the bound view.
   /// </summary>
   private MediaPlayer _vlcMediaPlayer;
   /// <summary>
   /// These colours are parsed from their hex constants once per instance, when fields are
   /// initialised, before the constructor body runs.
   /// </summary>
   private readonly Color _cameraDisconnectedColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.CameraDisconnectedColorHex);
   private readonly Color _cameraConnectedColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.CameraConnectedColorHex);
   private readonly Color _titleBarBackgroundColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.TitleBarBackgroundColorHex);
   private readonly Color _appThemePrimaryColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.AppThemedRedColorHex);
   private readonly Color _appSettingsBackgroundColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.AppSettingsBackgroundColorHex);
   private readonly Color _whiteColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.WhiteColorHex);
   private readonly Color _transparentColor = Helper<Helpers.ColorHelper>.Instance.GetColorFromHex(ColorConstants.TransparentColorHex);
   public int _brightnessValue;
   /// <summary>
   /// The default only lasts until `InitializeUserConfiguration` loads the saved `ZoomLevel`.
   /// </summary>
   public int _zoomValue = AppConstants.DefaultZoomValue;
   /// <summary>
   /// Passed to LibVLC as its network caching in milliseconds. The constructor replaces this value
   /// with the saved one before any player is built.
   /// </summary>
   private int _networkCaching = 250;
   /// <summary>
   /// Starts as the Connected label. `SetScreenLoaderToFalse` changes it to Connecting.
   /// </summary>
   private string _cameraConnectionText = CameraStatus.Connected.ToString();
   private double _brightnessSliderValue;
   public float _zoomFactor;
   private string _cameraName;
   public string _resolution;
   /// <summary>
   /// Uses the same hh:mm:ss shape that `Timer_Tick` writes and `StopTimer` resets to.
   /// </summary>
   private string _videoElapsedTime = "00:00:00";
   /// <summary>
   /// Fallback save folder under My Pictures. `FileSavingFolder` returns it only when the saved
   /// `SelectedFolder` is null.
   /// </summary>
   private string _fileSavingFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), AppConstants.PictureLibraryCustomFolder);
   private string _newPasswordText;
   private Visibility _appSettingsToggle = Visibility.Hidden;
   private Visibility _toggleSwitchGridVisibility = Visibility.Hidden;
   private bool _settingPanelVisibility;
   private bool _showGrid;
   private Visibility _showHelpPopUp = Visibility.Hidden;
   private bool _buttonDisableWhenCameraDisconnected;
   private Visibility _settingOptionsVisibilityWhenDisconnected = Visibility.Hidden;
   private Visibility _timeElapsedVisibility = Visibility.Hidden;
   /// <summary>
   /// Not initialised, so it starts at `Visibility.Visible`, the enum's zero value, until
   /// `InitializeCameraConnectivity` sets it.
   /// </summary>
   private Visibility _cameraDisconnectedScreen;
   private Visibility _screenLoader = Visibility.Hidden;
   private Visibility _changeApPasswordPopUpVisibility = Visibility.Hidden;
   private Visibility _changeSsidPopup = Visibility.Hidden;
   private Visibility _genericDialogueBox = Visibility.Hidden;
   private Visibility _networkCacheBoxVisibility = Visibility.Hidden;
   private Visibility _loaderWhileWaitingForResponse = Visibility.Hidden;
   private Visibility _pdfViewerVisibility = Visibility.Hidden;
   private Visibility _imageCapturedTextVisibility = Visibility.Hidden;
   private Visibility _videoProcessingTextVisibility = Visibility.Hidden;
   /// <summary>
   /// Also starts at `Visible` by default. `InitializeCameraElementGrid` sets it against the MJPEG
   /// player's visibility.
   /// </summary>
   private Visibility _vlcMediaPlayerVisibility;
   private Visibility _motionJpegPlayerVisibility = Visibility.Hidden;
   private Visibility _vlcPlayerHorizontalScroll = Visibility.Visible;
   private Visibility _vlcPlayerVerticalScroll = Visibility.Visible;
   /// <summary>
   /// Only a cache: the `LastStoredThumbnail` getter rebuilds it on every read.
   /// </summary>
   private ImageSource _lastStoredThumbnail;
   private string _lastStoredThumbnailString;
   private SolidColorBrush _videoButtonBg;
   public bool _isPhotoMode;
   public bool _isMediaGridInitiated;
   public bool _isSocketInitiated;


   /// <summary>
   /// Static, so one logger serves all instances. The static constructor sets it.
   /// </summary>
   private static readonly ILog _log;
   /// <summary>
   /// Null until `StartTimer` runs, so `StopTimer` and `Timer_Tick` rely on `StartTimer` having
   /// been called first.
   /// </summary>
   Stopwatch stopwatch;

   /// <summary>
   /// Replaced together with the player in `SetSourceForMediaElement`, which disposes the previous
   /// instance.
   /// </summary>
   public LibVLC libvlc;
   #region Services

   /// <summary>
   /// Store for user and per-camera settings. Getters here call `GetUserConfiguration` again
   /// instead of caching the result.
   /// </summary>
   private readonly Settings _settings = new();
   private readonly CameraConnectivity _connectivity = new();
   /// <summary>
   /// A `DispatcherTimer` ticks on the UI thread, so `Timer_Tick` can set a bound property
   /// directly.
   /// </summary>
   private readonly DispatcherTimer _timer = new ();

   #endregion

   #endregion


   /// <summary>
   /// Order matters: the grid setup reads `CameraName` and `NetworkCaching`, which are only loaded
   /// by the first call.
   /// </summary>
   public MainViewModel()
   {
      InitializeUserConfiguration();
      InitializeCameraElementGrid();
      InitializeCameraConnectivity();
   }

   /// <summary>
   /// Runs once before the first instance is created. The relative config path resolves against the
   /// process's current directory.
   /// </summary>
   static MainViewModel()
   {
      _log = LogManager.GetLogger(typeof(MainViewModel));
      XmlConfigurator.Configure(new FileInfo("log4net.config"));
   }

   #region Initializers

   private void InitializeUserConfiguration()
   {
      // Some assignments below go through setters that save again, for example `ShowGrid` and
      // `BrightnessSliderValue`, so loading rewrites those values unchanged.
      UserConfiguration userConfiguration = _settings.GetUserConfiguration();
      ShowGrid = userConfiguration.Grid;
      _zoomValue = userConfiguration.ZoomLevel;
      // Set on the field, not the property, because the `CameraName` setter would overwrite the
      // saved brightness and resolution with the per-camera defaults and reset the grid.
      _cameraName = userConfiguration.CameraName;
      BrightnessSliderValue = userConfiguration.Brightness;
      NetworkCaching = userConfiguration.NetworkCaching;
      _resolution = userConfiguration.Resolution;
      _log.Info("User Configuration Initialized");
   }

   /// <summary>
   ///    This Method is To Determine if the system is connected to the camera
   /// </summary>
   private void InitializeCameraConnectivity()
   {
      var cameraConnection = _connectivity.CheckIsWifiConnected();
      // This setter also drives `SettingOptionsVisibilityWhenDisconnected` and, through it,
      // `ToggleSwitchGridVisibility`.
      ButtonDisableWhenCameraDisconnected = cameraConnection;
      // Shows the disconnected screen only when the Wi-Fi check fails. Collapsed, not Hidden, is
      // what the heartbeat looks for before it shows the screen again on a disconnect.
      CameraDisconnectedScreen = cameraConnection ? Visibility.Collapsed : Visibility.Visible;
      _log.Info("Camera Connection Initialized");
   }

   /// <summary>
   ///    This method is to Initialize the Camera element grid
   ///    it will also determine whether the current camera is the
   ///    DE1270 (MJPEG) or another model (RTSP). If it is the DE1270 then the camera mode
   ///    will be set to photo and the VLC player will be stopped,
   ///    if it isn't the camera mode will be set to movie and the
   ///    <see cref="SetSourceForMediaElement" /> method will be called.
   /// </summary>
   public void InitializeCameraElementGrid()
   {
      try
      {
         // Only `SetScreenLoaderToFalse` hides the loader shown here; this method never does.
         ScreenLoader = Visibility.Visible;
         // Once the flag is set, later calls skip the player choice. The flag is set only if no
         // exception reaches the catch.
         if (!_isMediaGridInitiated)
         {
            // The `CameraName` getter turns underscores into spaces. `Contains` is ordinal and
            // case-sensitive on the enum name.
            if (CameraName.Contains(CameraModelEnum.DE1270.ToString()))
            {
               // An async void call that is not awaited: the player switch below runs before the
               // camera answers.
               SetCameraToPhotoMode();

               MotionJpegPlayerVisibility = Visibility.Visible;
               VlcMediaPlayerVisibility = Visibility.Hidden;
               VlcMediaPlayer?.Stop();
            }
            else
            {
               // The RTSP path sets movie mode, again without waiting, then builds a fresh player.
               // `SetSourceForMediaElement` starts playback itself.
               VlcMediaPlayer?.Dispose();
               MotionJpegPlayerVisibility = Visibility.Hidden;
               VlcMediaPlayerVisibility = Visibility.Visible;
               SetCameraModeToMovie();
               SetSourceForMediaElement();
               VlcMediaPlayer?.Play();
            }
         }

         _isMediaGridInitiated = true;
         _log.Info("Camera Grid Initialized");
      }
      catch (Exception exception)
      {
         // Only the message is logged. `_isMediaGridInitiated` stays false, so a later call tries
         // again.
         _log.Error("Method: InitializeCameraElementGrid - Message: " + exception.Message);
      }
   }

   #endregion

   #region Relay

   #region Command Initializers

   /// <summary>
   /// Each read of a command property builds a new `RelayCommand`. Bindings usually read it once.
   /// </summary>
   public ICommand SettingsButtonClick => new RelayCommand(() =>
   {
      // Flips the panel state. The setter maps the bool onto `AppSettingsToggle`.
      SettingPanelVisibility = !_settingPanelVisibility;
   });

   public ICommand OpenFileManager => new RelayCommand(OpenSelectedFolder);

   public ICommand CaptureImage => new RelayCommand(() =>
   {
      Trace.WriteLine("Capture Image");
   });

   public ICommand CaptureVideo => new RelayCommand(() =>
   {
      Trace.WriteLine("Capture Video");
   });

   public ICommand OpenWifiApDrawerCommand => new RelayCommand(OpenWifiAccessPointDrawer);

   /// <summary>
   /// Steps `_zoomValue` by `ZoomDifferenceValue` only while it is strictly inside the min/max
   /// bounds. Unknown strings do nothing. `ZoomPercent` is computed from the field, so it needs its
   /// own notification.
   /// </summary>
   public ICommand ZoomCommand =>
      new RelayCommand<string>(zoomType =>
      {
         switch (zoomType)
         {
            case AppConstants.ZoomTypeIn:
               if (_zoomValue < AppConstants.MaxZoomValue)
               {
                  _zoomValue += AppConstants.ZoomDifferenceValue;
                  OnPropertyChanged(nameof(ZoomPercent));
                  // Each step is saved at once, so the zoom survives a restart without an explicit
                  // save.
                  _settings.SaveUserConfiguration("ZoomLevel", _zoomValue);
               }
               
               break;
            case AppConstants.ZoomTypeOut:
               if (_zoomValue > AppConstants.MinZoomValue)
               {
                  _zoomValue -= AppConstants.ZoomDifferenceValue;
                  OnPropertyChanged(nameof(ZoomPercent));
                  _settings.SaveUserConfiguration("ZoomLevel", _zoomValue);
               }

               break;
         }
      });

   public ICommand CloseSettingsPanel => new RelayCommand(() =>
   {
      SettingPanelVisibility = !_settingPanelVisibility;
   });

   public ICommand HelpPopUp => new RelayCommand(() =>
   {
      // A modal window that blocks until closed and shares this view model as its DataContext.
      new DorteRo.DesktopApplication.Views.HelpWindow { DataContext = this }.ShowDialog();
   });

   public ICommand ShowApPasswordChangePopUp => new RelayCommand(() =>
   {
      new DorteRo.DesktopApplication.Views.PasswordChangeWindow { DataContext = this }.ShowDialog();
   });

   public ICommand CloseHelpPopUp => new RelayCommand(() =>
   {
      HelpPopUpVisibility = Visibility.Hidden;
   });

   public ICommand CopyLinkToClickBoard => new RelayCommand<string>(CopyToClipBoard);

   public ICommand ShowTerms => new RelayCommand(() =>
   {
      PdfViewerVisibility = Visibility.Visible;
   });

   /// <summary>
   /// The chosen path is saved and applied only when the user confirms; a cancel keeps the
   /// folder as it was.
   /// </summary>
   public ICommand FolderSelection => new RelayCommand(() =>
   {
      // The saved folder preselects the dialog, so it opens where the user last chose.
      UserConfiguration userConfiguration = _settings.GetUserConfiguration();

      var dialog = new VistaFolderBrowserDialog();
      dialog.SelectedPath = userConfiguration.SelectedFolder;
      // `ShowDialog` returns a nullable bool; both false and null leave without saving.
      if (dialog.ShowDialog() != true) return;
      var folderPath = dialog.SelectedPath;

      _settings.SaveUserConfiguration("SelectedFolder", folderPath);
      // The setter also updates the fallback field and notifies the bound view.
      FileSavingFolder = folderPath;

   });

   public ICommand ChangeSsidToNewSsid => new RelayCommand(ChangeSsid);
   public ICommand ChangeApPasswordToNew => new RelayCommand(ChangePassword);
   public ICommand CloseApPasswordPopUp => new RelayCommand(() =>
   {
      ChangeApPasswordPopUpVisibility = Visibility.Hidden;
   });

   public ICommand CloseChangeSsidPopUp => new RelayCommand(() =>
   {
      ChangeSsidPopup = Visibility.Hidden;
   });

   public ICommand CloseGenericDialogueBox => new RelayCommand(() =>
   {
      GenericDialogueBox = Visibility.Hidden;
   });

   public ICommand SaveNetworkCaching => new RelayCommand(() =>
   {
      // The value is saved before the player rebuild, so the stored value and the running player
      // agree.
      _settings.SaveUserConfiguration("NetworkCaching", NetworkCaching);
      SetSourceForMediaElement();
      NetworkCacheBoxVisibility = Visibility.Hidden;
   });

   public ICommand CloseNetworkCacheBox => new RelayCommand(() =>
   {
      NetworkCacheBoxVisibility = Visibility.Hidden;
   });

   /// <summary>
   /// Changes only the in-memory value, within the min/max bounds. Nothing is saved until
   /// `SaveNetworkCaching`, and reopening the box reloads the saved value, dropping unsaved steps.
   /// </summary>
   public ICommand ChangeNetworkCaching => new RelayCommand<string>(type =>
   {
      switch (type)
      {
         case AppConstants.Increase:
            if (NetworkCaching < AppConstants.MaxNetworkCacheValue)
               NetworkCaching += AppConstants.NetworkCacheDifference;

            break;
         case AppConstants.Decrease:
            if (NetworkCaching > AppConstants.MinNetworkCacheValue)
               NetworkCaching -= AppConstants.NetworkCacheDifference;

            break;
      }
   });

   #endregion

   #endregion

   #region Methods

   /// <summary>
   /// Every call builds a new LibVLC instance and a new player from scratch, so changed settings
   /// such as NetworkCaching only take effect through this method. The previous player and LibVLC
   /// instance are released once the new player has replaced them. The using disposes the Media
   /// when the method returns, after the player has been built from it.
   /// </summary>
   public void SetSourceForMediaElement()
   {
      // The old player and LibVLC are held here and disposed only after the new player is
      // assigned, so the bound view is never given a disposed player.
      var previousPlayer = VlcMediaPlayer;
      var previousLibVlc = libvlc;
      // The first argument turns on LibVLC debug logs. The options turn off the snapshot preview
      // and the on-screen display.
      libvlc = new LibVLC(true, "--no-snapshot-preview", "--no-osd");
      // The `Uri` constructor throws `UriFormatException` if the stream link is malformed; nothing
      // here catches it.
      using var media = new Media(libvlc, new Uri(AppConstants.RtspStreamLink), Array.Empty<string>());

      media.AddOption("--no-video-title-show");
      VlcMediaPlayer = new MediaPlayer(media);
      previousPlayer?.Dispose();
      previousLibVlc?.Dispose();
      // Settings are applied after the player exists and before `Play`. The int caching value is
      // cast to uint, so `ChangeNetworkCaching`'s bounds keep it in range.
      VlcMediaPlayer.AspectRatio = "16:9";
      VlcMediaPlayer.NetworkCaching = (uint)NetworkCaching;
      VlcMediaPlayer.Mute = true;
      VlcMediaPlayer.Play();
   }

   private void OpenSelectedFolder()
   {
      // Explorer is given the folder path as its argument, so it opens that folder.
      Process.Start("explorer.exe", FileSavingFolder);
   }

   /// <summary>
   ///    This method will open the Windows
   ///    available networks panel
   /// </summary>
   public void OpenWifiAccessPointDrawer()
   {
      Process.Start("explorer.exe", AppConstants.AvailableNetworksDrawerLink);
   }

   private void CopyToClipBoard(string name)
   {
      Clipboard.SetText("support@camerasupport.example");
   }

   /// <summary>
   ///    This method is to change the currently connected camera's SSID
   /// </summary>
   private async void ChangeSsid()
   {
      // The loader is hidden only after the result dialog, which is modal, is closed. The popup is
      // closed whatever the response.
      LoaderWhileWaitingForResponse = Visibility.Visible;
      var cameraName = "FF_Camera_0000";
      var response = await _connectivity.ChangeCameraSsid(cameraName);

      ChangeSsidPopup = Visibility.Hidden;

      // OK is matched case-insensitively and NotFound exactly. Any other response shows no dialog
      // and only hides the loader.
      if (string.Equals(response, HttpStatusCode.OK.ToString(), StringComparison.CurrentCultureIgnoreCase))
      {
         ShowGenericDialogue(AppConstants.SsidChangedMessage, StatusHttpResponse.Success.ToString());
      }
      else if (response == HttpStatusCode.NotFound.ToString())
      {
         ShowGenericDialogue(AppConstants.ErrorResponseMessage, StatusHttpResponse.Error.ToString());
      }

      LoaderWhileWaitingForResponse = Visibility.Hidden;
   }

   /// <summary>
   ///    This method is to change the currently connected camera's password
   /// </summary>
   private async void ChangePassword()
   {
      LoaderWhileWaitingForResponse = Visibility.Visible;
      // Sends whatever the password box has bound into `NewPasswordText`.
      var response = await _connectivity.ChangeCameraPassword(_newPasswordText);
      
      ChangeApPasswordPopUpVisibility = Visibility.Hidden;
      
      // Same response handling as `ChangeSsid`: OK or NotFound show a dialog; anything else only
      // closes the popup and loader.
      if (string.Equals(response, HttpStatusCode.OK.ToString(), StringComparison.CurrentCultureIgnoreCase))
      {
         ShowGenericDialogue(AppConstants.PasswordChangedMessage, StatusHttpResponse.Success.ToString());
      }
      else if (response == HttpStatusCode.NotFound.ToString())
      {
         ShowGenericDialogue(AppConstants.ErrorResponseMessage, StatusHttpResponse.Error.ToString());
      }

      LoaderWhileWaitingForResponse = Visibility.Hidden;
   }
   
   /// <summary>
   ///    This method is to show the generic dialogue box
   /// </summary>
   public void ShowGenericDialogue(string message, string mainMessage)
   {
      // The constructor gets the status name first and the message text second, which is the
      // reverse of this method's parameters.
      new DorteRo.DesktopApplication.Views.GenericDialogWindow(mainMessage, message).ShowDialog();
   }

   /// <summary>
   ///    This method is to set the camera model to photo
   ///    if the camera already in photo it will remain the
   ///    same.
   /// </summary>
   public async void SetCameraToPhotoMode()
   {
      try
      {
         var response = await _connectivity.SetCameraModeToPhoto();

         // Any other status leaves `_isPhotoMode` unchanged. Exceptions are only traced.
         if (response.StatusCode == HttpStatusCode.OK) _isPhotoMode = true;
      }
      catch (Exception exception)
      {
         Trace.WriteLine(exception.Message);
      }
   }

   private async void SetCameraModeToMovie()
   {
      var response = await _connectivity.SetCameraModeToMovie();
      // Unlike photo mode, there is no try here; the connectivity layer catches a failed request
      // and answers NotFound, so nothing escapes this async void method.
      if (response.StatusCode == HttpStatusCode.OK) _isPhotoMode = false;
   }

   /// <summary>
   ///    This method is to set the screen loader to false
   ///    it is used when the user is connecting to the camera
   ///    through wifi and is required to go back to app in a stage
   ///    where there is no active connection this method sets the loader to
   ///    false
   /// </summary>
   public Task SetScreenLoaderToFalse()
   {
      // Returns a completed task, so callers can await this synchronous work.
      CameraConnectionText = CameraStatus.Connecting.ToString();
      ScreenLoader = Visibility.Hidden;
      return Task.CompletedTask;
   }

   /// <summary>
   ///    This method is to set the camera brightness based off
   ///    the slider value also sets the settings to the same value
   /// </summary>
   public void SetBrightness(string operation)
   {
      switch (operation)
      {
         // Example: a slider one below `BrightnessMaxValue` goes up to the maximum, and the next
         // increase does nothing. Each change is saved by the setter.
         case AppConstants.Increase:
            if (_brightnessSliderValue < AppConstants.BrightnessMaxValue)
               BrightnessSliderValue = _brightnessSliderValue + 1;
            break;
         case AppConstants.Decrease:
            if (_brightnessSliderValue > AppConstants.BrightnessMinValue)
               BrightnessSliderValue = AppConstants.BrightnessMaxValue - _brightnessValue;
            break;
      }
   }

   public void StartTimer()
   {
      // The stopwatch holds the true elapsed time and the timer only refreshes the display, so
      // late ticks do not put the shown time off.
      stopwatch = Stopwatch.StartNew();
      _timer.Tick += Timer_Tick;
      _timer.Interval = TimeSpan.FromSeconds(1); // Update the time display every 1 second.
      _timer.Start();
   }

   public void StopTimer()
   {
      // `Reset` both stops the stopwatch and zeroes it; the display goes back to its initial text.
      stopwatch.Reset();
      _timer.Stop();
      VideoElapsedTime = "00:00:00";
   }
   private void Timer_Tick(object sender, object e)
   {
      TimeSpan elapsed = stopwatch.Elapsed;
      // Example: 3725 seconds shows as 01:02:05. `Hours` leaves out whole days, so after 24 hours
      // the display starts again from 00.
      VideoElapsedTime = $"{elapsed.Hours:00}:{elapsed.Minutes:00}:{elapsed.Seconds:00}";
   }

   #endregion

   #region Properties

   public MediaPlayer VlcMediaPlayer
   {
      get => _vlcMediaPlayer;
      // Notifies on every set, even with the same player, so the view rebinds after each rebuild.
      set
      {
         _vlcMediaPlayer = value;
         OnPropertyChanged(nameof(VlcMediaPlayer));
      }
   }

   public ImageSource LastStoredThumbnail
   {
      get
      {
         string imagePath = LastStoredThumbnailString;
         // The folder icon is the default whenever there is no saved thumbnail or it fails to
         // load.
         _lastStoredThumbnail = new BitmapImage(new Uri(AppContext.BaseDirectory + AppConstants.FolderImageLink));

         if (!string.IsNullOrEmpty(imagePath))
         {
            try
            {
               // Only the saved file name is kept, and it is looked up in the current save folder.
               // A thumbnail saved before a folder change is therefore looked for in the new
               // folder.
               string fileName = Path.GetFileName(imagePath);
               var bitmap = new BitmapImage();
               bitmap.BeginInit();
               bitmap.UriSource = new Uri(FileSavingFolder + "\\" + fileName, UriKind.Absolute);
               bitmap.EndInit();
               _lastStoredThumbnail = bitmap;
            }
            catch (Exception ex)
            {
               // Failures are only traced, and the default icon is returned.
               Trace.WriteLine(ex.Message);
            }
         }

         return _lastStoredThumbnail;
      }
      set
      {
         // The next read rebuilds the image from settings, so a value set here does not last.
         _lastStoredThumbnail = value;
         OnPropertyChanged(nameof(LastStoredThumbnail));
      }
   }

   public string LastStoredThumbnailString
   {
      get
      {
         // Reads the saved configuration on every get, so the field is never the source of truth.
         UserConfiguration userConfiguration = _settings.GetUserConfiguration();
         _lastStoredThumbnailString = userConfiguration.LastStoredThumbnail;
         return _lastStoredThumbnailString;
      }
      set
      {
         _lastStoredThumbnailString = value;
         // Saved at once; the `LastStoredThumbnail` getter picks it up on its next read.
         _settings.SaveUserConfiguration("LastStoredThumbnail", _lastStoredThumbnailString);
      }
   }

   public string VideoElapsedTime
   {
      get => _videoElapsedTime;
      set
      {
         _videoElapsedTime = value;
         OnPropertyChanged(nameof(VideoElapsedTime));
      }
   }

   public bool SettingPanelVisibility
   {
      get => _settingPanelVisibility;
      set
      {
         _settingPanelVisibility = value;

         // No notification is raised for the bool itself; the view follows `AppSettingsToggle`,
         // which does notify.
         AppSettingsToggle = _settingPanelVisibility ? Visibility.Visible : Visibility.Hidden;
      }
   }

   public Visibility CameraDisconnectedScreen
   {
      get => _cameraDisconnectedScreen;
      set
      {
         _cameraDisconnectedScreen = value;
         OnPropertyChanged(nameof(CameraDisconnectedScreen));
      }
   }

   public Visibility AppSettingsToggle
   {
      get => _appSettingsToggle;
      set
      {
         _appSettingsToggle = value;
         OnPropertyChanged(nameof(AppSettingsToggle));
      }
   }

   public bool ShowGrid
   {
      get => _showGrid;
      set
      {
         _showGrid = value;
         OnPropertyChanged(nameof(ShowGrid));
         // `GridVisibility` is derived from `ShowGrid`, so it needs its own notification.
         OnPropertyChanged(nameof(GridVisibility));

         // Saved on every set, including during startup and camera changes.
         _settings.SaveUserConfiguration("Grid", value);
      }
   }

   public Visibility GridVisibility => ShowGrid ? Visibility.Visible : Visibility.Hidden;

   public Visibility ToggleSwitchGridVisibility
   {
      // Example: while disconnected, `SettingOptionsVisibilityWhenDisconnected` is Hidden, so this
      // returns Hidden even if the stored field is Visible.
      get => SettingOptionsVisibilityWhenDisconnected != Visibility.Visible ? Visibility.Hidden : _toggleSwitchGridVisibility;
      set
      {
         _toggleSwitchGridVisibility = value;
         OnPropertyChanged(nameof(ToggleSwitchGridVisibility));
      }
   }

   public Visibility HelpPopUpVisibility
   {
      get => _showHelpPopUp;
      set
      {
         _showHelpPopUp = value;
         OnPropertyChanged(nameof(HelpPopUpVisibility));
      }
   }

   public string CameraConnectionText
   {
      get => _cameraConnectionText;
      set
      {
         // Notifies only on a real change.
         if (_cameraConnectionText != value)
         {
            _cameraConnectionText = value;
            OnPropertyChanged(nameof(CameraConnectionText));
         }
      }
   }

   public bool ButtonDisableWhenCameraDisconnected
   {
      get => _buttonDisableWhenCameraDisconnected;
      set
      {
         _buttonDisableWhenCameraDisconnected = value;

         // When connected the flag is true, so the settings options become Visible, which can in
         // turn show the grid toggle.
         SettingOptionsVisibilityWhenDisconnected = _buttonDisableWhenCameraDisconnected
            ? Visibility.Visible
            : Visibility.Hidden;

         OnPropertyChanged(nameof(ButtonDisableWhenCameraDisconnected));
      }
   }

   public Visibility SettingOptionsVisibilityWhenDisconnected
   {
      get => _settingOptionsVisibilityWhenDisconnected;
      set
      {
         _settingOptionsVisibilityWhenDisconnected = value;
         OnPropertyChanged(nameof(SettingOptionsVisibilityWhenDisconnected));
         // `ToggleSwitchGridVisibility` depends on this value, so it is refreshed too.
         OnPropertyChanged(nameof(ToggleSwitchGridVisibility));
      }
   }

   public Visibility TimeElapsedVisibility
   {
      get => _timeElapsedVisibility;
      set
      {
         _timeElapsedVisibility = value;
         OnPropertyChanged(nameof(TimeElapsedVisibility));
      }
   }

   public SolidColorBrush VideoButtonBg
   {
      get => _videoButtonBg;
      set
      {
         _videoButtonBg = value;
         OnPropertyChanged(nameof(VideoButtonBg));
      }
   }

   /// <summary>
   /// Example: a `_zoomValue` of 150 shows as "150%".
   /// </summary>
   public string ZoomPercent => _zoomValue.ToString() + "%";

   public string CameraName
   {
      // Example: "Cam_One" is shown as "Cam One". The underscore form stays in the field and is
      // what gets saved and matched.
      get => _cameraName.Replace("_", " ");
      set
      {
         _cameraName = value;
         OnPropertyChanged(nameof(CameraName));
         // Saves the new name together with that camera's default brightness and resolution. The
         // in-memory slider value and `_resolution` are not updated here.
         CameraConfiguration cameraConfig = _settings.GetSelectedCameraSettings(_cameraName);
         _settings.SaveUserConfiguration("CameraName", _cameraName);
         _settings.SaveUserConfiguration("Brightness", cameraConfig.Brightness);
         _settings.SaveUserConfiguration("Resolution", cameraConfig.Resolution);

         // Also saves Grid as false, through the `ShowGrid` setter.
         ShowGrid = false;

         if (cameraConfig.Grid)
         {
            ToggleSwitchGridVisibility = Visibility.Visible;
         }
         else
         {
            ToggleSwitchGridVisibility = Visibility.Hidden;
            ShowGrid = false;
         }
         OnPropertyChanged(nameof(ToggleSwitchGridVisibility));
      }
   }

   public double BrightnessSliderValue
   {
      get => _brightnessSliderValue;
      set
      {
         _brightnessSliderValue = value;
         OnPropertyChanged(nameof(BrightnessSliderValue));
         // The cast drops any fraction before saving: 12.7 is stored as 12.
         _settings.SaveUserConfiguration("Brightness", (short)_brightnessSliderValue);
      }
   }

   public Visibility ScreenLoader
   {
      get => _screenLoader;
      set
      {
         // Notifies only on a real change.
         if (value != _screenLoader)
         {
            _screenLoader = value;
            OnPropertyChanged(nameof(ScreenLoader));
         }
      }
   }

   public Visibility ChangeApPasswordPopUpVisibility
   {
      get => _changeApPasswordPopUpVisibility;
      set
      {
         _changeApPasswordPopUpVisibility = value;
         OnPropertyChanged(nameof(ChangeApPasswordPopUpVisibility));
      }
   }

   public Visibility ChangeSsidPopup
   {
      get => _changeSsidPopup;
      set
      {
         _changeSsidPopup = value;
         OnPropertyChanged(nameof(ChangeSsidPopup));
      }
   }

   public Visibility GenericDialogueBox
   {
      get => _genericDialogueBox;
      set
      {
         _genericDialogueBox = value;
         OnPropertyChanged(nameof(GenericDialogueBox));
      }
   }

   public Visibility NetworkCacheBoxVisibility
   {
      get => _networkCacheBoxVisibility;
      set
      {
         _networkCacheBoxVisibility = value;
         OnPropertyChanged(nameof(NetworkCacheBoxVisibility));
         // Opening the box loads the saved value, so the box starts from the stored setting, not
         // from unsaved steps.
         if (value == Visibility.Visible)
         {
            UserConfiguration userConfiguration = _settings.GetUserConfiguration();
            NetworkCaching = userConfiguration.NetworkCaching;
         }
      }
   }

   public Visibility LoaderWhileWaitingForResponse
   {
      get => _loaderWhileWaitingForResponse;
      set
      {
         _loaderWhileWaitingForResponse = value;
         OnPropertyChanged(nameof(LoaderWhileWaitingForResponse));
      }
   }

   public Visibility PdfViewerVisibility
   {
      get => _pdfViewerVisibility;
      set
      {
         _pdfViewerVisibility = value;
         OnPropertyChanged(nameof(PdfViewerVisibility));
      }
   }

   public Visibility ImageCapturedTextVisibility
   {
      get => _imageCapturedTextVisibility;
      set
      {
         _imageCapturedTextVisibility = value;
         OnPropertyChanged(nameof(ImageCapturedTextVisibility));
      }
   }

   public Visibility VideoCapturedTextVisibility
   {
      get => _videoProcessingTextVisibility;
      set
      {
         _videoProcessingTextVisibility = value;
         OnPropertyChanged(nameof(VideoCapturedTextVisibility));
      }
   }

   public Visibility VlcMediaPlayerVisibility
   {
      get => _vlcMediaPlayerVisibility;
      set
      {
         _vlcMediaPlayerVisibility = value;
         OnPropertyChanged(nameof(VlcMediaPlayerVisibility));
      }
   }

   public Visibility MotionJpegPlayerVisibility
   {
      get => _motionJpegPlayerVisibility;
      set
      {
         _motionJpegPlayerVisibility = value;
         OnPropertyChanged(nameof(MotionJpegPlayerVisibility));
      }
   }


   public Visibility VlcPlayerHorizontalScroll
   {
      get => _vlcPlayerHorizontalScroll;
      set
      {
         _vlcPlayerHorizontalScroll = value;
         OnPropertyChanged(nameof(VlcPlayerHorizontalScroll));
      }
   }

   public Visibility VlcPlayerVerticalScroll
   {
      get => _vlcPlayerVerticalScroll;
      set
      {
         _vlcPlayerVerticalScroll = value;
         OnPropertyChanged(nameof(VlcPlayerVerticalScroll));
      }
   }

   public int NetworkCaching
   {
      get => _networkCaching;
      set
      {
         _networkCaching = value;
         OnPropertyChanged(nameof(NetworkCaching));
      }
   }

   public string FileSavingFolder
   {
      get
      {
         var userConfiguration = _settings.GetUserConfiguration();

         // A saved folder always takes priority; the field is used only when none is saved.
         return userConfiguration.SelectedFolder ?? _fileSavingFolder;
      }
      set
      {
         // Saved before the field is updated. The getter reads the saved value anyway.
         _settings.SaveUserConfiguration("SelectedFolder", value);
         _fileSavingFolder = value;
         OnPropertyChanged(nameof(FileSavingFolder));
      }
   }
   public string DorteRoWifiVersion
   {
      get => DorteRo.DesktopApplication.Properties.Resources.FireFly_Pro_Wifi___Version + " 2.1.24.0";
   }
   
   /// <summary>
   /// Bound to the password input and read by `ChangePassword` when the change is sent.
   /// </summary>
   public string NewPasswordText
   {
      get => _newPasswordText;
      set
      {
         _newPasswordText = value;
         OnPropertyChanged(nameof(NewPasswordText));
      }
   }

   #endregion
}
