/*
 * View model for an onboarding screen that exposes a PDF viewer's visibility, a camera choice and
 * a first-time flag, and saves the camera and flag choices through a Settings object. Setting
 * CameraName also updates IsCameraSelected, and the commands read and write these properties,
 * which raise change notifications through the base class.
 */
using CommunityToolkit.Mvvm.Input;
using DorteRo.Core.Constants;
using DorteRo.Core.Helpers;
using DorteRo.Core.Models;
using DorteRo.Core.Services;
using NordaVex.Helpers;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Page = DorteRo.Core.Models.Page;

namespace NordaVex.ViewModels
{
    public class OnBoardingViewModel : ViewModelBase
    {
        public System.Collections.ObjectModel.ObservableCollection<Page> PdfPages { get; set; } = new System.Collections.ObjectModel.ObservableCollection<Page>();

        public OnBoardingViewModel()
        {
            OpenPdf();
            InitializeUiControls();
        }

        /// <summary>
        /// Starts true on every construction, whatever was saved before; FirstTimeCheckSet flips it
        /// before saving, so the first toggle stores false.
        /// </summary>
        private bool _firstTimeCheck = true;
        private bool _isCameraSelected;
        private string _cameraName;

        private Visibility _pdfViewerVisibility = Visibility.Hidden;

        /// <summary>
        /// Field initialisers run before the constructor body, so these colours are parsed from
        /// their hex constants before OpenPdf is called.
        /// </summary>
        private readonly Color _appThemePrimaryColor =Helper<ColorHelper>.Instance.GetColorFromHex(ColorConstants.AppThemedRedColorHex);
        private readonly Color _titleBarBackgroundColor = Helper<ColorHelper>.Instance.GetColorFromHex(ColorConstants.TitleBarBackgroundColorHex);
        private readonly Color _whiteColor = Helper<ColorHelper>.Instance.GetColorFromHex(ColorConstants.WhiteColorHex);
        private readonly Color _blackColor= Helper<ColorHelper>.Instance.GetColorFromHex(ColorConstants.UiThemeDarkColorHex);
        private ScrollViewer _mainScrollView;
        private Grid _pdfLayoutGrid;
        /// <summary>
        /// CameraConnectCommand and FirstTimeCheckSet both use this one object for every
        /// configuration read and write.
        /// </summary>
        private readonly Settings _setting = new();

        /// <summary>
        /// Handling Mouse click to not hide the
        /// the pdf viewer when clicked in the layout area
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _pdfLayoutGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Setting this not to invoke the parent mouse click
            e.Handled = true;
        }

        /// <summary>
        /// Subscribed to hide the Pdf
        ///after clicking on the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mainScrollView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs the HidePdf action at once, setting PdfViewerVisibility to Hidden and raising
            // its change notification.
            HidePdf.Execute(null);
        }

        public string CameraName
        {
            get => _cameraName;
            set
            {
                _cameraName = value;
                OnPropertyChanged(nameof(CameraName));
                // Set after CameraName's own notification: null or empty gives false and any other
                // text gives true, so the two notifications arrive in that order.
                IsCameraSelected= !String.IsNullOrEmpty(value); 
            }
        }
        public bool IsCameraSelected
        {
            get => _isCameraSelected;
            set
            {
                _isCameraSelected = value;
                OnPropertyChanged(nameof(IsCameraSelected));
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

        
        /// <summary>
        /// Each command getter builds a new RelayCommand on every read and gives it no CanExecute
        /// condition, so the command can always run.
        /// </summary>
        public ICommand HidePdf
        {
            get { return new RelayCommand(() => PdfViewerVisibility = Visibility.Hidden); }
        }

        public ICommand IsFirstTimeCheck
        {
            get { return new RelayCommand(() => FirstTimeCheckSet()); }
        }

        public ICommand ChangeCamera
        {
            // The command parameter becomes the camera name, so a null or empty parameter clears
            // the selection through the CameraName setter.
            get { return new RelayCommand<string>((cameraname)=> { CameraName=cameraname;}); }
        }
        public ICommand CameraConnectCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Nothing checks for a selection first, so an empty or null name is still
                    // looked up and saved under the "CameraName" key.
                    _setting.GetSelectedCameraSettings(CameraName);
                    _setting.SaveUserConfiguration("CameraName", _cameraName);

                });
            }
        }

        private void FirstTimeCheckSet()
        {
            _firstTimeCheck = !_firstTimeCheck;

            _setting.SaveUserConfiguration("IsFirstTime", _firstTimeCheck);
        }


        /// <summary>
        /// Writes the path of the bundled Pdf to the trace output
        /// </summary>
        public async void OpenPdf()
        {
            // With no await, this async void method runs synchronously inside the constructor and
            // only writes the combined path; PdfViewerVisibility stays Hidden.
            Trace.WriteLine(Path.Combine(AppContext.BaseDirectory, AppConstants.FireFlySlaDocument));
           
         
        }

        private void InitializeUiControls()
        {
        }
    }
}
