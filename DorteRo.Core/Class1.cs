/*
 * Empty class with only a parameterless constructor; it holds no state or behaviour.
 */
namespace DorteRo.Core
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
