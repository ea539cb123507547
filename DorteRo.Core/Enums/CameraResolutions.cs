/*
 * Resolution choices; UserConfiguration stores the name Standard as its default string.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraResolutions
    {
        Standard = 0,
        High = 1
    }
}
