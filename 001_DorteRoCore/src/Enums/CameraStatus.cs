namespace DorteRo.Core.Enums
{
    /// <summary>
    /// Disconnected comes first and so is the default value.
    /// </summary>
    public enum CameraStatus
    {
        Disconnected,
        Connected
    }

    public enum StatusHttpResponse
    {
        Error,
        Success
    }

}
