using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;
using Valreno.T4RDock.Models.ExtensionMethods;

namespace Valreno.T4RDock.Activation.Models
{
    /// <summary>
    /// A row of a licence table: the licence's key and features, the products it activates, and whether it is selected.
    /// </summary>
    public class LicenseListItemModel : ModelBase
    {
        private bool _isSelected;

        /// <summary>
        /// licenseKey may be null, as it is for network licences. features must not be null; it is
        /// copied, so later changes to the source do not alter the row.
        /// </summary>
        public LicenseListItemModel(string licenseKey, IEnumerable<string> features, IEnumerable<ProductModel> products)
        {
            LicenseKey = licenseKey;
            Features = features.ToList();
            foreach (var product in products)
            {
                AddProductIfLicensed(product);
            }
        }

        public string LicenseKey { get; }

        public List<string> Features { get; }

        public ObservableCollection<string> ProductNames { get; } = new ObservableCollection<string>();

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Names the product in this row where the licence holds any of its apps.
        /// </summary>
        public void AddProductIfLicensed(ProductModel product)
        {
            // The name check keeps each product once, so repeated calls are harmless. Feature
            // names are lowercased; the apps' internal short names are compared as stored.
            if (!ProductNames.Contains(product.Name) && new[] { product }.GetProductsByAppShortNames(Features, false).Any())
            {
                ProductNames.Add(product.Name);
            }
        }
    }
}
