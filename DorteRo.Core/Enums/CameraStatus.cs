/*
 * Camera connection states, plus a two-value outcome for HTTP responses.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraStatus
    {
        Disconnected,
        Connected,
        Connecting
    }

    public enum StatusHttpResponse
    {
        Error,
        Success
    }

}
