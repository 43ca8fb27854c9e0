/*
 * Reads the licences of a licence-store product context and turns each into a LicenseItemModel.
 * Each item gets a type and a life-cycle status worked out from its evaluation flag, its
 * subscription tag and its expiry date. The three Retrieve methods differ only in their filters:
 * all licences, those not deactivated, and those ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sp.Agent;
using Valreno.T4RDock.Models;

namespace Valreno.T4RDock.Activation
{
    /// <summary>
    /// The licences installed in the product's licence store, as LicenseItemModel.
    /// </summary>
    public static class LicenseRepository
    {
        private const string SubscriptionPeriodTag = "L:SubscriptionLicensePeriod";

        /// <summary>The installed licences but those whose keys were deactivated.</summary>
        public static IEnumerable<LicenseItemModel> RetrieveValidLicenses(ProductContext product, List<string> deactivatedLicensesKeys)
        {
            // Filtering is lazy, so the key list is read only when the result is enumerated; keys
            // must match exactly.
            return RetrieveAllLicenses(product).Where(l => !deactivatedLicensesKeys.Contains(l.ActivationKey));
        }

        public static IEnumerable<LicenseItemModel> RetrieveAllLicenses(ProductContext product)
        {
            return product.Licenses.Select(ToLicenseItem);
        }

        /// <summary>The installed licences whose validity has passed.</summary>
        public static IEnumerable<LicenseItemModel> RetrieveEndedLicenses(ProductContext product)
        {
            return RetrieveAllLicenses(product).Where(l => l.LicenseLifeCycle == AppActivationStatus.Ended);
        }

        private static LicenseItemModel ToLicenseItem(License license)
        {
            // Only the tag's presence counts, not its value.
            bool isSubscription = license.Tags.ContainsKey(SubscriptionPeriodTag);
            var item = new LicenseItemModel
            {
                ActivationKey = license.ActivationKey,
                Features = license.Features.ToList(),
                Tags = new Dictionary<string, string>(license.Tags),
                ValidUntil = license.ValidUntil,
                IsTrial = license.IsEvaluation,
                IsSubscription = isSubscription,
                LicenseType = license.IsEvaluation ? "Trial" : isSubscription ? "Subscription" : "Perpetual"
            };

            // Expiry is checked first, so it wins over the other states: an evaluation licence
            // valid until yesterday is Ended, though its LicenseType still reads Trial. A licence
            // valid until today is not yet ended.
            if (license.ValidUntil < DateTime.Today)
            {
                item.LicenseLifeCycle = AppActivationStatus.Ended;
            }
            else if (license.IsEvaluation)
            {
                item.LicenseLifeCycle = AppActivationStatus.Trial;
            }
            else
            {
                item.LicenseLifeCycle = isSubscription ? AppActivationStatus.Subscribed : AppActivationStatus.Activated;
            }

            return item;
        }
    }
}
