/*
 * Pixel sizes for the Standard and High resolutions, 1280x720 and 1920x1080, both 16:9.
 */
namespace DorteRo.Core.Constants
{
    public static class ResolutionConstants
    {
        public const int StandardResolutionWidth = 1280;
        public const int StandardResolutionHeight = 720;
        public const int HighResolutionWidth = 1920;
        public const int HighResolutionHeight = 1080;
    }
}
