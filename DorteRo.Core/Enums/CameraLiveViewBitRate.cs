/*
 * Two live view bit rates, usable as SetStreamLiveViewBitRate's integer argument.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraLiveViewBitRate
    {
        Standard = 400,
        High = 800
    }
}
