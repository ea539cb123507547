/*
 * Numeric camera command codes with explicit values; BrightnessDecrease is zero, the enum's
 * default value.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraCommand
    {
        CaptureImage = 12368,
        CaptureVideo =12369,

        BrightnessIncrease = 12370,
        BrightnessDecrease = 0,

        BrightnessDecreaseLowest = 197920,
        BrightnessDecreaseHighest = 197928

    }

    
}
