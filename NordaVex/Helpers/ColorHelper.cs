/*
 * Parses "RRGGBB" or "AARRGGBB" hex strings, with every '#' removed, into a Color; six digits get
 * opaque alpha 255.
 */
using System.Drawing;

namespace NordaVex.Helpers
{
    public class ColorHelper
    {
        public Color GetColorFromHex(string hexColor)
        {
            hexColor = hexColor.Replace("#", string.Empty);
            var alpha = (byte)255;
            // Eight digits carry a leading alpha pair: "80FF0000" gives alpha 128, red 255, green
            // 0, blue 0.
            if (hexColor.Length == 8)
            {
                alpha = (byte)System.Convert.ToUInt32(hexColor.Substring(0, 2), 16);
                hexColor = hexColor.Substring(2);
            }
            var red = (byte)System.Convert.ToUInt32(hexColor.Substring(0, 2), 16);
            var green = (byte)System.Convert.ToUInt32(hexColor.Substring(2, 2), 16);
            var blue = (byte)System.Convert.ToUInt32(hexColor.Substring(4, 2), 16);

             return Color.FromArgb(alpha, red, green, blue);
        }
    }
}
