/*
 * Keeps in-memory lists of standalone, ended and network licenses and works out each app's
 * activation status from them. ReadLicenses fills the lists in a fixed order: valid and all
 * licenses first, then maintenance data, which reads Licenses, then ended and network licenses.
 * Maintenance data comes from a local cache. It is replaced by server data when the server is
 * reachable and returns entries. Entries flagged Refresh lead to reactivation requests sent
 * through the event aggregator. A ReloadActivatedAppsEvent reruns the whole read and announces the
 * new lists, and most methods log and swallow exceptions, leaving earlier state in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Repositories;
using Prism.Events;
using Sp.Agent;
using Valreno.T4RDock.Mui;
using Valreno.T4RDock.Services;
using Valreno.T4RDock.Services.Logger;
using Valreno.T4RDock.Services.Utils;
using Valreno.T4RDock.Services.WebServices;
using Valreno.MsiAppInstaller.Models;
using Valreno.T4RDock.Activation.Services.LicenseKeyInfoPersistance;
using Valreno.T4RDock.Activation.Events;

namespace Valreno.T4RDock.Activation
{
    public class ActivatedAppsRepository
    {
        private List<LicenseItemModel> _licenses;
        private List<LicenseItemModel> _allLicenses;
        private List<LicenseItemModel> _endedLicenses;
        /// <summary>
        /// Each inner list holds feature names, and GetLicense treats one inner list as one network
        /// license. Set to an empty list, not null, when network licences are off or cannot be
        /// read.
        /// </summary>
        private List<List<string>> _networkLicenses;

        private Dictionary<string, DateTime> maintenanceDates = new Dictionary<string, DateTime>();

        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Maintenance information per key. It starts as the locally cached copy and is replaced by
        /// server data only when the server returns at least one entry.
        /// </summary>
        private LicensesKeysInfo _licensesInformation;
        private IRepository<LicensesKeysInfo> _localLicenseInfoRepository;

        public List<LicenseItemModel> Licenses
        {
            get { return _licenses; }
            private set { _licenses = value; }
        }

        public List<LicenseItemModel> AllLicenses
        {
            get { return _allLicenses; }
            private set { _allLicenses = value; }
        }

        public LicensesKeysInfo LicensesInformation
        {
            get { return _licensesInformation; }
            private set { _licensesInformation = value; }
        }

        public List<LicenseItemModel> EndedLicenses
        {
            get { return _endedLicenses; }
            private set { _endedLicenses = value; }
        }

        public List<List<string>> NetworkLicenses
        {
            get { return _networkLicenses; }
            private set { _networkLicenses = value; }
        }

        public ActivatedAppsRepository(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Because of this subscription, any publisher of ReloadActivatedAppsEvent, such as a
            // network check-in, triggers Reload on this instance.
            _eventAggregator.GetEvent<ReloadActivatedAppsEvent>().Subscribe(Reload);
            _localLicenseInfoRepository = LicensesKeysInfo.ConstructRepository();
        }
        
        public LicenseItemModel GetLicenceByActivationKey(string activationKey)
        {
            try
            {
                // A null, empty or whitespace key returns null without searching. A key with no
                // match also gets null from Find, and if Licenses is still null before
                // ReadLicenses, the exception is logged and null is returned.
                if (!string.IsNullOrWhiteSpace(activationKey))
                {
                    return Licenses.Find(x => x.ActivationKey == activationKey);
                }
            }
            catch(Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:03b2603cb164437f9d60254b1d468dc6\nUnexpected error occurred", ex, LogMessageType.Error);
            }
            return null;
        }

        public void ReadLicenses()
        {
            try
            {
                LoggerInternal.WriteLine("InfoId:4bec5542-bdf4-4c39-a912-4b7ff653aef2\nExtracting standalone licenses");
                var deactivatedLicensesKeys = DeactivationUtils.GetDeactivatedLicensesKeys();
                // Licenses must be assigned before LoadStandaloneKeysProductInformation, which
                // reads it to build the key list and to attach maintenance dates. Valid licenses
                // exclude keys recorded as deactivated; AllLicenses does not filter them.
                Licenses = LicenseRepository.RetrieveValidLicenses(SpAgent.Product, deactivatedLicensesKeys).ToList();
                AllLicenses = LicenseRepository.RetrieveAllLicenses(SpAgent.Product).ToList();
                LoadStandaloneKeysProductInformation();
                // Published only after maintenance dates are attached, so listeners see the
                // updated license items.
                _eventAggregator.GetEvent<ReloadLicenseListEvent>().Publish();

                LoggerInternal.WriteLine("InfoId:6e57cf85-c629-4885-997b-a1fc9e91de00\nExtracting ended standalone licenses");
                EndedLicenses = LicenseRepository.RetrieveEndedLicenses(SpAgent.Product).ToList();

                LoggerInternal.WriteLine("InfoId:cc8157c6-4dd0-48b3-87dd-6fa9dfbfac7d\nExtracting network licenses");
                // GetNetworkFeatures returns an empty list instead of null, so later loops over
                // NetworkLicenses need no null check.
                NetworkLicenses = GetNetworkFeatures();

                LoggerInternal.WriteLine("InfoId:ebe076f2-c493-4683-9e06-151efc723f1f\nChecking ServerConnectionAvailable");
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:c3293f5d4cad430e8d667dcfab0e8789\nUnexpected error occurred", ex, LogMessageType.Error);
            }
        }

        public void LoadStandaloneKeysProductInformation()
        {
            try
            {
                // The cached copy is loaded first, so LicensesInformation still has data when the
                // server is unreachable or returns nothing.
                _licensesInformation = _localLicenseInfoRepository?.Load();

                if (InternetConnectionService.ServerConnectionAvailable())
                {
                    List<MaintenanceLicenseModel> maintenanceLicenseDatesFromServer = RetrieveLicensesInformationByKeysFromServer();

                    // A null or empty server result keeps the cached copy rather than overwriting
                    // it with nothing.
                    if (maintenanceLicenseDatesFromServer != null && maintenanceLicenseDatesFromServer.Count > 0)
                    {
                        _licensesInformation = new LicensesKeysInfo { LicsKeysInfos = maintenanceLicenseDatesFromServer };
                        _localLicenseInfoRepository.Save(_licensesInformation);
                    }

                    // Both steps run on the server result even when it is empty; each treats null
                    // or an empty list as nothing to do.
                    LoadAndSetMaintenanceDates(maintenanceLicenseDatesFromServer);
                    ReactivateLicenses(maintenanceLicenseDatesFromServer);
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:9b11237cbc31489d9b59732849267967\nUnexpected error occurred", ex, LogMessageType.Error);
            }
        }

        private void LoadAndSetMaintenanceDates(List<MaintenanceLicenseModel> maintenanceLicenseDatesFromServer)
        {
            try
            {
                if (maintenanceLicenseDatesFromServer != null)
                {
                    // Only subscribed licenses receive a maintenance date; others keep whatever
                    // MaintenanceValidUntil they already had.
                    var subscribedLicenses = Licenses.Where(x => x.LicenseLifeCycle == AppActivationStatus.Subscribed).ToList();

                    foreach (var license in subscribedLicenses)
                    {
                        // checks if there is a match between the license key and the key of the maintenance date model
                        try
                        {
                            var maintenanceLicense = maintenanceLicenseDatesFromServer.Find(l => l.Code == license.ActivationKey);

                            if (maintenanceLicense != null)
                            {
                                // If ValidUntil does not parse, TryParse leaves validUntil as
                                // DateTime.MinValue and that value is stored. The per-license try
                                // keeps one bad entry from stopping the rest.
                                DateTime.TryParse(maintenanceLicense.ValidUntil, out DateTime validUntil);
                                license.MaintenanceValidUntil = validUntil;
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerInternal.WriteLine("ErrId:ecce0f6e503f47898da564e77438d1e3\nUnexpected error occurred", ex, LogMessageType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:15b45f259c954c3e900d203c27295436\nLoad maintenance dates error", ex, LogMessageType.Error);
            }
        }

        private void ReactivateLicenses(List<MaintenanceLicenseModel> maintenanceLicenseDatesFromServer)
        {
            try
            {
                // Only entries whose Refresh flag is set trigger a reactivation, one
                // StartReactivationEvent per key. Entries taken from
                // RepositoryOptionProvider.MaintenanceDates have had the flag cleared, so that
                // path publishes nothing.
                var licenseToRefresh = maintenanceLicenseDatesFromServer?.Where(x => x.Refresh)?.ToList();
                if (licenseToRefresh != null && licenseToRefresh.Any())
                {
                    foreach (var license in licenseToRefresh)
                    {
                        _eventAggregator.GetEvent<StartReactivationEvent>().Publish(new StartReactivationEventArgs { ReactivationKey = license.Code });
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:99bc650c730b40c595011abff9ebc91f\nUnexpected error occurred", ex, LogMessageType.Error);
            }
        }

        public List<MaintenanceLicenseModel> RetrieveLicensesInformationByKeysFromServer()
        {
            List<MaintenanceLicenseModel> maintenanceLicenseModelsList = new List<MaintenanceLicenseModel>();

            try
            {

                List<string> licenseList = new List<string>();
                // The key list mirrors Licenses one to one, duplicates included. With no licenses
                // the server is not called and an empty list is returned.
                Licenses.ForEach(x => licenseList.Add(x.ActivationKey));

                if (!licenseList.Any())
                {
                    return new List<MaintenanceLicenseModel>();
                }

                if (RepositoryOptionProvider.MaintenanceDates != null)
                {
                    // Refresh is cleared on the cached entries before any return, so a cached
                    // answer can never request reactivation.
                    RepositoryOptionProvider.MaintenanceDates.ForEach(x => x.Refresh = false);

                    List<string> keysInCommon = licenseList.Intersect(RepositoryOptionProvider.MaintenanceDates.Select(x => x.Code)).ToList();

                    // The cache is reused only when the key sets match exactly. For keys {A, B}
                    // and cached codes {A, B}, the intersection is 2, equal to both counts, so the
                    // cache is returned. Cached codes {A, B, C} give 2 against 3, so the service
                    // is called. Intersect drops duplicates, so keys {A, A} against cache {A} give
                    // 1 against 2 and also go to the service.
                    if (keysInCommon.Count == RepositoryOptionProvider.MaintenanceDates.Count && keysInCommon.Count == licenseList.Count)
                    {
                        return RepositoryOptionProvider.MaintenanceDates;
                    }
                }

                var maintenanceDatesService = new LicenseMaintenanceDatesWebRequestService();

                try
                {
                    // A failure here is logged on its own and leaves the empty list created at the
                    // start, so callers get no server data rather than an exception.
                    maintenanceLicenseModelsList = maintenanceDatesService.GetMaintenanceDates(licenseList);
                }
                catch (Exception ex)
                {
                    LoggerInternal.WriteLine("ACTIVATED APPS: Maintenance dates not available error", ex, LogMessageType.Error);
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:cb0e6b92956e4562b242b08ba11d60ba\nUnexpected error occurred", ex, LogMessageType.Error);
            }

            return maintenanceLicenseModelsList;
        }

        public void LoadAppActivationStatus(AppModel app)
        {
            try
            {
                // Free apps are settled before any license lookup.
                if (app.IsFree())
                {
                    app.ActivationStatus = AppActivationStatus.Free;
                    return;
                }

                // Feature names are lowercased but AppShortNameInternal is compared as is, so only
                // a lower-case internal name can match. Null features are skipped through the
                // null-conditional call.
                var anyLicenseHasApp = Licenses
                    .Any(l => l.Features.Any(f => f?.ToLower() == app.AppShortNameInternal));

                if (anyLicenseHasApp)
                {
                    var allAppLicenses = Licenses.Where(a => a.Features.Any(n => n?.ToLower() == app.AppShortNameInternal)).ToList();
                    if (allAppLicenses.Count == 1)
                    {
                        SetAppActivationStatus(allAppLicenses[0], app);
                    }
                    else
                    {
                        // With several matching licenses, the first that is neither trial nor
                        // ended wins. Failing that, the first trial wins, and failing that, the
                        // first in list order.
                        var licenseWithPriority = allAppLicenses.Where(l => !l.IsTrial && l.LicenseLifeCycle != AppActivationStatus.Ended).FirstOrDefault();

                        if (licenseWithPriority != null)
                        {
                            SetAppActivationStatus(licenseWithPriority, app);
                        }
                        else
                        {
                            licenseWithPriority = allAppLicenses.Find(l => l.IsTrial);

                            if (licenseWithPriority == null)
                            {
                                licenseWithPriority = allAppLicenses.FirstOrDefault();
                            }

                            SetAppActivationStatus(licenseWithPriority, app);
                        }
                    }
                }
                else
                {
                    // Without a license, a paid app counts as not purchased. Any other non-free
                    // app is reported as activated with no license type.
                    if (app.AppCommerceType == AppCommercialType.Paid)
                    {
                        app.ActivationStatus = AppActivationStatus.NotPurchased;
                    }
                    else
                    {
                        app.LicenseType = LicenseType.NoLicence;
                        app.ActivationStatus = AppActivationStatus.Activated;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:a70bb79fdfae4fe99dbd24ff307c40a0\nUnexpected error occurred", ex, LogMessageType.Error);
            }
        }

        private void SetAppActivationStatus(LicenseItemModel license, AppModel app)
        {
            var features = license.Features;
            var tags = license.Tags;

            // The subscription-period tag sets a base status: a non-trial license with fewer than
            // 60 days gets SubscriptionExpired, otherwise Subscribed. For example, "30" on a
            // non-trial license gives SubscriptionExpired, while "30" on a trial or "90" on any
            // license gives Subscribed. A missing or non-numeric tag leaves the status unchanged.
            if (tags.Any(a => a.Key == "L:SubscriptionLicensePeriod") &&
                int.TryParse(tags["L:SubscriptionLicensePeriod"], out int subscriptionDays))
            {
                app.ActivationStatus = ((subscriptionDays < 60) && !license.IsTrial)
                    ? AppActivationStatus.SubscriptionExpired
                    : AppActivationStatus.Subscribed;
            }

            if (features.Any(a => a?.ToLower() == app.AppShortNameInternal))
            {
                bool isNetwork = license.IsNetworkLicence;
                bool isSubscription = license.IsSubscription;
                bool isTrial = license.IsTrial;

                // Branch order sets precedence: network over subscription, then trial, ended and
                // free. The network and subscription branches change only LicenseType, keeping the
                // status from the tag step. A trial license reaches the Trial branch only when it
                // is neither network nor subscription.
                if (isNetwork)
                {
                    app.LicenseType = LicenseType.NetworkLicence;
                }
                else if (isSubscription)
                {
                    app.LicenseType = LicenseType.SubscriptionLicence;
                }
                else if (isTrial)
                {
                    app.ActivationStatus = AppActivationStatus.Trial;
                    app.LicenseType = LicenseType.SubscriptionLicence;
                }
                else if(license.LicenseLifeCycle == AppActivationStatus.Ended)
                {
                    app.ActivationStatus = AppActivationStatus.Ended;
                    app.LicenseType = LicenseType.NoLicence;
                }
                else if(app.AppCommerceType == AppCommercialType.Free)
                {
                    app.ActivationStatus = AppActivationStatus.Free;
                }

                // These fields are copied from the chosen license in every branch, the ended one
                // included.
                app.ValidUntil = license.ValidUntil;
                app.ActiveLicenseKey = license.ActivationKey;
                app.MaintenanceValidUntil = license.MaintenanceValidUntil;
            }
        }

        public IEnumerable<string> GetActivatedFeaturesByLicenseKey(string key)
        {
            return GetLicenceByActivationKey(key).Features;
        }

        private void Reload()
        {
            // ReadLicenses already publishes ReloadLicenseListEvent; Reload publishes it again,
            // then ReloadAllAppsEvent, once the new lists are in place.
            ReadLicenses();
            LoggerInternal.WriteLine("InfoId:ed96210d-d632-4d53-a5f1-e559e417fef7\nCall ReadLicenses()\nActivatedAppsRepository -> Reload()");

            _eventAggregator.GetEvent<ReloadLicenseListEvent>().Publish();
            _eventAggregator.GetEvent<ReloadAllAppsEvent>().Publish();
        }

        private LicenseItemModel GetLicense(string featureName)
        {
            try
            {
                List<LicenseItemModel> licensesList = new List<LicenseItemModel>();

                // Standalone licenses are matched case-insensitively, and a license is added once
                // for each matching feature entry.
                if (!string.IsNullOrWhiteSpace(featureName))
                {
                    foreach (LicenseItemModel license in Licenses)
                    {
                        foreach (string feature in license.Features)
                        {
                            if (feature.ToLower() == featureName.ToLower())
                            {
                                licensesList.Add(license);
                            }
                        }
                    }
                }

                // Each network feature list containing the name adds one placeholder license
                // marked IsNetworkLicence; the break stops after the first match in that list. A
                // null featureName reaches ToLower here when NetworkLicenses is non-empty; the
                // exception is logged and null is returned.
                foreach (var networkLicense in NetworkLicenses)
                {
                    foreach (var feature in networkLicense)
                    {
                        if (feature.ToLower() == featureName.ToLower())
                        {
                            licensesList.Add(new LicenseItemModel() { IsNetworkLicence = true });
                            break;
                        }
                    }
                }

                if (licensesList.Count > 0)
                {
                    // A standalone license is preferred, and among those the one with the latest
                    // ValidUntil wins. Only when none exists is the first network placeholder
                    // returned; with no matches the method returns null.
                    LicenseItemModel lastAddedLicense = licensesList.FindAll(x => x.IsNetworkLicence == false).OrderBy(y => y.ValidUntil).LastOrDefault();

                    if (lastAddedLicense == null)
                    {
                        lastAddedLicense = licensesList.FindAll(x => x.IsNetworkLicence == true).FirstOrDefault();
                    }

                    return lastAddedLicense;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:56e8a94e734f495c817638742e820793\nUnexpected error occurred", ex, LogMessageType.Error);
            }

            return null;
        }

        private List<List<string>> GetNetworkFeatures()
        {
            try
            {
                // Network features are read only when the setting is on; when it is off or the
                // read fails, an empty list is returned.
                if (SettingsModel.UseNetworkLicences)
                {
                    NetworkLicenseFeaturesExtractor networkLicenseFeaturesExtractor = new NetworkLicenseFeaturesExtractor();
                    return networkLicenseFeaturesExtractor.Extract();
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:dee9303068b14a32940f0b6c9024272c\nNetwork licences read error", ex, LogMessageType.Error);
            }

            return new List<List<string>>();
        }
    }
}
