/*
 * Per-user settings persisted as JSON by Settings; the constructor supplies every default.
 */
using DorteRo.Core.Constants;
using DorteRo.Core.Enums;
using System;
using System.IO;

namespace DorteRo.Core.Models
{
    public class UserConfiguration
    {
        public string CameraName { get; set; }
        public string Resolution { get; set; }
        public bool Grid { get; set; }
        public int Brightness { get; set; }
        public string SelectedFolder { get; set; }
        public int ZoomLevel { get; set; }
        public bool IsFirstTime { get; set; }
        public string LastStoredThumbnail { get; set; }
        public int NetworkCaching { get; set; }
        public bool IsDE1270Enabled { get; set; }
        public UserConfiguration()
        {
            // Newtonsoft calls this constructor before filling in properties, so any property
            // absent from the stored JSON keeps the default set here; NetworkCaching starts at
            // 1000 / 4 = 250.
            NetworkCaching = AppConstants.MaxNetworkCacheValue / 4;

            Brightness = AppConstants.DefaultBrightness;

            Grid = false;

            Resolution = nameof(CameraResolutions.Standard);

            ZoomLevel = AppConstants.DefaultZoomValue;

            //Default Path to Picture Library Folder
            SelectedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), AppConstants.PictureLibraryCustomFolder);

            IsFirstTime = true;

            IsDE1270Enabled = false;
        }
    }
}
