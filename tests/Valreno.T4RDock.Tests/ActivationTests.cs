/*
 * xUnit tests of the activation screen and licence handling. Here the licence server refuses every
 * activation key, the network distributor refuses every request, and the local licence store holds
 * only what a test installs. xUnit builds a new instance for each test, so the constructor's
 * Dock.Reset runs before every one of them. Messages asserted from the vendor API, such as the
 * trial and free-tool refusals, come from its answers, so those tests need it reachable at its
 * usual host name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Prism.Events;
using Sp.Agent;
using Sp.Agent.Distributor;
using Valreno.MsiAppInstaller.Models;
using Valreno.T4RDock.Activation;
using Valreno.T4RDock.Activation.Events;
using Valreno.T4RDock.Activation.NLM;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.Constants;
using Valreno.T4RDock.Services;
using Valreno.T4RDock.Services.Utils;
using Valreno.T4RDock.Services.WebServices;
using Xunit;

namespace Valreno.T4RDock.Tests
{
    public class ActivationTests
    {
        public ActivationTests()
        {
            Dock.Reset();
        }

        [Fact]
        public void ActivationScreenLoadsTheLicencesAndOffersManualActivationOffline()
        {
            Dock.Install(Dock.Perpetual, 300, false, null, "ACT");
            Dock.Install(Dock.Ended, -1, false, null, "END");

            var viewModel = Dock.Open(new EventAggregator());
            Assert.Same(viewModel, viewModel.CurrentContentTemplate);
            // Both installed licences are counted, the ended one included, but the list model on
            // the next line shows only the Perpetual key.
            Assert.Equal(2, viewModel.GetAllActiveLicenses().Count);
            Assert.Equal(new[] { Dock.Perpetual }, viewModel.LicenseListModel.AllActiveLicenses.Select(l => l.LicenseKey));
            // Online, no manual activation model is made.
            Assert.Null(viewModel.ManualActivationModel);

            var proxy = WebRequest.DefaultWebProxy;
            // With the default proxy set to a local port that is not expected to answer, web
            // requests fail and the screen opens offline.
            WebRequest.DefaultWebProxy = new WebProxy("http://localhost:9");
            try
            {
                var offline = Dock.Open(new EventAggregator());
                Assert.True(offline.IsOffline);
                // Offline, the manual activation model lists both installed licences.
                Assert.Equal(2, offline.ManualActivationModel.InstalledLicenses.Count);
            }
            finally
            {
                // The proxy is restored in finally, so a failed assert cannot leave later tests
                // offline.
                WebRequest.DefaultWebProxy = proxy;
            }
        }

        [Fact]
        public async Task KeyIsValidatedClientInfoAskedForAndTheLicenceServersRefusalReported()
        {
            var events = new EventAggregator();
            var viewModel = Dock.Open(events);

            viewModel.ActivationKey = "AB12C";
            // A five-character key fails on length before its format is checked.
            Assert.Equal("Activation key should be exactly 29 characters long", viewModel["ActivationKey"]);
            Assert.False(viewModel.ActivateCommand.CanExecute(null));
            viewModel.ActivationKey = "AB12C-DE34F-GH56I-JK78L_MN90P";
            // The length is right at 29, but the underscore in place of the last dash fails the
            // format check.
            Assert.Equal("Activation key is not in the correct format", viewModel["ActivationKey"]);
            Assert.False(viewModel.ActivateCommand.CanExecute(null));
            viewModel.ActivationKey = "AB12C–DE34F—GH56I‐JK78L¯MN90P";
            // Dash-like characters (en dash, em dash, Unicode hyphen, macron) become plain hyphens
            // on assignment, which makes the key well formed.
            Assert.Equal("AB12C-DE34F-GH56I-JK78L-MN90P", viewModel.ActivationKey);
            Assert.Null(viewModel["ActivationKey"]);
            Assert.True(viewModel.ActivateCommand.CanExecute(null));

            bool started = false;
            events.GetEvent<StartActivationEvent>().Subscribe(() => started = true);
            viewModel.ActivateCommand.Execute(null);
            // With no client info stored, Activate shows the client info form first and holds back
            // StartActivationEvent.
            var form = Assert.IsType<ClientInfoViewModel>(viewModel.CurrentContentTemplate);
            Assert.False(started);
            // Continue stays disabled until the form is valid.
            Assert.False(form.ContinueCommand.CanExecute(null));
            Dock.FillIn(form);
            form.ContinueCommand.Execute(null);
            Assert.True(started);
            // Continuing both raised StartActivationEvent and saved the form, as reading it back
            // through a new repository shows.
            Assert.Equal("ada@example.org", ClientInfoProvider.ConstructRepository().Load().ClientInfo.Email);

            string error = null;
            events.GetEvent<ErrorOccuredEvent>().Subscribe(e => error = e.Message);
            Assert.Empty(await viewModel.ActivateAppsAsync());
            // The licence server refuses the key, so no features come back and its message reaches
            // ErrorOccuredEvent unchanged.
            Assert.Equal("The licence server refused the activation key AB12C-DE34F-GH56I-JK78L-MN90P: no licence can be issued for it.", error);
        }

        [Fact]
        public void ClientInfoFormAsksForNamesAConfirmedValidEmailAndANewsletterChoice()
        {
            var form = new ClientInfoViewModel(new EventAggregator(), ClientInfoProvider.ConstructRepository());
            Dock.FillIn(form);
            // A form filled in by Dock.FillIn has no errors. Each following step breaks one field
            // and checks its message.
            Assert.False(form.HasErrorsLocal());
            form.ConfirmedEmail = "ada@example.com";
            // A confirmation that differs from the e-mail is an error on ConfirmedEmail and
            // disables Continue.
            Assert.Equal("E-mail addresses do not match", form["ConfirmedEmail"]);
            Assert.False(form.ContinueCommand.CanExecute(null));
            form.ConfirmedEmail = "ada@example.org";

            form.Email = "ada@example";
            // Without a dot after the '@', the address is invalid.
            Assert.Equal("E-mail address is not valid", form["Email"]);
            form.Email = "ada@example.org";
            form.Newsletter = null;
            // A null choice counts as no answer.
            Assert.Equal("Please choose whether you want the newsletter", form["Newsletter"]);
            form.Newsletter = true;
            form.LastName = " ";
            // A last name of only a space is still an error.
            Assert.True(form.HasErrorsLocal());
        }

        [Fact]
        public void TrialIsAskedForWithClientInfoAndTheVendorApiRefusesIt()
        {
            var events = new EventAggregator();
            var viewModel = Dock.Open(events);
            viewModel.StartTrial("Valrizo Bronze", Dock.BundleGuid, TrialType.FreeTrial);
            Assert.True(viewModel.IsTrialMode);
            Assert.Equal("https://www.vendor.example/blog/30-day-trial-faq", viewModel.FaqLink);
            // Starting a trial switches to trial mode with the trial FAQ link. The trial code
            // command waits for valid client info.
            Assert.False(viewModel.GetTrialCodeCommand.CanExecute(null));

            Dock.FillIn(viewModel.ClientInfoViewModel);
            Assert.True(viewModel.GetTrialCodeCommand.CanExecute(null));
            StartTrialActivationEventArgs trial = null;
            events.GetEvent<StartTrialActivationEvent>().Subscribe(e => trial = e);
            viewModel.GetTrialCodeCommand.Execute(null);
            // The command publishes StartTrialActivationEvent carrying the product's name and
            // GUID.
            Assert.Equal("Valrizo Bronze", trial.ProductName);
            Assert.Equal(Dock.BundleGuid, trial.ProductGuid);

            // SendTrialRequest names WPF's MessageBox: what of it runs here is the request and the reading of its refusal
            var request = new LicenseRequestModel { GroupName = "Valrizo Bronze", ClientData = viewModel.ClientInfoViewModel.ClientInfo };
            using (var response = new WebRequestService().SendClientInfoAndGetResponse(request, "https://api.dock.vendor.example/public/trials"))
            {
                string answer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                // The vendor API refuses every trial, and its refusal is read from the "message"
                // field of the JSON answer.
                Assert.Equal("No trial of Valrizo Bronze can be granted for this computer.", new WebResponseReader().ReadResponseMessage(answer));
            }

            TrialCompleteEventArgs completion = null;
            events.GetEvent<TrialCompleteEvent>().Subscribe(e => completion = e);
            viewModel.CancelTrialCommand.Execute(null);
            // Cancelling reports the trial as abandoned and leaves trial mode.
            Assert.Equal(TrialCompletionStatus.TrialAbandonment, completion.CompletionStatus);
            Assert.False(viewModel.IsTrialMode);
        }

        [Fact]
        public void FreeToolIsRegisteredWithTheVendorApiThenInstalledOrCompleted()
        {
            var events = new EventAggregator();
            var viewModel = Dock.Open(events);
            viewModel.StartFreeToolRegistration(new StartFreeToolActivationEventArgs { PackName = "Pelvodor ICS", PackGuid = AppGuid.PelvodorIcs, PackShortName = "ICS" });
            Assert.True(viewModel.IsFreeToolRegistration);
            // Free-tool registration uses the view model's own client info form.
            var form = viewModel.ClientInfoViewModel;
            form.Email = "ada@example.org";
            form.CurrentCountry = "CZ";
            form.Newsletter = true;
            Assert.False(viewModel.RegisterFreeToolCommand.CanExecute(null));
            form.ConfirmedEmail = "ada@example.org";
            // Register becomes enabled only once the e-mail is confirmed.
            Assert.True(viewModel.RegisterFreeToolCommand.CanExecute(null));

            DownloadAndInstallSingleProductEventArgs install = null;
            FreeToolActivationCompleteEventArgs completed = null;
            string error = null;
            events.GetEvent<DownloadAndInstallSingleProductEvent>().Subscribe(e => install = e);
            events.GetEvent<FreeToolActivationCompleteEvent>().Subscribe(e => completed = e);
            events.GetEvent<ErrorOccuredEvent>().Subscribe(e => error = e.Message);
            viewModel.RegisterFreeToolCommand.Execute(null);
            Assert.Equal(AppGuid.PelvodorIcs, install.ProductGuid);
            // While the tool has no installed version, registering asks for its download and
            // install, and the client info, country included, is saved.
            Assert.Equal("CZ", ClientInfoProvider.ConstructRepository().Load().ClientInfo.Country);

            Dock.FreeTool.InstalledVersion = "1.0";
            viewModel.RegisterFreeToolCommand.Execute(null);
            // Once the tool has an installed version, registering completes with that same product
            // object instead.
            Assert.Same(Dock.FreeTool, completed.ActivatedFreeTool);
            Assert.Null(error);

            form.Email = string.Empty;
            viewModel.RegisterFreeToolCommand.Execute(null);
            // An empty e-mail gets the vendor API's refusal, prefixed with "Unexpected error
            // occurred:" and a line break.
            Assert.Equal("Unexpected error occurred:\nA free tool and the e-mail address of its user are needed.", error);
        }

        [Fact]
        public void SelectedLicencesAreDeactivatedRecordedAndRemoved()
        {
            Dock.Install(Dock.Perpetual, 300, false, null, "ACT", "BOTH");
            Dock.Install(Dock.Subscription, 300, false, "365", "SUB");
            var events = new EventAggregator();
            bool cancelled = false, previous = false;
            events.GetEvent<ActivationCancelledEvent>().Subscribe(() => cancelled = true);
            events.GetEvent<LoadPreviousViewModelEvent>().Subscribe(() => previous = true);
            var viewModel = Dock.Open(events);

            viewModel.CancelActivationCommand.Execute(null);
            Assert.True(cancelled);
            // Cancelling activation raises ActivationCancelledEvent and opens licence management.
            Assert.True(viewModel.IsLicenseManagementMode);
            var row = viewModel.LicenseListModel.AllActiveLicenses.Single(l => l.LicenseKey == Dock.Perpetual);
            // The row names the products that the key's features belong to.
            Assert.Equal(new[] { "Valrizo Bronze" }, row.ProductNames);
            row.IsSelected = true;

            // Deactivating returns the selected licence's features, records its key as deactivated
            // and removes it from the SDK store, the SDK licences and both lists. The subscription
            // licence stays everywhere.
            Assert.Equal(new List<string> { "ACT", "BOTH" }, viewModel.Deactivate());
            Assert.Equal(new[] { Dock.Perpetual }, DeactivationUtils.GetDeactivatedLicensesKeys());
            Assert.Equal(new[] { Dock.Subscription }, SpAgent.Product.Licenses.Select(l => l.ActivationKey));
            Assert.Equal(new[] { Dock.Subscription }, viewModel.GetAllActiveLicenses().Select(l => l.ActivationKey));
            Assert.Equal(new[] { Dock.Subscription }, viewModel.LicenseListModel.AllActiveLicenses.Select(l => l.LicenseKey));

            viewModel.LicenseListModel.AllActiveLicenses[0].IsSelected = true;
            viewModel.CloseLicenseManagerCommand.Execute(null);
            Assert.True(previous);
            Assert.False(viewModel.IsLicenseManagementMode);
            // Closing the manager asks for the previous view, leaves management mode and clears
            // any selection.
            Assert.Empty(viewModel.LicenseListModel.SelectedLicenses);
        }

        [Fact]
        public void AppsOfBundlesAndSuitesGetTheirStatusFromTheLicencesByPriority()
        {
            Dock.Install(Dock.Perpetual, 300, false, null, "ACT", "BOTH");
            Dock.Install(Dock.Trial, 14, true, null, "TRI", "BOTH", "BOTH2");
            Dock.Install(Dock.Subscription, 300, false, "365", "SUB");
            Dock.Install(Dock.ExpiredSubscription, 300, false, "30", "EXP");
            Dock.Install(Dock.Ended, -1, false, null, "END", "BOTH2", "FRE");
            var viewModel = Dock.Open(new EventAggregator());

            viewModel.SetAppActivationStatus(Dock.Bundle);
            // Each app's status is worked out from all installed licences.
            viewModel.SetAppActivationStatus(Dock.Suite);
            var apps = Dock.Bundle.Features.Concat(Dock.Suite.Products[0].Features).ToDictionary(a => a.AppShortName);
            Assert.Equal(AppActivationStatus.Activated, apps["ACT"].ActivationStatus);
            Assert.Equal(AppActivationStatus.Trial, apps["TRI"].ActivationStatus);
            Assert.Equal(LicenseType.SubscriptionLicence, apps["TRI"].LicenseType);
            Assert.Equal(AppActivationStatus.Subscribed, apps["SUB"].ActivationStatus);
            Assert.Equal(AppActivationStatus.SubscriptionExpired, apps["EXP"].ActivationStatus);
            Assert.Equal(AppActivationStatus.Ended, apps["END"].ActivationStatus);
            // NP is in no licence, so it is NotPurchased.
            Assert.Equal(AppActivationStatus.NotPurchased, apps["NP"].ActivationStatus);
            // FRE is only in the ended licence, so it is Ended.
            Assert.Equal(AppActivationStatus.Ended, apps["FRE"].ActivationStatus);
            // IND, also in no licence, gets NoLicence as its type.
            Assert.Equal(LicenseType.NoLicence, apps["IND"].LicenseType);
            Assert.Equal(Dock.Perpetual, apps["BOTH"].ActiveLicenseKey);
            Assert.Equal(Dock.Trial, apps["BOTH2"].ActiveLicenseKey);
            // Where licences overlap, the one still in force wins. BOTH is in the perpetual and
            // trial licences and takes the perpetual key. BOTH2 is in the trial and ended licences
            // and takes the trial key and status.
            Assert.Equal(AppActivationStatus.Trial, apps["BOTH2"].ActivationStatus);

            viewModel.SetAppActivationStatus(Dock.FreeTool);
            // The free tool's app, with no licence for it, is Free.
            Assert.Equal(AppActivationStatus.Free, Dock.FreeTool.Features[0].ActivationStatus);

            RepositoryOptionProvider.MaintenanceDates = new[] { Dock.Perpetual, Dock.Trial, Dock.Subscription, Dock.ExpiredSubscription, Dock.Ended }
                .Select(key => new MaintenanceLicenseModel { Code = key, Guid = key == Dock.Trial ? Dock.SuiteGuid : Dock.BundleGuid, ValidUntil = "2027-06-30" }).ToList();
            // The trial key's maintenance record names the suite's GUID, and the suite comes back.
            Assert.Equal(new[] { Dock.Suite }, viewModel.GetProductsBeingActivated(Dock.Trial, new List<string> { "TRI", "BOTH", "BOTH2" }));
            // This key has no maintenance record, and with these features it gives the bundle.
            Assert.Equal(new[] { Dock.Bundle }, viewModel.GetProductsBeingActivated("AB12C-DE34F-GH56I-JK78L-MN90P", new List<string> { "ACT", "TRI", "SUB", "EXP", "BOTH" }));
        }

        [Fact]
        public void NetworkLicenceManagerIsShownAndTheDistributorsRefusalLogged()
        {
            SettingsModel.UseNetworkLicences = true;
            var events = new EventAggregator();
            bool managing = false;
            events.GetEvent<StartNlmManagementEvent>().Subscribe(() => managing = true);
            var viewModel = Dock.Open(events);
            // With network licences switched on, opening the screen asks the distributor for its
            // licences. The refusal is logged, not thrown.
            Assert.Contains("The network licence distributor refused to list the network licences for this computer.", Dock.Log());

            viewModel.ManageNetworkLicensesCommand.Execute(null);
            Assert.Same(viewModel.Nlm, viewModel.CurrentContentTemplate);
            Assert.True(viewModel.IsNlmMode && viewModel.Nlm.IsNlmWindowVisible && managing);
            // After the refusal, no network licences are listed.
            Assert.Empty(viewModel.GetNetworkLicenses());

            viewModel.ReleaseLicensesCommand.Execute(null);
            // Releasing leads to an acquire request, and that refusal is logged too.
            Assert.Contains("refused to acquire network licences", Dock.Log());

            events.GetEvent<BorrowLicenseEvent>().Publish(new BorrowLicenseEventArgs { ProductToBorrow = Dock.Bundle });
            // BorrowLicenseEvent opens the checkouts view with just the product to borrow.
            Assert.Same(Dock.Bundle, Assert.IsType<AvailableCheckoutsViewModel>(viewModel.CurrentContentTemplate).Products.Single());
            events.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs { ViewModelType = typeof(AvailableCheckoutsViewModel) });
            Assert.Equal(3, Assert.IsType<AvailableCheckoutsViewModel>(viewModel.CurrentContentTemplate).Products.Count);

            SpAgent.Distributed.Checkout.Place(new Checkout(new[] { "ACT", "SUB" }, new DateTime(2027, 1, 15)));
            events.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs { ViewModelType = typeof(CurrentCheckoutViewModel) });
            var checkout = Assert.IsType<CurrentCheckoutViewModel>(viewModel.CurrentContentTemplate);
            Assert.Equal(new DateTime(2027, 1, 15), checkout.ValidUntil);
            // The current checkout view shows the checkout placed in the SDK's context: its date
            // and its features.
            Assert.Equal(new[] { "ACT", "SUB" }, checkout.Features);

            checkout.CancelCommand.Execute(null);
            // Cancel goes back to the network licence manager.
            Assert.Same(viewModel.Nlm, viewModel.CurrentContentTemplate);
            events.GetEvent<OpenActivationViewEvent>().Publish(new OpenActivationViewEventArgs { ViewModelType = typeof(ClientInfoViewModel) });
            // OpenActivationViewEvent switches to any of these views by type, including the client
            // info form.
            Assert.IsType<ClientInfoViewModel>(viewModel.CurrentContentTemplate);
        }

        [Fact]
        public void LicenceRecordsLeaveDeactivatedKeysOutKeepEndedOnesApartAndTakeCachedMaintenanceDates()
        {
            Dock.Install(Dock.Perpetual, 300, false, null, "ACT");
            Dock.Install(Dock.Subscription, 300, false, "365", "SUB");
            Dock.Install(Dock.Ended, -1, false, null, "END");
            Dock.Install(Dock.Trial, 14, true, null, "TRI");
            // The trial key is recorded as deactivated while it is still installed.
            DeactivationUtils.AddLicenseKeyToFile(Dock.Trial);
            // The cached dates cover every key that will be read, since the trial key is left out.
            RepositoryOptionProvider.MaintenanceDates = new[] { Dock.Perpetual, Dock.Subscription, Dock.Ended }
                .Select(key => new MaintenanceLicenseModel { Code = key, Guid = Dock.BundleGuid, ValidUntil = "2027-06-30", Refresh = true }).ToList();
            var events = new EventAggregator();
            var reactivated = new List<string>();
            bool appsReloaded = false;
            events.GetEvent<StartReactivationEvent>().Subscribe(e => reactivated.Add(e.ReactivationKey));
            events.GetEvent<ReloadAllAppsEvent>().Subscribe(() => appsReloaded = true);

            var repository = new ActivatedAppsRepository(events);
            repository.ReadLicenses();
            // The deactivated trial key is left out of Licenses but still counted in AllLicenses.
            // The ended key also appears in EndedLicenses.
            Assert.Equal(new[] { Dock.Perpetual, Dock.Subscription, Dock.Ended }, repository.Licenses.Select(l => l.ActivationKey));
            Assert.Equal(4, repository.AllLicenses.Count);
            Assert.Equal(Dock.Ended, repository.EndedLicenses.Single().ActivationKey);
            Assert.Equal(new DateTime(2027, 6, 30), repository.GetLicenceByActivationKey(Dock.Subscription).MaintenanceValidUntil);
            // Only the subscription takes the cached maintenance date. The perpetual licence keeps
            // the default.
            Assert.Equal(default(DateTime), repository.GetLicenceByActivationKey(Dock.Perpetual).MaintenanceValidUntil);
            Assert.Equal(3, repository.LicensesInformation.LicsKeysInfos.Count);
            Assert.Empty(reactivated);
            Assert.Equal(new[] { "SUB" }, repository.GetActivatedFeaturesByLicenseKey(Dock.Subscription));

            // with keys that the cached dates don't cover, the dates are asked of the vendor API, whose address needs the WPF theme
            DeactivationUtils.RemoveLicenseKeyFromFile(Dock.Trial);
            events.GetEvent<ReloadActivatedAppsEvent>().Publish();
            Assert.True(appsReloaded);
            Assert.Equal(4, repository.Licenses.Count);
            // With the trial key counted again, reloading raises ReloadAllAppsEvent and reads four
            // licences, and the subscription no longer has the cached date.
            Assert.Equal(default(DateTime), repository.GetLicenceByActivationKey(Dock.Subscription).MaintenanceValidUntil);
        }

        [Fact]
        public void LicenceRequestCarriesTheLicenceAndTheClientOfThisComputer()
        {
            var clientInfo = ClientInfoProvider.ConstructRepository();
            // The client info is saved first, and the mapper reads it back through the repository.
            clientInfo.Save(new ClientInfoProvider { ClientInfo = new ClientInfoModel { FirstName = "Ada", Email = "ada@example.org" } });
            var validUntil = new DateTime(2027, 3, 31);

            var request = new LicenseMapper(clientInfo).Map(new LicenseItemModel { ActivationKey = Dock.Subscription, LicenseType = "Subscription", ValidUntil = validUntil, IsSubscription = true });
            Assert.Equal(Dock.Subscription, request.ActivationKey);
            Assert.Equal("Subscription", request.LicenseType);
            Assert.Equal(validUntil, request.ValidUntil);
            Assert.True(request.IsSubscription && !request.IsTrial && !request.IsNetworkLicence);
            Assert.Equal("ada@example.org", request.ClientData.Email);
            // ComputerID is the machine name, although the saved info has none.
            Assert.Equal(Environment.MachineName, request.ClientData.ComputerID);
            // A null licence still maps, with an empty activation key.
            Assert.Equal(string.Empty, new LicenseMapper(clientInfo).Map(null).ActivationKey);
        }

        [Fact]
        public void AdvancedOptionsAreShownAndRefreshGoesBackToActivation()
        {
            var viewModel = Dock.Open(new EventAggregator());
            viewModel.ShowAdvancedOptionsCommand.Execute(null);
            Assert.True(viewModel.IsAdvancedOptionsMode);
            Assert.Same(viewModel.AdvancedOptionsVm, viewModel.CurrentContentTemplate);

            viewModel.ActivationKey = Dock.Trial;
            viewModel.Refresh(null);
            Assert.Same(viewModel, viewModel.CurrentContentTemplate);
            // Refresh with a null argument goes back to the activation view and clears the key
            // typed in.
            Assert.Equal(string.Empty, viewModel.ActivationKey);
        }
    }
}
