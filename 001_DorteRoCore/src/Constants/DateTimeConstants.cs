namespace DorteRo.Core.Constants
{
    public static class DateTimeConstants
    {
        /// <summary>
        /// The hh field is a 12-hour clock with no AM or PM marker, so morning and evening times
        /// can produce the same name.
        /// </summary>
        public const string DateTimeFormat = "yyyyMMddhhmmss";
        /// <summary>
        /// The three values are hours, minutes and seconds, each padded to two digits.
        /// </summary>
        public const string VideoRecordingTimeFormat = "{0:00}:{1:00}:{2:00}";
    }
}
