/*
 * Video and audio recording formats with explicit values starting at zero.
 */
namespace DorteRo.Core.Enums
{
    public enum VideoRecordingFormats
    {
        H264 = 0,
        Mp4 = 1,
        Wav = 2
    }
}
