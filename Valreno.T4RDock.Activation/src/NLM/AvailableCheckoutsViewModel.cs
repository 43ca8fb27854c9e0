/*
 * Lists the products offered for borrowing. Both public constructors pass their products to a
 * private one, which keeps the non-null ones in an observable collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Prism.Events;
using Valreno.T4RDock.Data.Interfaces;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation.NLM
{
    /// <summary>
    /// The products whose network licences can be borrowed: the one asked for, or all of the app store.
    /// </summary>
    public class AvailableCheckoutsViewModel : ModelBase, IViewModel
    {
        public AvailableCheckoutsViewModel(IEventAggregator eventAggregator, ProductModel productToBorrow)
            : this(new[] { productToBorrow })
        {
        }

        public AvailableCheckoutsViewModel(IEventAggregator eventAggregator, IAllAppsRepository allAppsRepo)
            : this(allAppsRepo.AllProducts)
        {
        }

        private AvailableCheckoutsViewModel(IEnumerable<ProductModel> products)
        {
            // Dropping nulls means a null productToBorrow gives an empty list instead of a null
            // row.
            Products = new ObservableCollection<ProductModel>(products.Where(p => p != null));
        }

        public Dispatcher ParentDispatcher { get; set; }

        public ObservableCollection<ProductModel> Products { get; }
    }
}
