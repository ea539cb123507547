/*
 * Talks to the camera over Wi-Fi and HTTP. Connection checks look for a connected network whose
 * name matches the camera SSID pattern, and each camera command is a GET to CameraUrl with a query
 * built from CameraCommandConstants, sent through HttpClientManager with its short timeout.
 * Methods catch their own exceptions and log them through one shared log4net logger; most turn
 * failure into a fallback result (false, -1, the text NotFound or a synthesized 404 response),
 * while SetCameraBrightness only logs. Changing the SSID or password sends a Wi-Fi reset command
 * only after the change request returns OK.
 */
using log4net;
using Microsoft.WindowsAPICodePack.Net;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DorteRo.Core.Constants;
using DorteRo.Core.Enums;
using DorteRo.Core.Services;
using log4net.Config;

namespace DorteRo.Core.Utilities
{
    public class CameraConnectivity
    {
        private readonly HttpClientManager _httpClientManager = new HttpClientManager();

        private static readonly ILog _log;
        /// <summary>
        /// Runs once before the type is first used, so every instance shares this logger; the
        /// relative log4net.config path is resolved against the process's current directory, not
        /// the executable's folder.
        /// </summary>
        static CameraConnectivity()
        {
            _log = LogManager.GetLogger(typeof(CameraConnectivity));
            XmlConfigurator.Configure(new FileInfo("log4net.config"));
        }

