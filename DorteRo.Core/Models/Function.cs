/*
 * Data holder pairing an integer command with an integer status.
 */
namespace DorteRo.Core.Models
{
    using DorteRo.Core.Constants;
    public class Function
    {
        public int Cmd { get; set; }
        public int Status { get; set; }

    }
}
