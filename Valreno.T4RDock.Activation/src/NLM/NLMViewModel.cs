/*
 * Backs the network licence manager. LoadNetworkLicenseList turns each feature list that the
 * activated-apps repository reports for network licences into a table row naming the products it
 * activates. SetAppNetworkActivationStatus marks an app as network-activated when no standalone
 * key activates it and a network licence lists it. UpdateProductNetworkActivationStatus adds a
 * product's name to the rows that license it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Prism.Events;
using Valreno.T4RDock.Activation.Models;
using Valreno.T4RDock.Data.Interfaces;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation.NLM
{
    /// <summary>
    /// The network licence manager: the network licences that the distributor offers and the apps they activate.
    /// </summary>
    public class NLMViewModel : ModelBase, IViewModel
    {
        private readonly ActivatedAppsRepository _activatedAppsRepository;
        private readonly IAllAppsRepository _allAppsRepo;
        private bool _isNlmWindowVisible;

        public NLMViewModel(IEventAggregator eventAggregator, ActivatedAppsRepository activatedAppsRepository, IAllAppsRepository allAppsRepo)
        {
            _activatedAppsRepository = activatedAppsRepository;
            _allAppsRepo = allAppsRepo;
        }

        public Dispatcher ParentDispatcher { get; set; }

        public ObservableCollection<LicenseListItemModel> NetworkLicenses { get; } = new ObservableCollection<LicenseListItemModel>();

        /// <summary>
        /// Only ShowNlmWindow sets this, and only to true, since the setter is private.
        /// </summary>
        public bool IsNlmWindowVisible
        {
            get { return _isNlmWindowVisible; }
            private set
            {
                _isNlmWindowVisible = value;
                OnPropertyChanged(nameof(IsNlmWindowVisible));
            }
        }

        public void ShowNlmWindow()
        {
            IsNlmWindowVisible = true;
        }

        public void LoadNetworkLicenseList()
        {
            NetworkLicenses.Clear();
            foreach (var features in _activatedAppsRepository.NetworkLicenses)
            {
                // Network licences are known only by their features, so these rows carry no key.
                NetworkLicenses.Add(new LicenseListItemModel(null, features, _allAppsRepo.AllProducts));
            }
        }

        /// <summary>
        /// An app that no standalone licence activates but a network licence holds is activated by the network licence.
        /// </summary>
        public void SetAppNetworkActivationStatus(AppModel app)
        {
            // A non-empty ActiveLicenseKey always keeps the app's standalone activation. Features
            // are lower-cased before the comparison but AppShortNameInternal is not, so a feature
            // "ABC" matches only an internal name "abc".
            if (string.IsNullOrEmpty(app.ActiveLicenseKey)
                && _activatedAppsRepository.NetworkLicenses.Any(features => features.Any(f => f?.ToLower() == app.AppShortNameInternal)))
            {
                app.LicenseType = LicenseType.NetworkLicence;
                app.ActivationStatus = AppActivationStatus.Activated;
            }
        }

        public void UpdateProductNetworkActivationStatus(ProductModel product)
        {
            foreach (var license in NetworkLicenses)
            {
                // A row only gains names here; one that already names the product is left as it
                // is.
                license.AddProductIfLicensed(product);
            }
        }
    }
}
