/*
 * Requires each view model to expose a settable parent Dispatcher.
 */
using System.Windows.Threading;

namespace Valreno.T4RDock.Models.BaseClasses
{
    public interface IViewModel
    {
        Dispatcher ParentDispatcher { get; set; }
    }
}
