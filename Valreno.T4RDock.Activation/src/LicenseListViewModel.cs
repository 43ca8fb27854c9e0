/*
 * Keeps the licence manager's table. LoadAllActiveLicenses rebuilds it from the activated-apps
 * repository whenever ReloadLicenseListEvent is published, leaving out ended licences. Each row
 * names the products its licence activates, and UpdateProductActivationStatus can add a product's
 * name later. SelectedLicenses collects the ticked rows and DisableSelection unticks them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Events;
using Valreno.T4RDock.Activation.Models;
using Valreno.T4RDock.Data.Interfaces;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation
{
    /// <summary>
    /// The licence manager's table of the licences in force, of which some can be selected.
    /// </summary>
    public class LicenseListViewModel : ModelBase
    {
        private readonly ActivatedAppsRepository _activatedAppsRepository;
        private readonly IAllAppsRepository _allAppsRepo;

        public LicenseListViewModel(IEventAggregator eventAggregator, ActivatedAppsRepository activatedAppsRepository, IAllAppsRepository allAppsRepo)
        {
            _activatedAppsRepository = activatedAppsRepository;
            _allAppsRepo = allAppsRepo;
            eventAggregator.GetEvent<ReloadLicenseListEvent>().Subscribe(LoadAllActiveLicenses);
        }

        public ObservableCollection<LicenseListItemModel> AllActiveLicenses { get; } = new ObservableCollection<LicenseListItemModel>();

        /// <summary>
        /// Built anew on each read, so changes to the returned list do not touch the table.
        /// </summary>
        public List<LicenseListItemModel> SelectedLicenses => AllActiveLicenses.Where(l => l.IsSelected).ToList();

        public void LoadAllActiveLicenses()
        {
            // Clearing first means a reload never leaves duplicate rows.
            AllActiveLicenses.Clear();
            foreach (var license in _activatedAppsRepository.Licenses.Where(l => l.LicenseLifeCycle != AppActivationStatus.Ended))
            {
                AllActiveLicenses.Add(new LicenseListItemModel(license.ActivationKey, license.Features, _allAppsRepo.AllProducts));
            }
        }

        public void UpdateProductActivationStatus(ProductModel product)
        {
            foreach (var license in AllActiveLicenses)
            {
                // Rows only gain names here; a row that already names the product is left as it
                // is.
                license.AddProductIfLicensed(product);
            }
        }

        /// <summary>
        /// The parameter is ignored.
        /// </summary>
        public void DisableSelection(object obj)
        {
            foreach (var license in AllActiveLicenses)
            {
                license.IsSelected = false;
            }
        }
    }
}
