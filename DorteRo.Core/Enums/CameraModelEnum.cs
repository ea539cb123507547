/*
 * Two enums listing supported cameras: full names joining model and device kind, and the bare
 * model codes.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraNameEnum
    {
        DE370_Dermatoscope,
        DE337T_Trichoscope,
        DE570_Otoscope,
        DE571_Otoscope_Vet,
        DE1270_Endoscope

    }

    public enum CameraModelEnum
    {
        DE370,
        DE337T,
        DE570,
        DE571,
        DE1270
    }
}
