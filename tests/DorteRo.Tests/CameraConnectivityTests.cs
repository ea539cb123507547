/*
 * Checks CameraConnectivity against the Camera shared through CameraFixture: heartbeat, SSID and
 * password changes, mode, live-view bit rate, brightness and the Wi-Fi check. Each test reads back
 * what the Camera recorded from the query strings it received.
 */
using System;
using System.Threading.Tasks;
using CameraStandIn;
using DorteRo.Core.Enums;
using DorteRo.Core.Utilities;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>
    /// Sharing the Camera collection makes these tests run one after another with the decoder
    /// tests, so stopping the camera in one never cuts off another.
    /// </summary>
    [Collection("Camera")]
    public class CameraConnectivityTests
    {
        private readonly Camera _camera;
        private readonly CameraConnectivity _connectivity = new CameraConnectivity();

        public CameraConnectivityTests(CameraFixture fixture)
        {
            _camera = fixture.Camera;
        }

        [Fact]
        public async Task CheckHeartBeat_Is200WhileTheCameraAnswers_AndMinusOneOnceItIsGone()
        {
            Assert.Equal(200, await _connectivity.CheckHeartBeat());

            // Stop closes all three ports, so the next heartbeat cannot connect.
            _camera.Stop();
            try
            {
                Assert.Equal(-1, await _connectivity.CheckHeartBeat(false));
            }
            finally
            {
                // Restarting in finally keeps the shared camera up for the rest of the collection,
                // even when the assertion fails.
                _camera.Start();
            }
        }

        [Fact]
        public async Task ChangeCameraSsidAndPassword_AreHeldByTheCamera_AfterAWifiReset()
        {
            // Counts are taken relative to this start, since the fixture's camera lives across
            // tests.
            var resets = _camera.WifiResets;

            Assert.Equal("OK", await _connectivity.ChangeCameraSsid("FF_Camera_4321"));
            Assert.Equal("FF_Camera_4321", _camera.Ssid);
            Assert.Equal(resets + 1, _camera.WifiResets);

            Assert.Equal("OK", await _connectivity.ChangeCameraPassword("secret12"));
            Assert.Equal("secret12", _camera.PassPhrase);
            Assert.Equal(resets + 2, _camera.WifiResets);

            // Spaces and URL-reserved characters reach the camera as typed.
            Assert.Equal("OK", await _connectivity.ChangeCameraSsid("FF_Camera_Tom & Ann"));
            // The camera takes str from the parsed query string, where a raw & would end the value
            // and a raw + would turn into a space.
            Assert.Equal("FF_Camera_Tom & Ann", _camera.Ssid);
            Assert.Equal("OK", await _connectivity.ChangeCameraPassword("sun+moon&stars#1"));
            Assert.Equal("sun+moon&stars#1", _camera.PassPhrase);
        }

        [Fact]
        public async Task ModeBitRateAndBrightness_ReachTheCamera()
        {
            await _connectivity.SetCameraModeToPhoto();
            // The camera keeps par as a string, hence the enum's number turned into text.
            Assert.Equal(((int)CameraMode.Photo).ToString(), _camera.Mode);
            await _connectivity.SetCameraModeToMovie();
            Assert.Equal(((int)CameraMode.Movie).ToString(), _camera.Mode);

            var response = await _connectivity.SetStreamLiveViewBitRate((int)CameraLiveViewBitRate.High);
            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal("800", _camera.BitRate);

            // SetCameraBrightness is async void: wait until the camera has the level.
            _connectivity.SetCameraBrightness(3);
            // Polls every 20 ms for up to five seconds; on timeout, the assertion below reports
            // the last value seen.
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (_camera.Brightness != "3" && DateTime.UtcNow < deadline)
            {
                await Task.Delay(20);
            }
            Assert.Equal("3", _camera.Brightness);
        }

        [Fact]
        public void CheckIsWifiConnected_IsFalseWithoutACameraNamedNetwork()
        {
            Assert.False(_connectivity.CheckIsWifiConnected());
        }
    }
}
