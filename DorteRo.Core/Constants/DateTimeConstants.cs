namespace DorteRo.Core.Constants
{
    public static class DateTimeConstants
    {
        /// <summary>
        /// The HH field is a 24-hour clock, so morning and evening times give different names.
        /// </summary>
        public const string DateTimeFormat = "yyyyMMddHHmmss";
        /// <summary>
        /// The three values are hours, minutes and seconds, each padded to two digits.
        /// </summary>
        public const string VideoRecordingTimeFormat = "{0:00}:{1:00}:{2:00}";
    }
}
