namespace DorteRo.Core.Constants
{
    public static class CameraCommandConstants
    {
        /// <summary>
        /// Every command URL starts with this prefix followed by a cmd entry. The str value carries
        /// text and the par value carries a number.
        /// </summary>
        public const string CameraCustomKeyword = "?custom=1&";
        public const string CameraUrlString = "&str=";
        public const string CameraUrlParameter = "&par=";

        public const string HeartBeatCmd = "cmd=3016";
        public const string ChangeCameraSsidCmd = "cmd=3003";
        public const string ChangeCameraPassPhraseCmd = "cmd=3004";
        public const string CameraWifiResetCmd = "cmd=3018";
        public const string CameraModeChangeCmd = "cmd=3001";
        public const string CameraLiveViewBitRateCmd = "cmd=2014";
        public const string CameraBrightnessLevelCmd = "cmd=2005";
    }
}
