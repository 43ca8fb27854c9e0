/*
 * Static fixture shared by the activation tests, which reset it at the start of each test. Reset
 * empties the licence store and the dock's saved files, turns network licences off, and rebuilds a
 * fixed app store of three products. Install then puts licences into the store, and Open builds an
 * ActivationViewModel that loads against that state. Reset must therefore run before Install and
 * Open. Because every member is static, tests must not run in parallel, which the assembly
 * attribute below enforces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prism.Events;
using Sp.Agent;
using Valreno.MsiAppInstaller.Models;
using Valreno.T4RDock.Activation;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.Constants;
using Valreno.T4RDock.Services;
using Valreno.T4RDock.Services.Logger;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valreno.T4RDock.Tests
{
    /// <summary>
    /// The app store, licences and client data of the activation tests, set afresh for each test.
    /// </summary>
    internal static class Dock
    {
        /// <summary>
        /// Licence keys handed to Install by the tests; the store treats each as an opaque
        /// activation key.
        /// </summary>
        public const string Perpetual = "VT4RP-2K7QM-8XJ3N-5PLR6-WD9CE";
        public const string Trial = "VT4RT-6H2TN-4QW8Z-7MKD3-YF5PA";
        public const string Subscription = "VT4RS-3M8KD-9QW2Z-4HT6N-PA7YF";
        public const string ExpiredSubscription = "VT4RX-8XJ3N-2K7QM-WD9CE-5PLR6";
        public const string Ended = "VT4RE-4QW8Z-6H2TN-YF5PA-7MKD3";
        public const string SecondTrial = "VT4RU-9QW2Z-3M8KD-PA7YF-4HT6N";
        public const string BundleGuid = "a3c1e5f7-0b2d-4e6f-8a1c-3e5f7b9d1f2a";
        public const string SuiteGuid = "06e0ca9d-18ed-43e8-9eb7-db1a3110dd8a";

        /// <summary>
        /// Rebuilt by every Reset, so a test that changes these products does not affect the next
        /// test.
        /// </summary>
        public static ProductModel Bundle;
        public static ProductModel Suite;
        public static ProductModel FreeTool;

        public static void Reset()
        {
            // Deletes every installed licence by its activation key, so keys installed by an
            // earlier test do not show up in the next one.
            foreach (var license in SpAgent.Product.Licenses)
            {
                SpAgent.Product.Stores.Delete(license.ActivationKey);
            }

            SpAgent.Distributed.Checkout.Place(null);
            SettingsModel.UseNetworkLicences = false;
            RepositoryOptionProvider.MaintenanceDates = null;
            // Only the side effect is needed here: the deactivated-keys folder is created and its
            // file deleted; the returned path is ignored.
            ServicesTests.DeactivatedKeysFile();
            // File.Delete does nothing when the file is absent, so Log returns an empty string
            // until something new is logged.
            File.Delete(LoggerInternal.LogFilePath);
            foreach (string file in new[] { "ClientInfo.json", "LicensesKeysInfo.json" })
            {
                // Removes the saved client form data and licence key info kept under
                // %AppData%\PELRELIA in the dock tools folder.
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELRELIA", Valreno.MsiAppInstaller.AppInstallConstants.FolderDockTools, file));
            }

            // Bundle holds five paid apps: ACT, TRI, SUB, EXP and BOTH.
            Bundle = Product("Valrizo Bronze", BundleGuid, ProductType.Bundle, App("ACT"), App("TRI"), App("SUB"), App("EXP"), App("BOTH"));
            // Silver is not added to the store directly; it is reachable only through
            // Suite.Products.
            var silver = Product("Valrizo Silver", "5b7d9f1a-3c5e-4a7b-9d1f-2a4c6e8a0b3d", ProductType.Bundle, App("END"), App("NP"), App("FRE", AppCommercialType.Free), App("IND", AppCommercialType.Independent), App("BOTH2"));
            Suite = Product("T4R Suite", SuiteGuid, ProductType.Suite);
            Suite.Products.Add(silver);
            // The free tool's product guid is AppGuid.PelvodorIcs, the same guid the generic-tool
            // test in ServicesTests uses.
            FreeTool = Product("Pelvodor ICS", AppGuid.PelvodorIcs, ProductType.Bundle, App("ICS", AppCommercialType.FreeTool));
            RepositoryOptionProvider.AppsStore = new List<ProductModel> { Bundle, Suite, FreeTool };
        }

        /// <summary>
        /// Validity is counted from today. For example, Install(Trial, 30, true, null, "TRI") gives
        /// ValidUntil = today + 30 days, IsEvaluation = true and no tags; a negative daysValid
        /// gives a date in the past.
        /// </summary>
        public static void Install(string key, int daysValid, bool trial, string subscriptionDays, params string[] features)
        {
            var tags = new Dictionary<string, string>();
            // With null the licence gets no subscription period tag at all; otherwise the value is
            // stored as text.
            if (subscriptionDays != null)
            {
                tags.Add("L:SubscriptionLicensePeriod", subscriptionDays);
            }

            SpAgent.Product.Stores.Install(new License { ActivationKey = key, Features = features, ValidUntil = DateTime.Today.AddDays(daysValid), IsEvaluation = trial, Tags = tags });
        }

        public static ActivationViewModel Open(IEventAggregator events)
        {
            // Each call gets a new AllAppsRepository, and Load runs before the view model is
            // returned, so it sees whatever Reset and Install left.
            var viewModel = new ActivationViewModel(events, new AllAppsRepository());
            viewModel.Load();
            return viewModel;
        }

        public static void FillIn(ClientInfoViewModel form)
        {
            form.FirstName = "Ada";
            form.LastName = "Lovelace";
            form.Email = "ada@example.org";
            // ConfirmedEmail matches Email so the form is complete.
            form.ConfirmedEmail = "ada@example.org";
            form.Newsletter = false;
        }

        public static string Log()
        {
            return File.Exists(LoggerInternal.LogFilePath) ? File.ReadAllText(LoggerInternal.LogFilePath) : string.Empty;
        }

        private static ProductModel Product(string name, string guid, ProductType type, params AppModel[] apps)
        {
            return new ProductModel { Name = name, Guid = guid, Type = type, Features = apps.ToList() };
        }

        /// <summary>
        /// Apps default to Paid and Revit 2024. For example, App("FRE", AppCommercialType.Free) has
        /// Name "FRE app".
        /// </summary>
        private static AppModel App(string shortName, AppCommercialType commerceType = AppCommercialType.Paid)
        {
            return new AppModel { AppShortName = shortName, Name = shortName + " app", AppCommerceType = commerceType, RevitVersion = "2024" };
        }
    }
}
