/*
 * Lets the user step a network cache value up or down within fixed bounds and hands it back
 * through cacheValue. The buttons change only _value and the text on screen. cacheValue changes
 * only on Save, so closing the window any other way leaves the value it was opened with.
 */
using System;
using System.Windows;
using DorteRo.Core.Constants;

namespace DorteRo.DesktopApplication.Views
{
    public partial class NetworkCacheWindow : Window
    {
        /// <summary>
        /// The value that MainPage applies: the one saved here, else the one it was opened with.
        /// </summary>
        public int cacheValue;
        private int _value;

        public NetworkCacheWindow(int current)
        {
            InitializeComponent();
            cacheValue = current;
            ShowValue(current);
        }

        /// <summary>
        /// Keeps _value and the displayed text in step, since every change goes through here.
        /// </summary>
        private void ShowValue(int value)
        {
            _value = value;
            CacheValue.Text = value.ToString();
        }

        private void Increase_Click(object sender, RoutedEventArgs e)
        {
            ShowValue(Math.Min(_value + AppConstants.NetworkCacheDifference, AppConstants.MaxNetworkCacheValue));
        }

        private void Decrease_Click(object sender, RoutedEventArgs e)
        {
            ShowValue(Math.Max(_value - AppConstants.NetworkCacheDifference, AppConstants.MinNetworkCacheValue));
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            cacheValue = _value;
            Close();
        }
    }
}
