/*
 * Stores user settings as JSON in a folder under local application data, and reads camera settings
 * from a JSON file in the installed Assets folder. GetUserConfiguration creates the user file with
 * defaults on first read, and SaveUserConfiguration reads the whole object, sets one property by
 * name and rewrites the file. Camera lookup trims the given name to a model code and finds the
 * first stored entry whose name contains it. Failures in the user-file methods and in the camera
 * lookup are rethrown as a plain Exception carrying only the message.
 */
namespace DorteRo.Core.Services
{
    using System;
    using System.IO;
    using DorteRo.Core.Models;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using DorteRo.Core.Constants;

    public class Settings
    {
        /// <summary>
        /// Saving user configuration details in json file
        /// </summary>
        public void CreateUserConfigurationFile()
        {
            try
            {
                var path = this.GetPathForLocalAppData(AppConstants.UserConfigurationFileName);

                var userConfigurationInstance = new UserConfiguration();

                // GetUserConfiguration calls this when the file does not exist, so the stream
                // starts empty and afterwards holds only the default object.
                using (var fs = new FileStream(path, FileMode.OpenOrCreate))
                {
                    using (var writer = new StreamWriter(fs))
                    {
                        writer.Write(JsonConvert.SerializeObject(userConfigurationInstance));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// updating user configuration in json file with new values
        /// </summary>
        public void SaveUserConfiguration(string propertyName, object value)
        {
            try
            {
                var userConfigurationFilePath = this.GetPathForLocalAppData(AppConstants.UserConfigurationFileName);

                // The object is read before the file is opened with Truncate, because truncating
                // first would leave nothing to read; this read also creates the file if it is
                // missing, which Truncate needs since it fails on an absent file.
                var userConfigurationInstance = this.GetUserConfiguration();

                // Reflection by name: SaveUserConfiguration("ZoomLevel", 120) sets ZoomLevel to
                // 120; an unknown name makes GetProperty return null and the call throw, and a
                // value of the wrong type makes SetValue throw.
                userConfigurationInstance.GetType().GetProperty(propertyName).SetValue(userConfigurationInstance, value);

                using (var fs = new FileStream(userConfigurationFilePath, FileMode.Truncate))
                {
                    using (var writer = new StreamWriter(fs))
                    {
                        writer.Write(JsonConvert.SerializeObject(userConfigurationInstance));
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Retrieving user configuration from json file
        /// </summary>
        public UserConfiguration GetUserConfiguration()
        {
            var userConfigurationJson = string.Empty;

            try
            {
                var userConfigurationFilePath = this.GetPathForLocalAppData(AppConstants.UserConfigurationFileName);

                if (!File.Exists(userConfigurationFilePath))
                {
                    this.CreateUserConfigurationFile();
                }

                using (var fs = File.Open(userConfigurationFilePath, FileMode.Open))
                {
                    using (var reader = new StreamReader(fs))
                    {
                        userConfigurationJson = reader.ReadToEnd();

                        userConfigurationJson = userConfigurationJson.Trim();
                    }
                }

                return JsonConvert.DeserializeObject<UserConfiguration>(userConfigurationJson);
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Retrieving camera configuration from json file
        /// </summary>
        public CameraConfiguration GetSelectedCameraSettings(string cameraName)
        {
            try
            {
                string cameraModelName = string.Empty;
                // The model code is the text before the first underscore, or else before the first
                // space: DE570_Otoscope gives DE570 and DE1270 Endoscope gives DE1270; a name with
                // neither makes IndexOf return -1 and Substring throw.
                if (cameraName.Contains("_"))
                {
                    cameraModelName = cameraName.Substring(0, cameraName.IndexOf("_"));
                }
                else
                {
                    cameraModelName = cameraName.Substring(0, cameraName.IndexOf(" "));
                }
                
                var allCameraConfiguration = this.GetAllCameraConfiguration();

                var listOfCameraSettings = JsonConvert.DeserializeObject<List<CameraConfiguration>>(allCameraConfiguration);
                
                // Substring match in list order, so the first entry whose name contains the code
                // wins; no match returns null.
                return listOfCameraSettings.Find(x => x.CameraName.Contains(cameraModelName));
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Retrieving all camera settings
        /// </summary>
        /// <returns></returns>
        public string GetAllCameraConfiguration()
        {
            var filePath = this.GetPathOfAppInstalledFolder(AppConstants.CameraConfigurationFileName);

            // Lines are joined with no separator, which drops the line breaks; a missing file
            // throws here without the wrapping used by the other methods.
            return string.Join("", File.ReadAllLines(filePath)).Trim();
        }

        /// <summary>
        /// getting filePath of local app data file
        /// </summary>
        private string GetPathForLocalAppData(string fileName)
        {
            var parentFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppConstants.LocalAppDataFolderName);

            // CreateDirectory does nothing when the folder already exists, so every call can make
            // sure it is there.
            Directory.CreateDirectory(parentFolder);

            return Path.Combine(parentFolder, fileName);
        }

        /// <summary>
        /// Getting file path of files in installed location 
        /// </summary>
        public string GetPathOfAppInstalledFolder(string fileName)
        {
            return Path.Combine(AppContext.BaseDirectory, AppConstants.AssetsFolder, fileName);
        }
    }
}
