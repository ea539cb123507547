/*
 * Camera settings record; Settings reads a list of these from installed JSON.
 */
namespace DorteRo.Core.Models
{
    public class CameraConfiguration
    {
        public string CameraName { get; set; }
        public string Resolution { get; set; }
        public bool Grid { get; set; }
        public int Brightness { get; set; }
    }
}
