/*
 * Declares two payload-free Prism events; AdvancedOptionsViewModel publishes the reload one.
 */
using Prism.Events;

namespace Valreno.T4RDock.Activation.Events
{
    public class ReloadActivatedAppsEvent : PubSubEvent { }

    public class ShowNlmMainViewEvent : PubSubEvent { }
}
