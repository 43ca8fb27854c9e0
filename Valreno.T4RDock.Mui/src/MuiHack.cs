/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace Valreno.T4RDock.Mui
{
    public class MuiHack
    {
        public MuiHack()
        {
        }
    }
}
