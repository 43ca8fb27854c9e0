/*
 * Looks products up in the app store that the dock has loaded. A store that is not set yet counts
 * as empty instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using Valreno.T4RDock.Data.Interfaces;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services;

namespace Valreno.T4RDock.Data.DataProviders;

/// <summary>
/// The products of the app store, as the dock keeps them in RepositoryOptionProvider.AppsStore.
/// </summary>
public class AllAppsRepository : IAllAppsRepository
{
    public IEnumerable<ProductModel> AllProducts => RepositoryOptionProvider.AppsStore ?? Enumerable.Empty<ProductModel>();

    /// <summary>
    /// Searches the top-level products and their Products one level down, but no deeper. A GUID
    /// match wins. Only when there is none is the name matched, and the short name is checked only
    /// when it is given. For example, with an unknown GUID, the name "X" and a null short name, the
    /// first product named "X" is returned. With no match at all, the result is null.
    /// </summary>
    public ProductModel GetProductByName(string guid, string name, string shortName)
    {
        var products = AllProducts.Concat(AllProducts.SelectMany(p => p.Products)).ToList();
        return products.FirstOrDefault(p => !string.IsNullOrEmpty(guid) && p.Guid == guid)
            ?? products.FirstOrDefault(p => p.Name == name && (string.IsNullOrEmpty(shortName) || p.AppShortName == shortName));
    }
}
