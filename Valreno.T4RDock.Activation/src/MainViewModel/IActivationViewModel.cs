/*
 * Joins IViewModel and IDataErrorInfo into one interface for activation views.
 */
using System.ComponentModel;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation.MainViewModel
{
    public interface IActivationViewModel : IViewModel, IDataErrorInfo
    {
    }
}