        /// <summary>
        /// Calculating WiFi Connectivity with Camera SSID Check
        /// </summary>
        /// <returns></returns>
        public bool CheckIsWifiConnected()
        {
            try
            {
                // GetCurrentSsid returns either a name that already matched the pattern or an
                // empty string, so this is true when a connected network has a camera-style name;
                // any exception yields false.
                var ssid = GetCurrentSsid();

                var regExpression = AppConstants.RegexForCameraSsid;

                var isCameraWifi = Regex.Match(ssid, regExpression).Success;

                return isCameraWifi;
            }
            catch (Exception exception)
            {
                _log.Error("Method: CheckIsWifiConnected  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Fetching currently connected WiFi network
        /// </summary>
        /// <returns></returns>
        private string GetCurrentSsid()
        {
            var connectedNetwork = string.Empty;

            try
            {
                var regExpression = AppConstants.RegexForCameraSsid;

                // Enumerates networks at the Connected level through the Windows network list; the
                // first connected one whose name matches the pattern is returned, and later
                // matches are ignored.
                var networks = NetworkListManager.GetNetworks(NetworkConnectivityLevels.Connected);

                foreach (var network in networks)
                {
                    if (network.IsConnected)
                    {
                        var isCameraWifi = Regex.Match(network.Name, regExpression).Success;

                        if (!isCameraWifi) continue;

                        connectedNetwork = network.Name;
                        break;
                    }
                }

                // Logs every connected network name, matching or not, e.g. Connected networks:
                // HomeNet,FF_Camera_0042; if enumeration throws, the error is logged and the name
                // found so far, or an empty string, is returned.
                _log.Info($"Connected networks: " +
                          $"{string.Join(',', networks.Select(n => n.Name))}");
            }
            catch (Exception exception)
            {
                _log.Error("Method: GetCurrentSsid - Exception occurred during GetCurrentSsid - Message : " + exception.Message);
            }

            return connectedNetwork;
        }

        /// <summary>
        /// Method to check Camera Connectivity
        /// </summary>
        private IPStatus PingCamera()
        {
            // Stays Unknown when Send throws, for example when the host cannot be resolved;
            // otherwise it holds the reply's status. Send blocks the calling thread until a reply
            // arrives or its default timeout passes.
            var result = IPStatus.Unknown;

            try
            {
                using (var ping = new Ping())
                {
                    var pingReply = ping.Send(AppConstants.BaseUrl);

                    if (pingReply.Status == IPStatus.Success)
                    {
                        _log.Info("IP address 192.168.1.254 is up.");
                    }
                    else
                    {
                        _log.Info("IP address 192.168.1.254 is down.");
                    }

                    result = pingReply.Status;
                }
            }
            catch (Exception exception)
            {
                _log.Error("Method: PingCamera - Exception occurred during Ping Camera Execution - Message :" + exception.Message);
            }
            return result;
        }

        /// <summary>
        /// Check Heart Beat of Camera
        /// </summary>
        public async Task<int> CheckHeartBeat(bool useStandardTimeout = true)
        {
            // Returns the HTTP status as a number, e.g. 200; a non-success status such as 404
            // comes back as 404 because GetAsync does not throw for it, while a timeout or
            // connection failure lands in the catch and gives -1.
            var lastCheckStatusCode = 0;

            try
            {
                // Called for its logging of connected networks; the returned name is not used. The
                // catch calls it again, so a failed heartbeat is logged alongside the networks
                // present at that moment.
                GetCurrentSsid();

                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.HeartBeatCmd}";

                // A useStandardTimeout of true gives a 3 second limit; false gives 2 seconds.
                var lastCheckResponse = await HttpClientManager.HttpRequestManager(url, useStandardTimeout);

                lastCheckStatusCode = (int)lastCheckResponse.StatusCode;

                _log.Info($"Method: {nameof(CheckHeartBeat)}  - Message: {lastCheckResponse.StatusCode}");
            }
            catch (Exception exception)
            {
                lastCheckStatusCode = -1;
                _log.Error($"Method: {nameof(CheckHeartBeat)} - StatusCode = {lastCheckStatusCode} - Message: {exception.Message} ");
                GetCurrentSsid();
            }

            return lastCheckStatusCode;
        }


        /// <summary>
        /// Changes Camera SSID with New SSID
        /// </summary>
        public async Task<string> ChangeCameraSsid(string ssid)
        {
            var status = string.Empty;

            try
            {
                // EscapeDataString keeps the SSID from breaking the query: a value of My Cam&1 is
                // sent as My%20Cam%261; a null SSID throws and ends in the catch.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.ChangeCameraSsidCmd}{CameraCommandConstants.CameraUrlString}{Uri.EscapeDataString(ssid)}";

                var result = await HttpClientManager.HttpRequestManager(url);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The Wi-Fi reset is sent only after the change returned OK, and its status
                    // goes only to the trace output; if this second request throws, the catch
                    // replaces the result with NotFound.
                    Trace.WriteLine((await HttpClientManager.HttpRequestManager($"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraWifiResetCmd}")).StatusCode);
                    
                    _log.Info($"Method: {nameof(ChangeCameraSsid)}  - StatusCode: {result.StatusCode}");
                    _log.Info($"Method: restartWifiResult  - StatusCode: {result.StatusCode}"); 
                }

                // Callers get the status enum's name as text, such as OK or BadRequest, and
                // NotFound when any step threw.
                status = result.StatusCode.ToString();
            }
            catch (Exception exception)
            {
                _log.Error("Method: ChangeCameraSsid  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                status = System.Net.HttpStatusCode.NotFound.ToString();
            }

            return status;
        }

        /// <summary>
        /// Sets Camera Password to  new Password
        /// </summary>
        public async Task<string> ChangeCameraPassword(string newPass)
        {
            var status = string.Empty;

            try
            {
                // Same flow as ChangeCameraSsid: the escaped value goes under str, a Wi-Fi reset
                // follows an OK reply, and the result is the status name or NotFound.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.ChangeCameraPassPhraseCmd}{CameraCommandConstants.CameraUrlString}{Uri.EscapeDataString(newPass)}";

                var result = await HttpClientManager.HttpRequestManager(url);

                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Trace.WriteLine((await HttpClientManager.HttpRequestManager($"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraWifiResetCmd}")).StatusCode);
                    
                    _log.Info($"Method: {nameof(ChangeCameraPassword)}  - Message: {result.StatusCode}");
                    _log.Info($"Method: restartWifiResult  - StatusCode: {result.StatusCode}");
                }

                status = result.StatusCode.ToString();
            }
            catch (Exception exception)
            {
                _log.Error("Method: ChangeCameraPassword  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                status = System.Net.HttpStatusCode.NotFound.ToString();
            }

            return status;
        }

        /// <summary>
        /// Changes Camera Mode to Photo Mode
        /// </summary>
        public async Task<HttpResponseMessage> SetCameraModeToPhoto()
        {
            try
            {
                // CameraMode.Photo is cast to 0, giving cmd=3001&par=0; a failed request returns a
                // new 404 response instead of throwing, so callers check StatusCode in both cases.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraModeChangeCmd}{CameraCommandConstants.CameraUrlParameter}{(int)CameraMode.Photo}";

                var result = await HttpClientManager.HttpRequestManager(url);

                _log.Info($"Method: {nameof(SetCameraModeToPhoto)}  - StatusCode: {result.StatusCode}");

                return result;
            }
            catch (Exception exception)
            {
                _log.Error("Method: SetCameraModeToPhoto  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                return new HttpResponseMessage(System.Net.HttpStatusCode.NotFound);
            }
        }

        /// <summary>
        /// Changes Camera Mode to Movie Mode
        /// </summary>
        public async Task<HttpResponseMessage> SetCameraModeToMovie()
        {
            try
            {
                // Same as SetCameraModeToPhoto, with par=1 from CameraMode.Movie.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraModeChangeCmd}{CameraCommandConstants.CameraUrlParameter}{(int)CameraMode.Movie}";

                var result = await HttpClientManager.HttpRequestManager(url);

                _log.Info($"Method: {nameof(SetCameraModeToMovie)}  - StatusCode: {result.StatusCode}");

                return result;
            }
            catch (Exception exception)
            {
                _log.Error("Method: SetCameraModeToMovie  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                return new HttpResponseMessage(System.Net.HttpStatusCode.NotFound);
            }
        }

        /// <summary>
        /// sets bit rate for camera view from 400 to 800
        /// </summary>
        /// <param name="bitRate"></param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> SetStreamLiveViewBitRate(int bitRate)
        {
            try
            {
                // The integer goes under str rather than par, unescaped: passing 800 gives
                // cmd=2014&str=800. Failures return a synthesized 404, as in the mode methods.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraLiveViewBitRateCmd}{CameraCommandConstants.CameraUrlString}{bitRate}";

                var result = await HttpClientManager.HttpRequestManager(url);

                _log.Info($"Method: {nameof(SetStreamLiveViewBitRate)}  - StatusCode: {result.StatusCode}");

                return result;
            }
            catch (Exception exception)
            {
                _log.Error("Method: SetStreamLiveViewBitRate  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
                return new HttpResponseMessage(System.Net.HttpStatusCode.NotFound);
            }
        }

        /// <summary>
        /// Method to Set Brightness
        /// </summary>
        public async void SetCameraBrightness(double value)
        {
            // As an async void method, its caller cannot await it or see when the request ends;
            // every exception is caught here, so none escapes to the caller's context.
            try
            {
                // InvariantCulture keeps a decimal point in the value, so 5.5 is sent as par=5.5
                // even where the current culture writes 5,5; a whole value such as 5 is sent as 5.
                var url = $"{AppConstants.CameraUrl}{CameraCommandConstants.CameraCustomKeyword}{CameraCommandConstants.CameraBrightnessLevelCmd}{CameraCommandConstants.CameraUrlParameter}{value.ToString(CultureInfo.InvariantCulture)}";

                var result = await HttpClientManager.HttpRequestManager(url);

                _log.Info($"Method: {nameof(SetCameraBrightness)}  - StatusCode: {result.StatusCode} - Message: Brightness level set to {value}");
            }
            catch (Exception exception)
            {
                _log.Error("Method: SetCameraBrightness  - Message: " + exception.Message);
                Trace.WriteLine(exception.Message);
            }
        }

    }
}
