/*
 * Chooses the window's first page from stored user settings (the main page for a configured user,
 * onboarding otherwise) and exposes a static setter for switching to the main page later.
 */
using log4net;
using System;
using System.IO;
using System.Windows;
using DorteRo.Core.Services;

namespace NordaVex
{
    public partial class MainWindow : Window
    {
        private static MainWindow instance;
        private readonly Settings _settings = new Settings();
        private static readonly ILog _log;

        static MainWindow()
        {
            _log = LogManager.GetLogger(typeof(MainWindow));
            log4net.Config.XmlConfigurator.Configure(new FileInfo("log4net.config"));

        }
        public MainWindow()
        {
            InitializeComponent();
            // Lets the static NavigatingToMainPage setter reach this window's frame.
            instance = this;
            try
            {
                var settings = _settings.GetUserConfiguration();
                // A null settings object, a first run or an empty camera name each lead to
                // onboarding.
                if (settings != null && settings.IsFirstTime == false && !string.IsNullOrEmpty(settings.CameraName))
                {
                    instance.MainFrame.Navigate(new Views.MainPage());
                }
                else
                {
                    instance.MainFrame.Navigate(new Views.OnBoardingPage());
                }
                _log.Info("Method: MainWindow - Message: Frame Changed to MainPage");
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so construction still completes.
                _log.Error("Method: MainWindow - Message:  " + ex.Message);
            }
        }

        public static bool NavigatingToMainPage
        {
            // The assigned value is ignored, and a MainWindow must already have been constructed.
            set
            {
                instance.MainFrame.Navigate(new Views.MainPage());
            }
        }
    }
}
