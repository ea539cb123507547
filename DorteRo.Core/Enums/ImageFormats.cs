/*
 * Image file formats; the lowercase member names give plain extension text through ToString.
 */
namespace DorteRo.Core.Enums
{
    public enum ImageFormats
    {
        png = 0,
        jpg = 1,
        jpeg = 2
    }
}
