/*
 * Raises PropertyChanged for a named property; without subscribers the call does nothing.
 */
using System.ComponentModel;

namespace Valreno.T4RDock.Models.BaseClasses
{
    public abstract class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
