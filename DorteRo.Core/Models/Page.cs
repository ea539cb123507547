/*
 * Model class that declares no members.
 */
namespace DorteRo.Core.Models
{
    using DorteRo.Core.Constants;

    public class Page
    {
    }
}
