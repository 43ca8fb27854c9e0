/*
 * Exposes the full product catalogue and a lookup of one product by three strings.
 */
using System.Collections.Generic;
using Valreno.T4RDock.Models;

namespace Valreno.T4RDock.Data.Interfaces
{
    public interface IAllAppsRepository
    {
        IEnumerable<ProductModel> AllProducts { get; }

        ProductModel GetProductByName(string guid, string name, string shortName);
    }
}
