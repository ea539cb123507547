namespace DorteRo.Core.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using DorteRo.Core.Constants;

    /// <summary>
    /// A new HttpClient is made for every request and is disposed once the response has been read.
    /// </summary>
    public class HttpClientManager
    {
        public static async Task<HttpResponseMessage> HttpRequestManager(string uriString, bool useStandardTimeout = true)
        {
            using var client = new HttpClient();

            // The timeouts are 3 seconds by default or 2 seconds when the camera is treated as
            // disconnected. When a timeout or a network failure occurs, the call throws rather
            // than returning a status.
            var timeoutValue = useStandardTimeout ? AppConstants.HttpClientTimeoutValue : AppConstants.HttpClientTimeoutValueWhenCameraDisconnected;

            client.Timeout = TimeSpan.FromSeconds(timeoutValue);

            // Throws UriFormatException if the text is not an absolute URI.
            Uri url = new Uri(uriString);

            return await client.GetAsync(url);
        }
    }
}
