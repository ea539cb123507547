/*
 * Tests Settings: the user file created with defaults, saved values read back, unknown names
 * refused, and model settings looked up by name. Files go to the temporary XDG_DATA_HOME that
 * TestSetup sets, so the first read finds no file.
 */
using System;
using System.IO;
using DorteRo.Core.Constants;
using DorteRo.Core.Services;
using Xunit;

namespace DorteRo.Tests
{
    public class SettingsTests
    {
        private readonly Settings _settings = new Settings();

        [Fact]
        public void UserConfiguration_IsCreatedWithDefaults_KeepsSavedValues_AndRefusesUnknownNames()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                AppConstants.LocalAppDataFolderName, AppConstants.UserConfigurationFileName);
            // The file must not exist yet, so this test depends on the fresh home made once per
            // test run.
            Assert.False(File.Exists(path));

            var defaults = _settings.GetUserConfiguration();

            Assert.True(File.Exists(path));
            Assert.True(defaults.IsFirstTime);
            Assert.Equal(AppConstants.DefaultBrightness, defaults.Brightness);
            Assert.Equal(AppConstants.DefaultZoomValue, defaults.ZoomLevel);
            Assert.Equal("Standard", defaults.Resolution);

            // MainViewModel saves the brightness as a short into the int property.
            _settings.SaveUserConfiguration("Brightness", (short)7);
            _settings.SaveUserConfiguration("CameraName", "DE570_Otoscope");

            var saved = _settings.GetUserConfiguration();
            Assert.Equal(7, saved.Brightness);
            Assert.Equal("DE570_Otoscope", saved.CameraName);
            // Saving two fields leaves the others at their defaults.
            Assert.Equal(AppConstants.DefaultZoomValue, saved.ZoomLevel);

            // Assert.Throws wants the exact type, so a subclass of Exception would fail this
            // check.
            Assert.Throws<Exception>(() => _settings.SaveUserConfiguration("NoSuchSetting", 1));
        }

        /// <summary>
        /// Each row gives a name, the name Settings should return and the expected Grid. The second
        /// row uses a space where the first uses an underscore.
        /// </summary>
        [Theory]
        [InlineData("DE337T_Trichoscope", "DE337T_Trichoscope", true)]
        [InlineData("DE570 Otoscope", "DE570_Otoscope", false)]
        public void GetSelectedCameraSettings_FindsTheModelFromEitherFormOfItsName(string name, string expected, bool grid)
        {
            var configuration = _settings.GetSelectedCameraSettings(name);

            Assert.Equal(expected, configuration.CameraName);
            Assert.Equal(grid, configuration.Grid);
            Assert.Equal("Standard", configuration.Resolution);
            Assert.Equal(AppConstants.DefaultBrightness, configuration.Brightness);
        }

        [Fact]
        public void GetSelectedCameraSettings_ThrowsForANameWithoutASeparator()
        {
            // A name with no separator is refused with a plain Exception.
            Assert.Throws<Exception>(() => _settings.GetSelectedCameraSettings("DE570"));
        }
    }
}
