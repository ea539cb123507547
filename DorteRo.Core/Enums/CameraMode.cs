/*
 * Camera modes; their integer values are sent as the mode command's par value.
 */
namespace DorteRo.Core.Enums
{
    public enum CameraMode
    {
        Photo = 0,
        Movie = 1
    }
}
