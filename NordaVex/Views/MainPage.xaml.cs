/*
 * Shows a live camera feed and lets the user zoom, overlay guide lines, take snapshots and record,
 * with two display paths chosen by whether the camera name contains DE1270. For those cameras an
 * MJPEG decoder pushes JPEG frames into an image element, and zoom resizes that grid. For the
 * others a LibVLC VideoView plays the stream: zoom below 100 sets the player's Scale, and zoom
 * above 100 crops the video, with scrollbars that move the crop. A timer-driven heartbeat switches
 * the page between connected and disconnected states, starts the decoder, and starts a TCP
 * listener whose commands reuse the button handlers. The zoom factor, _clipRect, video size,
 * _vlcScale and panel offsets are shared, so CenterPointOfVideoView must refresh the offsets
 * before the grid lines are placed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Media;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using DorteRo.Core.Constants;
using DorteRo.Core.Enums;
using DorteRo.Core.Models;
using DorteRo.Core.Services;
using DorteRo.Core.Utilities;
using DorteRo.DesktopApplication.Views;
using NordaVex.Helpers;
using NordaVex.ViewModels;
using log4net;
using log4net.Config;
using AppResources = DorteRo.DesktopApplication.Properties.Resources;
using ErrorEventArgs = NordaVex.Helpers.ErrorEventArgs;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace NordaVex.Views;

public partial class MainPage
{
    private MainViewModel viewModel;
    /// <summary>
    /// Native video size read through MediaPlayer.Size(0, ...); several methods treat both values
    /// being zero as "not read yet" and fetch them before computing a crop.
    /// </summary>
    private uint _vidWidth;
    private uint _vidHeight;
    /// <summary>
    /// Counts consecutive heartbeats that returned 200. Any failure resets it to 0, and once it
    /// passes 2 the standard timeout, the standard interval, the loader removal and the socket
    /// listener are used.
    /// </summary>
    private int _heartBeatCounter = 0;
    /// <summary>
    /// Region of the video, in video pixels, that stays visible when zoomed in. Zoom sets its size
    /// and ApplyCrop sets its origin from the scrollbars.
    /// </summary>
    private Rectangle _clipRect = new(0, 0, ResolutionConstants.StandardResolutionWidth, ResolutionConstants.StandardResolutionHeight);
    private readonly CameraConnectivity _connectivity = new();
    private readonly Settings _settings = new();
    private readonly DispatcherTimer _timer = new();
    public System.Windows.Media.RectangleGeometry rectangleGeometry = new();
    /// <summary>
    /// Container size fed to GetVlcScaleValue. Zooming out below 100 refreshes it from
    /// VlcPlayerGrid; until then it holds the standard resolution.
    /// </summary>
    private int _videoContainerWidth = ResolutionConstants.StandardResolutionWidth;
    private int _videoContainerHeight = ResolutionConstants.StandardResolutionHeight;
    /// <summary>
    /// Primary screen width in device pixels, worked out once in the constructor. High resolution
    /// is refused when this is narrower than HighResolutionWidth.
    /// </summary>
    private int _screenWidthWrtDpi;
    private static readonly ILog _log;
    private int _horizontalScrollValue;
    private int _verticalScrollValue;
    /// <summary>
    /// Zoom in percent, where 100 is the unzoomed frame. It changes by ZoomDifferenceValue per
    /// click and only moves between MinZoomValue and MaxZoomValue.
    /// </summary>
    private int _zoomValue = AppConstants.DefaultZoomValue;
    /// <summary>
    /// Below zero means VLC scales the frame down, zero means the native frame, and above zero is
    /// the fraction of each dimension cropped away, kept on a 0.04 grid.
    /// </summary>
    private float _zoomFactor;
    private float _scaleTransform = 1;
    /// <summary>
    /// Applied by Timer_Tick after each check. CheckHeartBeat switches it between the standard and
    /// failure intervals.
    /// </summary>
    private TimeSpan _heartBeatInterval = TimeSpan.FromSeconds(AppConstants.StandardHeartBeatIntervalInSeconds);
    private double _screenWidth = 0;
    private double _screenHeight = 0;
    private double _dpiX;
    /// <summary>
    /// Left and top gap between VideoView and the centred CameraGridPanel. CenterPointOfVideoView
    /// sets them and the grid line methods read them.
    /// </summary>
    private double VideoViewOffsetX;
    private double VideoViewOffsetY;
    /// <summary>
    /// Magnification of the cropped view (video width over clip width). The grid lines use it only
    /// while _zoomFactor is positive.
    /// </summary>
    private double scaleFactor = 0.0;
    private bool _recording;
    private bool _mJpegDecoderInitiated;
    private MjpegDecoder _mJpegDecoder;
    private bool _isPhotoMode;
    private bool _isMediaGridInitiated;
    private bool _isSocketInitiated;
    /// <summary>
    /// Null until the first recording. StopVideoRecording talks to it through its redirected
    /// standard input.
    /// </summary>
    private Process _ffMpegProcess;
    private System.Windows.DpiScale _dpiScale;
    /// <summary>
    /// Last value given to the VLC Scale property. Zero means VLC fits the frame to the window, and
    /// any other value makes CenterPointOfVideoView size the panel from the track size.
    /// </summary>
    private float _vlcScale;
    static MainPage()
    {
        // The logger is shared by all instances. The config file path is relative, so it resolves
        // against the process's current directory.
        _log = LogManager.GetLogger(typeof(MainPage));
        XmlConfigurator.Configure(new FileInfo("log4net.config"));
    }

    public MainPage()
    {
        // The view model is created and set as DataContext before InitializeComponent, so the XAML
        // bindings find it when they are built.
        viewModel = new MainViewModel();

        DataContext = viewModel;
        Loaded += MainPage_Loaded;
        // Subscribes to the application main window, which must already exist when this page is
        // constructed, hence the null-forgiving operator.
        Application.Current.MainWindow!.SizeChanged += MainWindow_SizeChanged;
        _dpiScale = System.Windows.Media.VisualTreeHelper.GetDpi(this);

        _dpiX = _dpiScale.PixelsPerInchX;
        // Converts the logical screen width to device pixels. For example, with a DPI-to-CanvasDpi
        // ratio of 1.5, a 1280-unit-wide screen gives 1920.
        _screenWidthWrtDpi = (int) ((System.Windows.SystemParameters.PrimaryScreenWidth) * (_dpiX / AppConstants.CanvasDpi));

        InitializeComponent();

        VideoView.Loaded += VideoView_Loaded;
        VideoView.SizeChanged += VideoView_SizeChanged;

        // Spaces become underscores so the display name matches an enum member name. If parsing
        // fails, cameraName keeps the enum's default value.
        Enum.TryParse<CameraNameEnum>(viewModel.CameraName.Replace(" ", "_"), out var cameraName);
        _log.Info($"Selected Camera: {cameraName}");
        CameraChangeDropDown.SelectedValue = cameraName;
        // Called after setting SelectedValue; it also re-applies the saved resolution, which
        // raises a click on a resolution button.
        CameraDropDownValues();

        
        // Picks the disconnected image by the first two letters of the culture name, so "en-US"
        // loads DisconnectedCameraImage_en.png.
        CameraDisconnectedImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri($"/Assets/DisconnectedCameraImage_{CultureInfo.CurrentCulture.Name.AsSpan(0, 2)}.png", UriKind.Relative));
        
        
        
        _timer.Tick += Timer_Tick;

        // The first heartbeat runs one second after construction. Each tick then replaces the
        // interval with _heartBeatInterval.
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.Start();

        // Stops an active recording when the window closes, so ffmpeg receives its quit key and
        // finishes the file.
        Application.Current.MainWindow.Closed += MainWindow_Closed;
    }

    /// <summary>
    /// Any resize of the video area re-centres the 16:9 panel and moves the grid lines with it.
    /// </summary>
    private void VideoView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        CenterPointOfVideoView();
        SetGridPanelLines();
    }

    /// <summary>
    /// Raises Click instead of setting state directly, so the button colours, the saved setting and
    /// the bitrate request all come from one handler. Any value other than the Standard name
    /// selects High.
    /// </summary>
    private void SetResolutionAsPerConfiguration(string resolution)
    {
        if (resolution == CameraResolutions.Standard.ToString())
        {
            Standard.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        else
        {
            High.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }

    private void CameraDropDownValues()
    {
        var configuration = _settings.GetUserConfiguration();
        // Lists every CameraNameEnum value in declaration order. When the DE1270 option is
        // disabled, the last value in that order is removed.
        var list = new ArrayList(Enum.GetValues(typeof(CameraNameEnum)));
        if (configuration.IsDE1270Enabled == false)
            list.RemoveAt((list.Count)-1);
        CameraChangeDropDown.ItemsSource = list;
        // Raising High here can show the screen-width dialog at start-up if the screen is too
        // narrow.
        SetResolutionAsPerConfiguration(configuration.Resolution);

    }

    private void MainWindow_Closed(object sender, EventArgs e)
    {
        if (_recording)
        {
            StopVideoRecording();
        }
    }

    private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
    }

    /// <summary>
    /// When the view is reloaded after playback has ended, playback starts again.
    /// </summary>
    private void VideoView_Loaded(object sender, RoutedEventArgs e)
    {
        if (VideoView.MediaPlayer?.State == LibVLCSharp.Shared.VLCState.Ended)
            VideoView.MediaPlayer?.Play();
    }

    /// <summary>
    /// Runs for each frame the MJPEG decoder delivers. The first frame also hides the loading
    /// overlay.
    /// </summary>
    public async void MotionJpegDecoder_FrameReady(object sender, FrameReadyEventArgs e)
    {
        using var ms = new MemoryStream(e.FrameBuffer);

        if (viewModel.ScreenLoader == Visibility.Visible)
        {
            viewModel.ScreenLoader = Visibility.Collapsed;
        }

        // Rewinds so the decoder reads the whole JPEG from its first byte.
        ms.Seek(0, SeekOrigin.Begin);
        var image = new System.Windows.Media.Imaging.BitmapImage();
        image.BeginInit();
        // OnLoad decodes the image fully inside EndInit. That lets the MemoryStream be disposed
        // when the method returns without blanking the image.
        image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
        image.StreamSource = ms;
        image.EndInit();
        imgMjpeg.Source = image;
    }

    /// <summary>
    /// Fits a 16:9 box inside VideoView and centres CameraGridPanel on it. Example: 1000×500 gives
    /// ratio 2 ≥ 16/9, so the box is 888.9×500 and the offsets are 55.6 and 0.
    /// </summary>
    private void CenterPointOfVideoView()
    {
        var ratio = (VideoView.ActualWidth) / (VideoView.ActualHeight);
        double newVideoWidth = 0;
        double newVideoHeight = 0;
        // The two checks split on exactly 16/9. A NaN ratio, from a zero-sized view, matches
        // neither, so the box stays 0×0.
        if (ratio >= 1.7777777777777777)
        {
            newVideoWidth = (((VideoView.ActualHeight) * 16) / 9);
            newVideoHeight = (VideoView.ActualHeight);
        }

        if (ratio < 1.7777777777777777)
        {
            newVideoHeight = ((VideoView.ActualWidth) * 9) / 16;
            newVideoWidth = (VideoView.ActualWidth);
        }

        // Once VLC has been given a non-zero scale, the panel follows the scaled video instead of
        // the 16:9 box.
        if (_vlcScale != 0)
        {
            // Uses the first media track's size times the absolute scale. With no media the size
            // falls back to 0.
            CameraGridPanel.Width = VideoView.MediaPlayer?.Media?.Tracks[0].Data.Video.Width * Math.Abs(_vlcScale) ?? 0;
            CameraGridPanel.Height = VideoView.MediaPlayer?.Media?.Tracks[0].Data.Video.Height * Math.Abs(_vlcScale) ?? 0;
            // VLC sizes are in device pixels, so dividing by DpiScaleX gives WPF units. For
            // example, a 1280-wide track at scale 0.5 and DPI scale 1.25 gives 512.
            var sf = 1 / _dpiScale.DpiScaleX;
            CameraGridPanel.Width = CameraGridPanel.Width * sf;
            CameraGridPanel.Height = CameraGridPanel.Height * sf;
        }
        else
        {
            CameraGridPanel.Width = newVideoWidth;
            CameraGridPanel.Height = newVideoHeight;
        }

        VideoViewOffsetX = ((VideoView.ActualWidth) - CameraGridPanel.Width) / 2;
        VideoViewOffsetY = ((VideoView.ActualHeight) - CameraGridPanel.Height) / 2;

        // Margin is set only when both offsets are real numbers, because a NaN margin is not
        // accepted.
        if (!double.IsNaN(VideoViewOffsetX) && !double.IsNaN(VideoViewOffsetY))
        {
            CameraGridPanel.Margin = new Thickness(VideoViewOffsetX, VideoViewOffsetY, 0, 0);
        }
    }

    private void MainPage_Loaded(object sender, RoutedEventArgs e)
    {
        // Read in Loaded because ActualWidth and ActualHeight are still 0 before layout. The fixed
        // 100 and 80 are subtracted from that size.
        _screenWidth = CamView.ActualWidth - 100;
        _screenHeight = CamView.ActualHeight - 80;
    }

    /// <summary>
    /// Opens the settings pane by widening its column to 300 and swapping the app bar for the
    /// settings grid. SettingCloseBtn_Click reverses this with a width of 80.
    /// </summary>
    private void SettingsButton_Click(object sender, RoutedEventArgs e)
    {
        AppSettingsCD.Width = new GridLength(300);
        ApplicationSettingsGrid.Visibility = Visibility.Visible;
        AppBarGrid.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Row, in a 720-row frame, of the first horizontal guide line. Cameras whose name contains
    /// DE370 get one set of positions and all others another set.
    /// </summary>
    public double TopFirstBorderMarginValue
    {
        get
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE370.ToString()))
            {
                return 110d;
            }
            else
            {
                return 65d;
            }
        }
    }
    
    /// <summary>
    /// Row of the second horizontal guide line, in the same 720-row frame.
    /// </summary>
    public double TopSecondBorderMarginValue
    {
        get
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE370.ToString()))
            {
                return 600d;
            }
            else
            {
                return 660d;
            }
        }
    }
    
    /// <summary>
    /// Column, in a 1280-column frame, of the first vertical guide line.
    /// </summary>
    public double LeftFirstBorderMarginValue
    {
        get
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE370.ToString()))
            {
                return 410d;
            }
            else
            {
                return 340d;
            }
        }
    }
    /// <summary>
    /// Column of the second vertical guide line, in the same 1280-column frame.
    /// </summary>
    public double LeftSecondBorderMarginValue
    {
        get
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE370.ToString()))
            {
                return 915d;
            }
            else
            {
                return 955d;
            }
        }
    } 

    private void SettingCloseBtn_Click(object sender, RoutedEventArgs e)
    {
        AppSettingsCD.Width = new GridLength(80);
        ApplicationSettingsGrid.Visibility = Visibility.Collapsed;
        AppBarGrid.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Each click advances zoom by one step up to MaxZoomValue. DE1270 cameras enlarge the image
    /// grid; the others go through VLC scale, reset or crop depending on the sign of _zoomFactor.
    /// </summary>
    private void ZoomIn_Click(object sender, RoutedEventArgs e)
    {
        if (_zoomValue < AppConstants.MaxZoomValue)
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString()))
            {
                // Width is NaN while the grid sizes itself. Double.Equals treats NaN as equal to
                // NaN, so this detects auto size and fixes it to the rendered size before scaling.
                if (MJPEGMediaGrid.Width.Equals(double.NaN))
                {
                    MJPEGMediaGrid.Width = MJPEGMediaGrid.ActualWidth;
                    MJPEGMediaGrid.Height = MJPEGMediaGrid.ActualHeight;
                }

                // Grows 5% of the current size per click, so repeated steps compound: 100 becomes
                // 105, then 110.25.
                MJPEGMediaGrid.Width = MJPEGMediaGrid.Width + (MJPEGMediaGrid.Width * .05);
                MJPEGMediaGrid.Height = MJPEGMediaGrid.Height + (MJPEGMediaGrid.Height * .05);
            }
            else
            {
                _zoomFactor = (float)Math.Round(_zoomFactor + 0.05f, 2);
                // Runs before _zoomValue is advanced, so it sees the value the step is about to
                // reach and can snap the factor to exactly 0 at 100.
                HandlingZoomFactorValueAccordingZoomValue();
                // Still zoomed out: the VLC scale is computed for the next percentage, (_zoomValue
                // + 5) / 100.
                if (_zoomFactor < 0)
                {
                    var vlcScaleValue =
                        GetVlcScaleValue(_videoContainerWidth, _videoContainerHeight, _vidWidth, _vidHeight,
                            (_zoomValue + 5.00f) / 100);
                    SetVlcScaleValue(vlcScaleValue);
                    ApplyScaleTransformation();
                }
                else if (_zoomFactor == 0)
                {
                    // Scale 0 tells VLC to fit the frame to the window, and _vlcScale 0 makes the
                    // panel go back to the 16:9 box.
                    SetVlcScaleValue(0);
                    _scaleTransform = 1;
                    ApplyScaleTransformation();
                }
                else
                {
                    // Snaps the factor to the nearest multiple of 0.04. Example: 0.05 / 0.04 =
                    // 1.25 rounds to 1, giving 0.04 and a 1280-wide clip of 1228.
                    _zoomFactor = (float) Math.Round(0.04f * (Math.Round(_zoomFactor / 0.04f)), 2);
                    if (_vidWidth == 0 && _vidHeight == 0)
                    {
                        VideoView.MediaPlayer.Size(0, ref _vidWidth, ref _vidHeight);
                    }
                    // A factor of 1 would leave a zero-width clip. The step is undone and the
                    // method returns before _zoomValue changes.
                    if (_vidWidth - (_vidWidth * _zoomFactor) == 0)
                    {
                        _zoomFactor = (float)Math.Round(_zoomFactor - 0.05f, 2);
                        return;
                    }

                    // The clip keeps its origin at 0,0 here; ApplyCrop then replaces the origin
                    // with the current scroll values.
                    _clipRect = new Rectangle(0, 0, (int) (_vidWidth - (_vidWidth * _zoomFactor)),
                        (int) (_vidHeight - (_vidHeight * _zoomFactor)));
                    _scaleTransform += 0.05f;
                    ApplyScaleTransformation();
                    ApplyCrop();
                }
            }

            // Reached by every branch that does not return early, so the percent and the
            // scrollbars stay in step with the factor.
            _zoomValue += AppConstants.ZoomDifferenceValue;
            AdjustScrollBar();
        }
    }

    /// <summary>
    /// Mirrors ZoomIn_Click down to MinZoomValue. Above 100 it shrinks the crop, and at or below
    /// 100 it lets VLC scale the frame down.
    /// </summary>
    private void ZoomOut_Click(object sender, RoutedEventArgs e)
    {
        if (_zoomValue > AppConstants.MinZoomValue)
        {
            if (viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString()))
            {
                if (MJPEGMediaGrid.Width.Equals(double.NaN))
                {
                    MJPEGMediaGrid.Width = MJPEGMediaGrid.ActualWidth;
                    MJPEGMediaGrid.Height = MJPEGMediaGrid.ActualHeight;
                }

                MJPEGMediaGrid.Width = MJPEGMediaGrid.Width - (MJPEGMediaGrid.Width * .05);
                MJPEGMediaGrid.Height = MJPEGMediaGrid.Height - (MJPEGMediaGrid.Height * .05);
            }
            else
            {
                // Reaching 50 forces the factor to -0.5, so it equals the percentage below 100
                // even if earlier rounding drifted.
                _zoomFactor = (float) Math.Round(_zoomFactor - 0.05f, 2);
                if ((_zoomValue - 5) == 50)
                {
                    _zoomFactor = -0.5f;
                }

                if (_vidWidth == 0 && _vidHeight == 0)
                {
                    VideoView.MediaPlayer.Size(0, ref _vidWidth, ref _vidHeight);
                }

                // Tests the value before it is reduced. For example, from 105 the factor 0.04
                // minus 0.05 is -0.01, which snaps to 0, so the full frame is shown.
                if (_zoomValue > 100)
                {
                    _zoomFactor = (float) Math.Round(0.04f * (Math.Round(_zoomFactor / 0.04f)), 2);
                    if (_zoomFactor == 0)
                    {
                        _clipRect = new Rectangle(0, 0, (int) _vidWidth, (int) _vidHeight);
                        ApplyScaleTransformation();
                    }
                    else
                    {
                        _clipRect = new Rectangle(0, 0, (int) (_vidWidth - (_vidWidth * _zoomFactor)),
                            (int) (_vidHeight - (_vidHeight * _zoomFactor)));
                        ApplyScaleTransformation();
                    }

                    ApplyCrop();
                }
                else
                {
                    // The container size is refreshed here so the scale fits the player grid as it
                    // is laid out now.
                    _videoContainerWidth = (int) VlcPlayerGrid.ActualWidth;
                    _videoContainerHeight = (int) VlcPlayerGrid.ActualHeight;
                    var vlcScaleValue = GetVlcScaleValue(_videoContainerWidth, _videoContainerHeight, _vidWidth,
                        _vidHeight, (_zoomValue - 5.00f) / 100);
                    SetVlcScaleValue(vlcScaleValue);
                    // The page scroller is centred so the smaller video stays in the middle of the
                    // view.
                    SetScrollViewerScrollBarsToCenter();
                    ApplyScaleTransformation();
                }
            }

            _zoomValue -= AppConstants.ZoomDifferenceValue;
            AdjustScrollBar();
        }
    }

    /// <summary>
    /// Keeps _vlcScale in step with the player, because CenterPointOfVideoView reads the field
    /// rather than the player.
    /// </summary>
    private void SetVlcScaleValue(float value)
    {
        VideoView.MediaPlayer.Scale = value;
        _vlcScale = value;
    }

    /// <summary>
    /// After a crop change, updates the scrollbar maxima from how much of the video is cropped
    /// away, recomputes the magnification, then re-centres the panel and redraws the lines.
    /// </summary>
    private void ApplyScaleTransformation()
    {
        HorizontalScroll.Maximum = (_vidHeight - _clipRect.Height);
        VerticalScroll.Maximum = (_vidWidth - _clipRect.Width);

        // Example: 1280 / 1228 ≈ 1.042. This is the scaleFactor the grid line methods use while
        // zoomed in.
        scaleFactor = _vidWidth / (float) _clipRect.Width;
        CenterPointOfVideoView();
        SetGridPanelLines();
    }

    /// <summary>
    /// Re-applies the zoom stored in the view model, for example after reconnecting or a reset. For
    /// DE1270 names only the fields are updated.
    /// </summary>
    private void SetZoom()
    {
        _zoomValue = viewModel._zoomValue;
        // Example: 150 gives 0.5 and 80 gives -0.2.
        _zoomFactor = ((float) _zoomValue - 100) / 100;
        if (_zoomValue > 100 && VlcPlayerGrid.Visibility == Visibility.Visible)
        {
            // While the VLC grid is showing, the factor is floored to the 0.04 grid. For example,
            // 0.5 / 0.04 = 12.5 floors to 12, giving 0.48.
            _zoomFactor = (float) Math.Round(0.04f * (Math.Floor(((float) _zoomValue - 100) / 100 / 0.04f)), 2);
        }
        if (viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString()) == false)
        {

            if (_zoomFactor < 0)
            {
                if (_vidWidth == 0 && _vidHeight == 0)
                {
                    VideoView.MediaPlayer.Size(0, ref _vidWidth, ref _vidHeight);
                }

                // Zoomed out: scale the frame to fit the container at the stored percentage, for
                // example 80 gives 0.8.
                var vlcScaleValue = GetVlcScaleValue(_videoContainerWidth, _videoContainerHeight, _vidWidth, _vidHeight,
                    (float) _zoomValue / 100);
                SetVlcScaleValue(vlcScaleValue);
            }
            else if (_zoomFactor == 0)
            {
                SetVlcScaleValue(0);
                // At no zoom the clip goes back to the full standard-resolution frame.
                _clipRect = new Rectangle(0, 0, ResolutionConstants.StandardResolutionWidth, ResolutionConstants.StandardResolutionHeight);
                ApplyCrop();
            }
            else
            {
                if (_vidWidth == 0 && _vidHeight == 0)
                {
                    VideoView.MediaPlayer.Size(0, ref _vidWidth, ref _vidHeight);
                }

                // Same zero-width guard as ZoomIn_Click: the factor is stepped back and nothing
                // else changes.
                if (_vidWidth - (_vidWidth * _zoomFactor) == 0)
                {
                    _zoomFactor = (float)Math.Round(_zoomFactor - 0.05f, 2);
                    return;
                }

                _clipRect = new Rectangle(0, 0, (int) (_vidWidth - (_vidWidth * _zoomFactor)),
                    (int) (_vidHeight - (_vidHeight * _zoomFactor)));
                ApplyCrop();
            }

            AdjustScrollBar();
        }
    }

    /// <summary>
    /// The crop position comes from the scrollbars: the horizontal bar sets X and the vertical bar Y.
    /// </summary>
    private void ApplyCrop()
    {
        _clipRect.X = _horizontalScrollValue;
        _clipRect.Y = _verticalScrollValue;
        // The geometry is built from the clip's far corner and its origin. For example, a 1228×690
        // clip at 20,10 gives "1248x700+20+10".
        VideoView.MediaPlayer.CropGeometry =
            $"{_clipRect.Width + _clipRect.X}x{_clipRect.Height + _clipRect.Y}+{_clipRect.X}+{_clipRect.Y}";
    }

    /// <summary>
    /// Returns the smaller of the width and height ratios, so the scaled video fits both ways.
    /// Example: container 960×540, video 1280×720, zoom 0.8 gives min(0.6, 0.6) = 0.6.
    /// </summary>
    private float GetVlcScaleValue(float containerWidth, float containerHeight, float videoWidth, float videoHeight,
        float zoomFactor)
    {
        var scaleWidth = containerWidth * zoomFactor;
        var scaleHeight = containerHeight * zoomFactor;
        return Math.Min(scaleWidth / videoWidth, scaleHeight / videoHeight);
    }

    /// <summary>
    /// Re-reads the video size each time, sets both scrollbar ranges to the cropped-away size, and
    /// shows the bars only above 100 percent.
    /// </summary>
    private void AdjustScrollBar()
    {
        if (VideoView.MediaPlayer != null)
        {
            VideoView.MediaPlayer.Size(0, ref _vidWidth, ref _vidHeight);
            VerticalScroll.Maximum = _vidHeight - (int) _clipRect.Height;
            HorizontalScroll.Maximum = _vidWidth - _clipRect.Width;
            if (_zoomValue > 100)
            {
                VerticalScroll.Visibility = Visibility.Visible;
                HorizontalScroll.Visibility = Visibility.Visible;
            }
            else
            {
                VerticalScroll.Visibility = Visibility.Collapsed;
                HorizontalScroll.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Called before _zoomValue is advanced, so _zoomValue + 5 is the value the step lands on. At
    /// 100 the factor becomes 0, and at 200 it is set to 0.81.
    /// </summary>
    private void HandlingZoomFactorValueAccordingZoomValue()
    {
        if (_zoomValue + 5 == 100)
        {
            _zoomFactor = 0;
        }

        else if (_zoomValue + 5 == 200)
        {
            _zoomFactor = +0.81f;
        }
    }

    /// <summary>
    /// Scrolls the page scroller to the middle of both of its scrollable ranges.
    /// </summary>
    private void SetScrollViewerScrollBarsToCenter()
    {
        var scrollHeight = (CamView.ScrollableHeight) / 2;
        var scrollWidth = ((CamView.ScrollableWidth) / 2);

        CamView.ScrollToVerticalOffset(scrollHeight);
        CamView.ScrollToHorizontalOffset(scrollWidth);
    }

    /// <summary>
    /// Moving the vertical bar changes the crop's Y origin, then redraws the crop and the lines.
    /// Nothing happens before a player exists.
    /// </summary>
    private void VerticalScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (VideoView.MediaPlayer == null)
        {
            return;
        }

        _verticalScrollValue = (int) e.NewValue;
        ApplyCrop();
        SetGridPanelLines();
    }

    /// <summary>
    /// Moving the horizontal bar changes the crop's X origin, the same way as the vertical bar.
    /// </summary>
    private void HorizontalScroll_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        if (VideoView.MediaPlayer == null)
        {
            return;
        }

        _horizontalScrollValue = (int) e.NewValue;
        ApplyCrop();
        SetGridPanelLines();
    }

    /// <summary>
    /// Highlights Standard and saves the choice before awaiting the bitrate call, so the UI updates
    /// even if the camera is slow to answer.
    /// </summary>
    private async void StandardResolutionButton_Click(object sender, RoutedEventArgs e)
    {
        Standard.Background = System.Windows.Media.Brushes.White;
        Standard.Foreground = System.Windows.Media.Brushes.Black;
        High.Background = System.Windows.Media.Brushes.Black;
        High.Foreground = System.Windows.Media.Brushes.White;
        viewModel._resolution  = CameraResolutions.Standard.ToString();
        _settings.SaveUserConfiguration(nameof(UserConfiguration.Resolution), viewModel._resolution);
       await _connectivity.SetStreamLiveViewBitRate((int) CameraLiveViewBitRate.Standard);
    }

    private async void HighResolutionButton_Click(object sender, RoutedEventArgs e)
    {
        GetScalingFactor();
        // High resolution is refused with an information dialog when the screen is narrower than
        // the high-resolution width. Nothing is saved or sent in that case.
        if (_screenWidthWrtDpi < ResolutionConstants.HighResolutionWidth)
        { 
            var window = new GenericDialogWindow(AppResources.Information,AppResources.ResolutionInformation);
            window.ShowDialog(); 
            return;
        }

        High.Background = System.Windows.Media.Brushes.White;
        High.Foreground = System.Windows.Media.Brushes.Black;
        Standard.Background = System.Windows.Media.Brushes.Black;
        Standard.Foreground = System.Windows.Media.Brushes.White;
        viewModel._resolution = CameraResolutions.High.ToString();
        _settings.SaveUserConfiguration(nameof(UserConfiguration.Resolution), viewModel._resolution);
        // If the settings pane is open, it is kept at its open width of 300.
        if (viewModel.AppSettingsToggle == Visibility.Visible)
        {
            if (AppSettingsCD.Width != new GridLength(300))
                AppSettingsCD.Width = new GridLength(300);
        }

        await _connectivity.SetStreamLiveViewBitRate((int) CameraLiveViewBitRate.High);
    }

    private void CameraChangeDropDown_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        // An active recording is stopped first, because its capture rectangle belongs to the view
        // being replaced.
        if(_recording)
            StopVideoRecording();
        Trace.WriteLine(e);
        viewModel._isMediaGridInitiated = false;
        VideoView?.MediaPlayer?.Stop();
        // Takes the newly selected item as the camera name. Every later DE1270, DE370 or DE337T
        // check reads this string.
        viewModel.CameraName = e.AddedItems[0].ToString();
        // Resets the grid switch to off, in step with the grid being hidden for the new camera.
        GridSwitch.IsChecked = false;
        GridSwitch.Content = AppResources.Off;
        GridSwitch.Foreground = System.Windows.Media.Brushes.White;
        GridSwitch.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(32, 34, 34));
        
        
        // DE1270 starts the MJPEG decoder and never shows scrollbars. Other cameras hide the MJPEG
        // disconnected screen.
        if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
        {
             InitializeMotionJpegDecoder();
             VerticalScroll.Visibility = Visibility.Collapsed;
             HorizontalScroll.Visibility = Visibility.Collapsed;
        }
        else
        {
             CameraDisconnectedScreenGridMJpeg.Visibility = Visibility.Collapsed;
        }
        viewModel.InitializeCameraElementGrid();
        _isMediaGridInitiated = true;
    }
    

    private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
        // The slider runs opposite to the camera scale: BrightnessMaxValue - (v + 1) + 1 equals
        // BrightnessMaxValue - v, so slider 0 sends the maximum. The fraction is truncated.
        int value = (int) (e.NewValue + 1);
        int camBrightnessScale = AppConstants.BrightnessMaxValue - value + 1;
        _connectivity.SetCameraBrightness(camBrightnessScale);
    }

    /// <summary>
    /// Shows the license window modally.
    /// </summary>
    private void TermmsNConditionButton_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new LicenseWindow();
        dialog.ShowDialog();
    }

    /// <summary>
    /// Hides the timer overlay for the current display path. If ffmpeg is still running, it sends
    /// ffmpeg's quit key so the MP4 is finished, and blocks until the process exits.
    /// </summary>
    private void StopVideoRecording()
    {
        viewModel.StopTimer();
        _recording = false;
        if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
        {
            MJpegTimeElapsedGrid.Visibility = Visibility.Collapsed;
        }
        else
        {
             VlcTimeElapsedGrid.Visibility = Visibility.Collapsed;            
        }
        if (!_ffMpegProcess.HasExited)
        {
            // Standard input was redirected when the process started, which is what makes this
            // write possible.
            _ffMpegProcess.StandardInput.Write("q");
            _ffMpegProcess.WaitForExit();
        }

        VideoButton.Background = System.Windows.Media.Brushes.Transparent;
    }

    /// <summary>
    /// Toggles recording. A second click stops it; otherwise the on-screen rectangle of the video
    /// is captured with ffmpeg into the save folder.
    /// </summary>
    private void VideoButton_Click(object sender, RoutedEventArgs e)
    {
        if (_recording)
        {
            StopVideoRecording();
            return;
        }
        _recording = true;
        VideoButton.Background = System.Windows.Media.Brushes.IndianRed;
        
        if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
        {
            MJpegTimeElapsedGrid.Visibility = Visibility.Visible;
        }
        else
        {
            VlcTimeElapsedGrid.Visibility = Visibility.Visible;
        }
        
        viewModel.StartTimer();
        
        // The capture position is taken relative to the top-left of the virtual desktop, which
        // spans all monitors.
        var mainWindowPosition = new Point(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop);
        var scalingFactor = GetScalingFactor();
        Point point;
        int videoWidth, videoHeight;
        
        // DE1270 records the image grid; other cameras record the VLC view. Sizes are scaled from
        // WPF units to device pixels.
        if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
        {
            point = MediaPlacingGrid.PointToScreen(new Point(0, 0));
            videoWidth = (int) (MediaPlacingGrid.ActualWidth * scalingFactor);
            videoHeight = (int) (MediaPlacingGrid.ActualHeight * scalingFactor);
        }
        else
        {
            point = VideoView.PointToScreen(new Point(0, 0));
            videoWidth = (int) (VideoView.ActualWidth * scalingFactor);
            videoHeight = (int) (VideoView.ActualHeight * scalingFactor);
        }
        
        var relativeVideoPositionX = point.X - mainWindowPosition.X;
        var relativeVideoPositionY = point.Y - mainWindowPosition.Y;
        // The H.264 encoder with yuv420p needs even dimensions, so odd sizes are rounded up by
        // one; for example, 1001 becomes 1002.
        videoWidth = videoWidth % 2 == 0 ? videoWidth : videoWidth + 1;
        videoHeight = videoHeight % 2 == 0 ? videoHeight : videoHeight + 1;
        var x = relativeVideoPositionX * scalingFactor;
        var y = relativeVideoPositionY * scalingFactor;
        // Creates the save folder if needed before the file name is built inside it.
        CheckFolderAvailability();
        var fileName = $"{viewModel.FileSavingFolder}\\{AppConstants.VideoCaptureNamePrefix}{DateTime.Now.ToString(DateTimeConstants.DateTimeFormat)}.{VideoRecordingFormats.Mp4}";
        // Grabs the desktop region at 30 fps and encodes it with libx264. -y lets an existing file
        // of the same name be overwritten.
        var param = $"-f gdigrab -framerate 30 -video_size {videoWidth}x{videoHeight} -offset_x {(int) x} -offset_y {(int) y} -loglevel quiet -i desktop -c:v libx264 -crf 15 -preset ultrafast -tune zerolatency -pix_fmt yuv420p -b:v 4M \"{fileName}\" -y";
        // Any process object from a previous recording is disposed before a new one is created.
        _ffMpegProcess?.Dispose();
        _ffMpegProcess = new Process();
        _ffMpegProcess.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "Assets\\ffmpeg.exe";
        _ffMpegProcess.StartInfo.Arguments = param;
        _ffMpegProcess.StartInfo.UseShellExecute = false;
        // Input is redirected so StopVideoRecording can send "q". The window is hidden and the
        // shell is not used.
        _ffMpegProcess.StartInfo.RedirectStandardInput = true;
        _ffMpegProcess.StartInfo.RedirectStandardOutput = true;
        _ffMpegProcess.StartInfo.RedirectStandardError = true;
        _ffMpegProcess.StartInfo.StandardOutputEncoding = Encoding.UTF8;
        _ffMpegProcess.StartInfo.StandardErrorEncoding = Encoding.UTF8;
        _ffMpegProcess.StartInfo.CreateNoWindow = true;
        _ffMpegProcess.Start();
    }

    /// <summary>
    /// Restores defaults: brightness from the camera's settings, zoom, save folder, grid off,
    /// Standard resolution, and persisted flags including IsDE1270Enabled false.
    /// </summary>
    private void ResetToDefaultButton_Click(object sender, RoutedEventArgs e)
    {
        var configuration = _settings.GetSelectedCameraSettings(viewModel.CameraName);

        viewModel.ShowGrid = false;
        viewModel._zoomValue = AppConstants.DefaultZoomValue;
        viewModel.FileSavingFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), AppConstants.PictureLibraryCustomFolder);
        _zoomValue = AppConstants.DefaultZoomValue;
        _settings.SaveUserConfiguration(nameof(viewModel.LastStoredThumbnail), null);
        _settings.SaveUserConfiguration(nameof(UserConfiguration.ZoomLevel), _zoomValue);
        _settings.SaveUserConfiguration(nameof(UserConfiguration.IsFirstTime), true);
        // Only the saved setting changes here; the camera list already shown is not rebuilt.
        _settings.SaveUserConfiguration(nameof(UserConfiguration.IsDE1270Enabled), false);
        BrightnessSlider.Value = configuration.Brightness; 
        // Raising the click reuses the Standard handler, which persists the resolution and sends
        // the bitrate.
        Standard.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        GridSwitch.Content = AppResources.Off;
        GridSwitch.Foreground = System.Windows.Media.Brushes.White;
        GridSwitch.Background = System.Windows.Media.Brushes.Transparent;
        AppSettingsCD.Width = new GridLength(300);
        viewModel.OnPropertyChanged(nameof(viewModel.ZoomPercent));
        viewModel.OnPropertyChanged(nameof(viewModel.LastStoredThumbnail));
        // Runs last, so the restored default zoom is applied to the display after every field has
        // been reset.
        SetZoom();
    }

    /// <summary>
    /// IsChecked is toggled by the switch itself before this runs. Turning it on re-centres the
    /// panel first so the lines use current offsets.
    /// </summary>
    private void GridSwitch_Click(object sender, RoutedEventArgs e)
    {
        if (GridSwitch.IsChecked == true)
        {
            viewModel.ShowGrid = true;
            GridSwitch.Content = AppResources.On;
            GridSwitch.Background = System.Windows.Media.Brushes.White;
            GridSwitch.Foreground = System.Windows.Media.Brushes.Red;
            CenterPointOfVideoView();
            SetGridPanelLines();
        }
        else
        {
            GridSwitch.IsChecked = false;
            viewModel.ShowGrid = false;
            GridSwitch.Content = AppResources.Off;
            GridSwitch.Foreground = System.Windows.Media.Brushes.White;
            GridSwitch.Background = System.Windows.Media.Brushes.Transparent;
        }
    }

    /// <summary>
    /// The lines are only repositioned while the grid is shown; otherwise they keep their old
    /// positions.
    /// </summary>
    private void SetGridPanelLines()
    {
        if (viewModel.ShowGrid)
        {
            TopFirstBorderMargin();
            TopSecondBorderMargin();
            LeftFirstBorderMargin();
            LeftSecondBorderMargin();
        }
    }

    /// <summary>
    /// The heartbeat is awaited before the interval is updated, so a change made by CheckHeartBeat
    /// applies from the next tick.
    /// </summary>
    private async void Timer_Tick(object sender, object e)
    {
        await CheckHeartBeat();        
        _timer.Interval = _heartBeatInterval;
    }

    /// <summary>
    /// Replaces any running MJPEG decoder with a new one for the stream link, then restores a
    /// non-default saved zoom.
    /// </summary>
    private void InitializeMotionJpegDecoder()
    {
        // A decoder left from an earlier connection is stopped and let go before the new one.
        if (_mJpegDecoder != null)
        {
            // Detaching first stops frames or errors from the old decoder reaching the page once
            // the new one is running.
            _mJpegDecoder.FrameReady -= MotionJpegDecoder_FrameReady;
            _mJpegDecoder.Error -= _mJpegDecoder_Error;
            _mJpegDecoder.StopStream();
        }
        _mJpegDecoder = new MjpegDecoder();
        // The MJPEG stream is read from port 8192 on the camera's address (CAMERA_HOST when set).
        _mJpegDecoder.ParseStream(new Uri(AppConstants.MotionJpegStreamLink));
        _mJpegDecoder.FrameReady += MotionJpegDecoder_FrameReady;
        _mJpegDecoder.Error += _mJpegDecoder_Error;
        _mJpegDecoderInitiated = true;
        if (viewModel._zoomValue != AppConstants.DefaultZoomValue)
        {
            SetZoom();
        }
    }

    /// <summary>
    /// Logs the error and stops the stream. Clearing both flags lets the next good heartbeat put
    /// the camera in photo mode and start a new decoder.
    /// </summary>
    private void _mJpegDecoder_Error(object sender, ErrorEventArgs e)
    {
        _log.Error("Method:_mJpegDecoder_Error - Message: " + e.Message);
        viewModel._isMediaGridInitiated = false;
        viewModel._isPhotoMode = false;
        _mJpegDecoder.StopStream();
    }

    /// <summary>
    /// Polls the camera once. Status -1 is treated as disconnected, 200 as connected, and any other
    /// status changes nothing.
    /// </summary>
    async Task CheckHeartBeat()
    {
        var status = -1;
        // The standard timeout is used only after more than two good heartbeats in a row, once the
        // connection has settled.
        var useStandardTimeout = _heartBeatCounter > 2;
         _log.Info("Checking heartbeat status...");
         status = await _connectivity.CheckHeartBeat(useStandardTimeout);
        if (status != -1)
        {
            if (status == 200)
            {
                _heartBeatCounter = _heartBeatCounter + 1;
                // A DE1270 camera that is not yet in photo mode, with no media grid, is put in
                // photo mode and gets a new decoder.
                if (viewModel._isPhotoMode == false &&
                    viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString()) &&
                    !viewModel._isMediaGridInitiated)
                {
                    viewModel.SetCameraToPhotoMode();
                    InitializeMotionJpegDecoder();
                }
                else if(viewModel.ToggleSwitchGridVisibility == Visibility.Collapsed)
                {
                    // Otherwise, DE370 and DE337T cameras have their toggle-switch grid revealed
                    // once it is found hidden.
                    if (viewModel.CameraName.Contains(CameraModelEnum.DE370.ToString())  ||
                        viewModel.CameraName.Contains(CameraModelEnum.DE337T.ToString()))
                    {
                        viewModel.ToggleSwitchGridVisibility = Visibility.Visible;
                        viewModel.OnPropertyChanged(nameof(viewModel.ToggleSwitchGridVisibility));
                    }
                }
                    
                // From the third success in a row, the connection is treated as settled.
                if (_heartBeatCounter > 2)
                {
                    _heartBeatInterval = TimeSpan.FromSeconds(AppConstants.StandardHeartBeatIntervalInSeconds);
                    if (viewModel.ScreenLoader == Visibility.Visible)
                    {
                        // The black backgrounds and the removal of the loader are queued on the
                        // dispatcher, followed by the saved zoom.
                        Application.Current.Dispatcher.BeginInvoke(async () =>
                        {
                            VlcPlayerGrid.Background = System.Windows.Media.Brushes.Black;
                            MediaPlacingGrid.Background = System.Windows.Media.Brushes.Black;
                            CamView.Background = System.Windows.Media.Brushes.Black;
                            await viewModel.SetScreenLoaderToFalse();
                            if (viewModel._zoomValue != AppConstants.DefaultZoomValue)
                            {
                                SetZoom();
                            }
                        });
                    }
                    // The listener is started only while no listener has marked itself as running.
                    if (viewModel._isSocketInitiated == false)
                    {
                        // The listener loops on a blocking socket read, so it is started off the
                        // UI thread.
                        Task.Factory.StartNew(() =>
                        {
                            StartSocketConnection();
                        });
                    }
                }
                // The first success after a disconnect swaps the disconnected screen for the
                // loader. Later successes build the media grid if it is missing.
                if (viewModel.CameraDisconnectedScreen == Visibility.Visible)
                {
                    viewModel.CameraDisconnectedScreen = Visibility.Collapsed;
                    viewModel.ScreenLoader = Visibility.Visible;
                }
                else
                {
                    if (!viewModel._isMediaGridInitiated)
                    {
                        viewModel.InitializeCameraElementGrid();
                        _isMediaGridInitiated = true;
                    }                    
                }

                // The buttons that are disabled while disconnected are enabled again.
                if (viewModel.ButtonDisableWhenCameraDisconnected == false)
                    viewModel.ButtonDisableWhenCameraDisconnected = true;
                
                // Playback that has ended while connected gets its media source set again.
                if(VideoView.IsLoaded && VideoView?.MediaPlayer?.Media?.State == LibVLCSharp.Shared.VLCState.Ended)
                    viewModel.SetSourceForMediaElement();

            }
        }
        else
        {
            // Any failure restarts the success count and switches to the failure polling interval.
            _heartBeatCounter = 0;
            // Recording is stopped, playback is halted, the MJPEG image and pop-ups are cleared,
            // and the socket flag is dropped so a listener is started again after reconnecting.
            _heartBeatInterval = TimeSpan.FromSeconds(AppConstants.FailureHeartBeatIntervalInSeconds);
            if (_recording)
            {
                StopVideoRecording();
            }

            viewModel.CameraConnectionText = CameraStatus.Disconnected.ToString();
            viewModel.ShowGrid = false;
            HorizontalScroll.Visibility = Visibility.Collapsed;
            VerticalScroll.Visibility = Visibility.Collapsed;
            viewModel._isPhotoMode = false;
            VideoView.MediaPlayer?.Stop();
            imgMjpeg.Source = null;
            viewModel._isMediaGridInitiated = false;
            viewModel.ChangeApPasswordPopUpVisibility = Visibility.Collapsed;
            viewModel.ChangeSsidPopup = Visibility.Collapsed;
            viewModel.GenericDialogueBox = Visibility.Collapsed;
            viewModel.NetworkCacheBoxVisibility = Visibility.Collapsed;
            viewModel._isSocketInitiated = false;
            VlcPlayerGrid.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(59, 59, 59));
            MediaPlacingGrid.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(59, 59, 59));
            CamView.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(59, 59, 59));

            // The disconnected screen is shown and the toggle-switch grid hidden only on the first
            // failure, not on each failed poll.
            if (viewModel.CameraDisconnectedScreen == Visibility.Collapsed)
            {
                viewModel.CameraDisconnectedScreen = Visibility.Visible;
                viewModel.ToggleSwitchGridVisibility = Visibility.Collapsed;
           }

            if (viewModel.ButtonDisableWhenCameraDisconnected)
                viewModel.ButtonDisableWhenCameraDisconnected = false;
        }
    }

    /// <summary>
    /// Ctrl+Shift+F opens the SSID window, and Ctrl+Shift+3 opens the network cache window. Only
    /// Ctrl and Shift are masked, so holding Alt as well still matches.
    /// </summary>
    private async void Page_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                    (ModifierKeys.Control | ModifierKeys.Shift))
        {
            var ssidChangeWindow = new SsidChangeWindow();
            ssidChangeWindow.ShowDialog();
            // After an SSID change the player is stopped and a heartbeat is run at once instead of
            // waiting for the timer.
            if (ssidChangeWindow.isChanged)
            {
                try
                {
                    VideoView.MediaPlayer?.Stop();
                    await CheckHeartBeat();
                }
                catch (Exception exception)
                {
                    _log.Error("Method: Page_KeyDown - Message: " + exception.Message);
                }
            }
        }
        else if (e.Key == Key.D3 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
            (ModifierKeys.Control | ModifierKeys.Shift))
        {
            // The window opens with the current caching value, and nothing happens unless the user
            // picks a different one.
            var networkCacheWindow =
                new NetworkCacheWindow(viewModel.NetworkCaching);
            networkCacheWindow.ShowDialog();
            if (viewModel.NetworkCaching != networkCacheWindow.cacheValue)
            {
                try
                {
                    VideoView.MediaPlayer?.Stop();
                    viewModel.NetworkCaching = networkCacheWindow.cacheValue;
                    viewModel.SaveNetworkCaching.Execute(null);
                    // A new RTSP media is created and the player's caching set before Play, so the
                    // new value applies to the restarted stream.
                    var media = new LibVLCSharp.Shared.Media(viewModel.libvlc, new Uri(AppConstants.RtspStreamLink), Array.Empty<string>());
                    VideoView.MediaPlayer.NetworkCaching = (uint)networkCacheWindow.cacheValue;
                    VideoView.MediaPlayer?.Play(media);
                    _log.Info($"Method: NetworkCacheWindow - Message: Network Cache set to {networkCacheWindow.cacheValue}ms");
                }
                catch (Exception exception)
                {
                    _log.Error("Method: NetworkCacheWindow - Message: " + exception.Message);
                }
            }
        }
    }

    /// <summary>
    /// Saves a JPEG to the save folder, then plays the shutter sound, shows the notice and updates
    /// the last thumbnail.
    /// </summary>
    private void SnapShot_Click(object sender, RoutedEventArgs e)
    {
        CheckFolderAvailability();
        Point point;
        Size size;
        var fileName = $"{viewModel.FileSavingFolder}\\{AppConstants.ImageCaptureNamePrefix}{DateTime.Now.ToString(DateTimeConstants.DateTimeFormat)}.{ImageFormats.jpg}";
        uint width, height;
        // The saved resolution sets the snapshot size used on the VLC path.
        if (viewModel._resolution == CameraResolutions.Standard.ToString())
        {
            width = ResolutionConstants.StandardResolutionWidth;
            height = ResolutionConstants.StandardResolutionHeight;
        }
        else
        {
            width = ResolutionConstants.HighResolutionWidth;
            height = ResolutionConstants.HighResolutionHeight;
        }
        // DE1270 copies the image region from the screen. Other cameras ask VLC for a snapshot of
        // the video at the chosen size.
        if (viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString()))
        {
            
            // PointToScreen gives physical pixels, so the sizes are scaled from DPI-independent
            // units to match.
            var scalingFactor = GetScalingFactor();
            point = MotionJpegViewBox.PointToScreen(new Point(0, 0));
            size = new Size((int) (MotionJpegViewBox.ActualWidth * scalingFactor), (int) (MotionJpegViewBox.ActualHeight * scalingFactor));
            // When zoom makes the view box wider than the scroller, the copy is limited to the
            // scroller's size.
            if (MotionJpegViewBox.ActualWidth > CamView.ActualWidth)
            {
                size = new Size((int) (CamView.ActualWidth * scalingFactor), (int) (CamView.ActualHeight * scalingFactor));
            }

            using var screenshot = new Bitmap(size.Width, size.Height);
            using (var g = Graphics.FromImage(screenshot)) 
            {
                // Copies screen pixels starting at the view box's top-left into the bitmap's
                // origin.
                g.CopyFromScreen((int)point.X, (int)point.Y, 0, 0, size);
            }
            screenshot.Save(fileName, ImageFormat.Jpeg);
        }
        else
        {
            viewModel.VlcMediaPlayer.TakeSnapshot(0, fileName, width, height);
        }
        // The sound, notice and thumbnail update follow either capture path.
        PlayCameraShutterSound();
        ImageCaptureNotification();
        viewModel.LastStoredThumbnailString = fileName;
        viewModel.OnPropertyChanged(nameof(viewModel.LastStoredThumbnail));
    }

    private void PlayCameraShutterSound()
    {
        var player = new SoundPlayer(AppContext.BaseDirectory + "/Assets/camera-shutter.wav");
        // Load reads the WAV file synchronously; Play then plays it without blocking.
        player.Load();
        player.Play();
    }

    /// <summary>
    /// Shows the "captured" label for the current display path and hides it again after three
    /// seconds on the UI thread.
    /// </summary>
    private void ImageCaptureNotification()
    {
        if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
        {
            ImageCapturedTextMJpeg.Visibility = Visibility.Visible;
        }
        else
        {
            ImageCapturedTextVLC.Visibility = Visibility.Visible;

        }
        
        // The delay runs on a pool task and only the visibility change goes back to the
        // dispatcher.
        Task.Factory.StartNew(async () =>
        {
            await Task.Delay(3000);
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // The camera name is checked again when the label is hidden, not when it was
                // shown.
                if ((viewModel.CameraName.Contains(CameraModelEnum.DE1270.ToString())))
                {
                    ImageCapturedTextMJpeg.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ImageCapturedTextVLC.Visibility = Visibility.Collapsed;
                }
            });
        });
    }

    /// <summary>
    /// Starts the listener as a pool task so the caller returns at once.
    /// </summary>
    private void StartSocketConnection()
    {
        Task.Factory.StartNew(async () =>
        {
            await InitializeSocketConnection();
        });
    }

    /// <summary>
    /// Connects to the camera's socket and turns each message into a CameraCommand for
    /// ProcessCommand, until an exception ends the loop.
    /// </summary>
    private async Task InitializeSocketConnection()
    {
        try
        {
            // A failed connect throws SocketException before the flag below is set, so the flag
            // stays false and the next settled heartbeat tries again.
            using var client = new TcpClient(AppConstants.BaseUrl, AppConstants.SocketPort);
            // Each Read fills at most 1000 bytes, and the bytes of each Read are parsed as one XML
            // Function document.
            Byte[] data = new Byte[1000];
            viewModel._isSocketInitiated = true;
            NetworkStream stream = client.GetStream();

            // When the peer closes, Read returns 0. The empty text then fails to deserialize with
            // InvalidOperationException, which ends the loop in the catch below.
            while (true)
            {
                var startReceiving = stream.Read(data, 0, data.Length);
                var responseData = Encoding.ASCII.GetString(data, 0, startReceiving);
                var serializer = new XmlSerializer(typeof(Function));
                using TextReader r = new StringReader(responseData);
                var result = (Function) serializer.Deserialize(r);
                Trace.WriteLine($"Received: {result.Status}");
                _log.Info($"Method: {nameof(InitializeSocketConnection)} - Status Received: {result.Status}");
                // Status codes in these ranges carry a brightness level offset from 197920, which
                // is stored on the view model; the status is then reset to 0, which is
                // CameraCommand.BrightnessDecrease, so the slider below follows that level.
                if ((result.Status > (int) CameraCommand.BrightnessIncrease && result.Status < (int) CameraCommand.BrightnessDecreaseHighest) || result.Status > (int) CameraCommand.BrightnessDecreaseLowest)
                {
                    viewModel._brightnessValue = result.Status - (int) CameraCommand.BrightnessDecreaseLowest;
                    Trace.WriteLine($"BRightness decrease button value is  {viewModel._brightnessValue }");
                    result.Status = (int) CameraCommand.BrightnessDecrease;
                }
                // Any status that is not a CameraCommand member reaches ProcessCommand and matches
                // no case.
                await ProcessCommand((CameraCommand) result.Status);
            }
        }
        catch (ArgumentNullException e)
        {
            // Logged only; the flag stays as it was.
            _log.Error(
                $"Method: {nameof(InitializeSocketConnection)} - Error: {nameof(ArgumentNullException)} - Message: {e.Message}");
        }
        catch (SocketException e)
        {
            _log.Error(
                $"Method: {nameof(InitializeSocketConnection)} - Error: {nameof(SocketException)} - Message: {e.Message}");
        }
        catch (Exception e) when (e is IOException || e is InvalidOperationException)
        {
            // A closed or reset socket, or a message the serializer cannot read, ends the listener;
            // the flag is cleared so that the next good heartbeat opens the socket again.
            viewModel._isSocketInitiated = false;
            _log.Error(
                $"Method: {nameof(InitializeSocketConnection)} - Error: {e.GetType().Name} - Message: {e.Message}");
        }
    }

    /// <summary>
    /// Runs the command on the UI thread, since the listener calls from a pool thread. Capture
    /// commands raise the button clicks so the normal handlers run.
    /// </summary>
    private async Task ProcessCommand(CameraCommand command)
    {
#pragma warning disable VSTHRD103
        await Application.Current.Dispatcher.InvokeAsync(() =>
#pragma warning restore VSTHRD103
        {
            // Commands without a case are ignored.
            switch (command)
            {
                case CameraCommand.CaptureImage:
                    SnapShot.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    break;
                case CameraCommand.CaptureVideo:
                    VideoButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    break;
                case CameraCommand.BrightnessIncrease:
                    viewModel.SetBrightness(AppConstants.Increase);
                    break;
                case CameraCommand.BrightnessDecrease:
                    viewModel.SetBrightness(AppConstants.Decrease);
                    break;
            }
        });
    }

    /// <summary>
    /// CreateDirectory does nothing when the folder already exists, so this is called before every
    /// save.
    /// </summary>
    private void CheckFolderAvailability()
    {
        Directory.CreateDirectory(viewModel.FileSavingFolder);
    }

    /// <summary>
    /// Sends a single brightness value when the drag ends, using the same inversion as
    /// BrightnessSlider_ValueChanged, then re-attaches the per-change handler.
    /// </summary>
    private void BrightnessSlider_DragCompleted(object sender, DragCompletedEventArgs e)
    {       
        int value =(int) (BrightnessSlider.Value + 1);
        int camBrightnessScale = AppConstants.BrightnessMaxValue - value + 1;        
        _connectivity.SetCameraBrightness(camBrightnessScale);        
        BrightnessSlider.ValueChanged += BrightnessSlider_ValueChanged;
    }

    /// <summary>
    /// Detaching during a drag stops each intermediate slider value from being sent to the camera.
    /// </summary>
    private void BrightnessSlider_DragStarted(object sender, DragStartedEventArgs e)
    {
        BrightnessSlider.ValueChanged -= BrightnessSlider_ValueChanged;
    }

    /// <summary>
    /// Ratio of the device DPI to CanvasDpi, used to turn WPF sizes into device pixels for capture
    /// and the screen-width check.
    /// </summary>
    private double GetScalingFactor()
    {
       return _dpiX / AppConstants.CanvasDpi;
    }

    /// <summary>
    /// Sets the first horizontal guide line from its fixed row, the panel height, the zoom
    /// magnification and the vertical scroll position. The line spans the panel's full width.
    /// </summary>
    public void TopFirstBorderMargin()
    {
        var marginValue = TopFirstBorderMarginValue;
        double scaleFactorY;
        
        // Zoomed in, the fraction is magnified. With scaleFactor 1.042 on a 540-high panel, row
        // 110 lands at about 86, and a scroll of 20 with a 960/1228 ratio lifts it by about 15.6.
        if (_zoomFactor > 0)
        {
            scaleFactorY = marginValue / 720 * scaleFactor;
        }
        else
        {
            scaleFactorY = marginValue / 720;
        }
        // The line is placed at a fixed pixel row of a 720-row frame, scaled to the panel and
        // zoom, then moved up by the scroll offset. With a DE370 at no zoom on a 540-high panel,
        // the first line sits at 110/720*540 = 82.5 below the top offset.
        TopFirstline.Y1 = TopFirstline.Y2 = CameraGridPanel.Height  * (scaleFactorY) + VideoViewOffsetY - ((CameraGridPanel.Width / _clipRect.Width ) * (float) VerticalScroll.Value);
        TopFirstline.X1 = VideoViewOffsetX;
        TopFirstline.X2 = CameraGridPanel.Width + VideoViewOffsetX;

    }

    /// <summary>
    /// Same as TopFirstBorderMargin for the second row. For a non-DE370 camera at no zoom on a
    /// 540-high panel it lands at 660/720*540 = 495.
    /// </summary>
    public void TopSecondBorderMargin()
    {
        var marginValue = TopSecondBorderMarginValue;
        double scaleFactorY;
        if (_zoomFactor > 0)
        {
            scaleFactorY = marginValue / 720 * scaleFactor;
        }
        else
        {
            scaleFactorY = marginValue / 720;
        }
        // The scroll offset uses the width ratio, as in the first line, so both horizontal lines
        // move together.
        TopSecondline.Y1 = TopSecondline.Y2 = CameraGridPanel.Height * (scaleFactorY) + VideoViewOffsetY - ((CameraGridPanel.Width / _clipRect.Width ) * (float) VerticalScroll.Value);
        TopSecondline.X1 = VideoViewOffsetX;
        TopSecondline.X2 = CameraGridPanel.Width + VideoViewOffsetX;

    }

    /// <summary>
    /// Places the first vertical guide line from its fixed column, the panel width, the zoom
    /// magnification and the horizontal scroll position. It spans the panel's height.
    /// </summary>
    public void LeftFirstBorderMargin()
    {
        var marginValue = LeftFirstBorderMarginValue;
        double scaleFactorX;
        // Zoomed in, the column fraction is multiplied by the same scaleFactor as the rows.
        if (_zoomFactor > 0)
        {
            scaleFactorX = marginValue / 1280 * scaleFactor;
        }
        else
        {
            scaleFactorX = marginValue / 1280;
        }
        
        // Same for columns of a 1280-wide frame. With a DE370 on a 960-wide panel, the first line
        // sits at 410/1280*960 = 307.5 from the left offset.
        LeftFirstline.X1 = LeftFirstline.X2 = CameraGridPanel.Width * (scaleFactorX) + VideoViewOffsetX - ((CameraGridPanel.Width / _clipRect.Width ) * (float) HorizontalScroll.Value);
        LeftFirstline.Y1 = VideoViewOffsetY;
        LeftFirstline.Y2 = CameraGridPanel.Height + VideoViewOffsetY;

    }

    /// <summary>
    /// Same as LeftFirstBorderMargin for the second column. A non-DE370 camera at no zoom on a
    /// 960-wide panel puts it at 955/1280*960 = 716.25.
    /// </summary>
    public void LeftSecondBorderMargin()
    {
        var marginValue = LeftSecondBorderMarginValue;
        double scaleFactorX;
        if (_zoomFactor > 0)
        {
            scaleFactorX = marginValue / 1280 * scaleFactor;
        }
        else
        {
            scaleFactorX = marginValue / 1280;
        }
        
        // Scrolling right by one video pixel moves the line left by panel width over clip width,
        // so it stays on the same video column.
        LeftSecondline.X1 = LeftSecondline.X2 = ( CameraGridPanel.Width * (scaleFactorX) + VideoViewOffsetX - ((CameraGridPanel.Width / _clipRect.Width )  * (float) HorizontalScroll.Value));
        LeftSecondline.Y1 = VideoViewOffsetY;
        LeftSecondline.Y2 = CameraGridPanel.Height + VideoViewOffsetY;
    }
}
