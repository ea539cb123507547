/*
 * Theme colours as hex strings. The eight-digit values put alpha first, so UiThemeDarkColorHex is
 * opaque black and TransparentColorHex is fully transparent white; the six-digit values carry no
 * alpha.
 */
namespace DorteRo.Core.Constants
{
    public static class ColorConstants
    {
        public const string AppThemedRedColorHex = "#B52126";
        public const string CameraDisconnectedColorHex = "#909090";
        public const string CameraConnectedColorHex = "#009470";
        public const string UiThemeDarkColorHex = "#FF000000";
        public const string TitleBarBackgroundColorHex = "#2B2D2E";
        public const string WhiteColorHex = "#FFFFFF";
        public const string AppSettingsBackgroundColorHex = "#202222";
        public const string TransparentColorHex = "#00FFFFFF";
    }
}
