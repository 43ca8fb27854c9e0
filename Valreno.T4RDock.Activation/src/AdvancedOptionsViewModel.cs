/*
 * Exposes the network-licence setting to the options view. It stores the value in the static
 * SettingsModel and asks for the activated apps to be reloaded on each change.
 */
using System.Windows.Threading;
using Prism.Events;
using Valreno.MsiAppInstaller.Models;
using Valreno.T4RDock.Activation.Events;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation
{
    public class AdvancedOptionsViewModel : ModelBase, IViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public AdvancedOptionsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public Dispatcher ParentDispatcher { get; set; }

        /// <summary>
        /// Whether the dock reads network licences; a change reads the licences again.
        /// </summary>
        public bool UseNetworkLicences
        {
            get { return SettingsModel.UseNetworkLicences; }
            set
            {
                // The store is static, so every reader in the process sees the same value.
                SettingsModel.UseNetworkLicences = value;
                OnPropertyChanged(nameof(UseNetworkLicences));
                // Publishing after storing lets handlers read the new value; it happens even when
                // the value is unchanged.
                _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Publish();
            }
        }
    }
}
