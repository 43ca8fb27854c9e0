using System.Collections.Generic;
using System.Linq;

namespace Valreno.T4RDock.Models.ExtensionMethods
{
    public static class ProductModelExtensions
    {
        /// <summary>
        /// The products that hold any of the apps named (or all of their apps, where allAppsRequired).
        /// </summary>
        public static IEnumerable<ProductModel> GetProductsByAppShortNames(this IEnumerable<ProductModel> products, IEnumerable<string> appShortNames, bool allAppsRequired)
        {
            // Names are lowercased, but app short names are compared as stored and
            // case-sensitively, so the apps' names must already be lowercase to match. Null names
            // stay null.
            var names = new HashSet<string>(appShortNames.Select(n => n?.ToLower()));
            return products.Where(p =>
            {
                // Listed once per product, so Any and All do not walk the tree twice.
                var apps = p.GetAllApps().ToList();
                // With allAppsRequired, a product without apps never matches; All alone would
                // match it.
                return allAppsRequired
                    ? apps.Any() && apps.All(a => names.Contains(a.AppShortNameInternal))
                    : apps.Any(a => names.Contains(a.AppShortNameInternal));
            });
        }

        public static IEnumerable<AppModel> GetAppsByAppShortNames(this IEnumerable<ProductModel> products, IEnumerable<string> appShortNames)
        {
            var names = new HashSet<string>(appShortNames.Select(n => n?.ToLower()));
            return products.SelectMany(p => p.GetAllApps()).Where(a => names.Contains(a.AppShortNameInternal));
        }

        /// <summary>
        /// The products whose apps are all among the licence's features, with the product that the
        /// licence key was issued for and the products of the extra GUIDs.
        /// </summary>
        public static List<ProductModel> GetProductsFromLicKeyWithCompleteListOfFeatures(this IEnumerable<ProductModel> products, List<string> features, List<string> extraProductGuids, string productGuid)
        {
            // A null features list counts as empty.
            var complete = products.GetProductsByAppShortNames(features ?? new List<string>(), true);
            var named = products.Where(p => (!string.IsNullOrEmpty(productGuid) && p.Guid == productGuid) || (extraProductGuids?.Contains(p.Guid) ?? false));
            // Union keeps each product once when both lists hold it.
            return complete.Union(named).ToList();
        }

        public static bool IsInstalled(this ProductModel product)
        {
            return !string.IsNullOrEmpty(product.InstalledVersion);
        }

        private static IEnumerable<AppModel> GetAllApps(this ProductModel product)
        {
            // Nested products are walked recursively, so apps at any depth count.
            return product.Features.Concat(product.Products.SelectMany(p => p.GetAllApps()));
        }
    }
}
