/*
 * View model behind the activation and license-management screen: it holds the typed activation
 * key, a set of mode flags and whichever child view model the screen shows through
 * CurrentContentTemplate, and it switches that content in response to bound commands and to events
 * received through the Prism event aggregator. Load creates the activated-apps repository, the
 * client-info repository and the local and network license list view models that most later
 * members use. Activation by key goes through ActivationByKeyService, then licenses are re-read
 * and any earlier license that disappeared is reactivated. Trials are requested from a web
 * endpoint, whose returned code is decrypted into ActivationKey; deactivation, free-tool
 * registration and network release go through the SpAgent API and publish events for other
 * components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Valreno.T4RDock.Activation.ActivationControllers;
using Valreno.T4RDock.Activation.Events;
using Valreno.T4RDock.Activation.MainViewModel;
using Valreno.T4RDock.Activation.Models;
using Valreno.T4RDock.Activation.NLM;
using Valreno.T4RDock.Activation.Services;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Data.Interfaces;
using Valreno.T4RDock.Events;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;
using Valreno.T4RDock.Models.Constants;
using Valreno.T4RDock.Models.ExtensionMethods;
using Valreno.T4RDock.Models.Helper;
using Valreno.T4RDock.Mui;
using Valreno.T4RDock.Repositories;
using Valreno.T4RDock.Services;
using Valreno.T4RDock.Services.Logger;
using Valreno.T4RDock.Services.Utils;
using Valreno.T4RDock.Services.WebServices;
using Microsoft.Win32;
using Prism.Events;
using RegistryUtils = Valreno.T4RDock.Services.Utils.RegistryUtils;
using Sp.Agent;
using MessageBox = System.Windows.MessageBox;
using ActivationResult = Valreno.T4RDock.Activation.Services.ActivationResult;

namespace Valreno.T4RDock.Activation
{
    /// <summary>
    /// Acts as its own default content: assigning this instance to CurrentContentTemplate shows the
    /// plain activation form. The Error property and the string indexer supply per-property
    /// validation for the key box.
    /// </summary>
    public class ActivationViewModel : ViewModelBaseWithUIValidation, IActivationViewModel
    {
        private IEventAggregator _eventAggregator;
        private ActivationByKeyService _activationByKeyService;
        private IRepository<ClientInfoProvider> _clientInfoProvider;
        private ActivatedAppsRepository _activatedAppsRepository;
        public Dispatcher ParentDispatcher { get; set; }

        /// <summary>
        /// Holds either this instance or one of the child view models; the view picks its template
        /// from this value.
        /// </summary>
        private IViewModel _currentContentTemplate;
        /// <summary>
        /// Created by Load and shared with the network-license screens. SetCurrentTemplateInternal,
        /// ManageLicenses and OpenNetworkLicenseManager dereference it.
        /// </summary>
        private NLMViewModel _nlm;
        private ClientInfoViewModel _clientInfoViewModel;
        /// <summary>
        /// Created by Load, or lazily by ActivateAppsAsync. Its AllActiveLicenses and
        /// SelectedLicenses feed StartActivation and Deactivate.
        /// </summary>
        private LicenseListViewModel _licenseListViewModel;
        private ManualActivationViewModel _manualActivationModel;
        private AdvancedOptionsViewModel _advancedOptionsVm;
        private bool _trialConfirmationVisible;
        /// <summary>
        /// Mode flags the view binds to. Refresh clears the first four of them together with
        /// IsNlmMode, and ManageLicenses clears all of them except IsTrialMode and
        /// TrialConfirmationVisible.
        /// </summary>
        private bool _isTrialMode;
        private bool _isFreeToolRegistration;
        private bool _isLicenseManagement;
        private bool _isNetworkManagementMode;

        /// <summary>
        /// Pack name, short name and GUID of the product being trialled or registered. StartTrial
        /// and StartFreeToolRegistration set them; SendTrialRequest, GetTrialCode and
        /// CompleteFreeToolRegistration read them. Refresh blanks the name and the GUID but leaves
        /// the short name.
        /// </summary>
        private string _packToBeActivatedName;
        private string _packToBeActivatedShortName;
        private string _packToBeActivatedGuid;
        private bool _isAdvancedOptionsMode;
        private string _activationKey;
        private IAllAppsRepository _allAppsRepo;
        private List<string> _licKeysBeforeActivation = new List<string>();
        private bool _forLicenseManagementOnly;

        /// <summary>
        /// Commands and event subscriptions are wired here, before Load has run, so any handler
        /// that touches the license list or the NLM view model relies on Load having created them
        /// by the time its event fires.
        /// </summary>
        public ActivationViewModel(IEventAggregator eventAggregator, IAllAppsRepository allAppsRepo)
        {
            this._eventAggregator = eventAggregator;
            this._activationByKeyService = new ActivationByKeyService();
            this._allAppsRepo = allAppsRepo;
            this._forLicenseManagementOnly = false;
            this.LoadCommands();
            this.LoadEvents();
        }

        /// <summary>
        /// Assigned only in StartTrial. FaqLink and FaqLinkText read it, and SendTrialRequest sends
        /// it as a string in the trial request.
        /// </summary>
        public TrialType ProductTrialType { get; private set; }

        /// <summary>
        /// Recomputed on each read from ProductTrialType. Nothing raises a change notification for
        /// it when the trial type changes.
        /// </summary>
        public string FaqLink
        {
            get
            {
                return this.GetFaqLink();
            }
        }

        public string FaqLinkText
        {
            get
            {
                return this.GetFaqLinkText();
            }
        }

        /// <summary>
        /// Returns the FAQ address only for TrialType.FreeTrial. Every other trial type, and any
        /// exception (which is logged), yields an empty string, so a binding can hide the link on
        /// empty.
        /// </summary>
        private string GetFaqLink()
        {
            try
            {
                if (this.ProductTrialType == TrialType.FreeTrial)
                {
                    return "https://www.vendor.example/blog/30-day-trial-faq";
                }
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:a62a3aea-92ad-431e-9de2-03eb273af83d\nUnexpected error occurred", e, LogLevel.Error);
            }

            return string.Empty;
        }

        /// <summary>
        /// Counterpart of GetFaqLink for the translated link caption: it is non-empty only for
        /// FreeTrial. Exceptions here are swallowed without logging, so the caption simply comes
        /// back empty.
        /// </summary>
        private string GetFaqLinkText()
        {
            try
            {
                if (this.ProductTrialType == TrialType.FreeTrial)
                {
                    return MuiHelper.TranslateText("labelSeeFaqForMorInfo", "See FAQ for more info");
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Load writes the backing field directly, so this setter's notification fires only when
        /// the property is assigned from outside.
        /// </summary>
        public NLMViewModel Nlm
        {
            get
            {
                return this._nlm;
            }
            set
            {
                this._nlm = value;
                this.OnPropertyChanged("Nlm");
            }
        }

        public ClientInfoViewModel ClientInfoViewModel
        {
            get
            {
                return this._clientInfoViewModel;
            }
            set
            {
                this._clientInfoViewModel = value;
                this.OnPropertyChanged("ClientInfoViewModel");
            }
        }

        public LicenseListViewModel LicenseListModel
        {
            get
            {
                return this._licenseListViewModel;
            }
            set
            {
                this._licenseListViewModel = value;
                this.OnPropertyChanged("LicenseListModel");
            }
        }

        /// <summary>
        /// Load creates this only when the server is unreachable at load time, passing the key as
        /// it stands then, which may still be null.
        /// </summary>
        public ManualActivationViewModel ManualActivationModel
        {
            get
            {
                return this._manualActivationModel;
            }

            set
            {
                this._manualActivationModel = value;
                this.OnPropertyChanged("ManualActivationModel");
            }
        }

        public bool IsAdvancedOptionsMode
        {
            get
            {
                return _isAdvancedOptionsMode;
            }
            set
            {
                _isAdvancedOptionsMode = value;
                this.OnPropertyChanged("IsAdvancedOptionsMode");
            }
        }

        /// <summary>
        /// A plain flag with no change notification; the constructor starts it at false.
        /// </summary>
        public bool ForLicenseManagementOnly {
            get => this._forLicenseManagementOnly;
            set => this._forLicenseManagementOnly = value;
        }

        public IViewModel CurrentContentTemplate
        {
            get
            {
                return this._currentContentTemplate;
            }

            set
            {
                this._currentContentTemplate = value;
                this.OnPropertyChanged("CurrentContentTemplate");
            }
        }

        /// <summary>
        /// The value is normalised before the change notification is raised, so bindings and
        /// validation see the cleaned key. Null or empty becomes an empty string, and the
        /// typographic dash characters and the macron sign become an ASCII hyphen. For example, a
        /// pasted "ABCDE–FGHIJ" is stored as "ABCDE-FGHIJ".
        /// </summary>
        public string ActivationKey
        {
            get
            {
                return _activationKey;
            }
            set
            {
                _activationKey = value;

                try
                {
                    if (string.IsNullOrEmpty(_activationKey))
                    {
                        _activationKey = string.Empty;
                    }

                    _activationKey = _activationKey.Replace("—", "-");
                    _activationKey = _activationKey.Replace("–", "-");
                    _activationKey = _activationKey.Replace("‐", "-");
                    _activationKey = _activationKey.Replace("¯", "-");
                }
                catch
                {
                }

                this.OnPropertyChanged("ActivationKey");
            }
        }

        /// <summary>
        /// Compared against the normalised key in both CanActivate and the validation indexer, so a
        /// key of 28 or 30 characters is rejected before the format check runs.
        /// </summary>
        public int ActivationKeyRequiredLength
        {
            get { return 29; }
        }

        /// <summary>
        /// CanActivate checks this first; it changes only through SetActivationInProgress and
        /// raises no change notification.
        /// </summary>
        public bool IsActivationInProgress { get; private set; }

        /// <summary>
        /// Not cached: each read performs a fresh connection check, so every CanActivate,
        /// CanAddLicenses and Load evaluation queries the server again.
        /// </summary>
        public bool IsOffline
        {
            get
            {
                return !InternetConnectionService.ServerConnectionAvailable();
            }
        }

        public bool IsTrialMode
        {
            get
            {
                return this._isTrialMode;
            }
            set
            {
                this._isTrialMode = value;
                this.OnPropertyChanged("IsTrialMode");
            }
        }

        public bool IsLicenseManagementMode
        {
            get
            {
                return this._isLicenseManagement;
            }
            set
            {
                this._isLicenseManagement = value;
                this.OnPropertyChanged("IsLicenseManagementMode");
            }
        }

        public bool TrialConfirmationVisible
        {
            get
            {
                return _trialConfirmationVisible;
            }
            set
            {
                _trialConfirmationVisible = value;
                this.OnPropertyChanged("TrialConfirmationVisible");
            }
        }

        public bool IsFreeToolRegistration
        {
            get
            {
                return this._isFreeToolRegistration;
            }
            set
            {
                this._isFreeToolRegistration = value;
                this.OnPropertyChanged("IsFreeToolRegistration");
            }
        }

        public bool IsNlmMode
        {
            get
            {
                return _isNetworkManagementMode;
            }
            set
            {
                _isNetworkManagementMode = value;
                OnPropertyChanged(nameof(IsNlmMode));
            }
        }

        public AdvancedOptionsViewModel AdvancedOptionsVm
        {
                get
                {
                    return _advancedOptionsVm;
                }
                set
                {
                    _advancedOptionsVm = value;
                    OnPropertyChanged(nameof(AdvancedOptionsVm));
                }
        }

        /// <summary>
        /// The RelayCommandWithRS commands take a can-execute predicate (CanActivate,
        /// CanGetTrialCode, CanCompleteFreeToolRegistration, CanAddLicenses). The RelayCommand ones
        /// are built with an execute action only.
        /// </summary>
        public RelayCommandWithRS ActivateCommand { get; private set; }
        public RelayCommandWithRS GetTrialCodeCommand { get; private set; }
        public ICommand CancelActivationCommand { get; private set; }
        public ICommand CancelTrialCommand { get; private set; }
        public ICommand CancelFreeToolRegistrationCommand { get; private set; }
        public RelayCommandWithRS RegisterFreeToolCommand { get; private set; }
        public ICommand CloseLicenseManagerCommand { get; private set; }
        public ICommand AddLicensesCommand { get; private set; }
        public ICommand ManageNetworkLicensesCommand { get; private set; }
        public ICommand ReleaseLicensesCommand { get; private set; }
        public ICommand ShowAdvancedOptionsCommand { get; private set; }

        /// <summary>
        /// AddLicensesCommand is bound to Refresh, so "add licenses" resets the screen to a blank
        /// activation form, and it is enabled only while online.
        /// </summary>
        private void LoadCommands()
        {
            this.ActivateCommand = new RelayCommandWithRS(this.StartActivation, this.CanActivate);
            this.GetTrialCodeCommand = new RelayCommandWithRS(GetTrialCode, CanGetTrialCode);
            this.CancelActivationCommand = new RelayCommand(CancelActivation);
            this.CancelTrialCommand = new RelayCommand(this.LeaveTrialMode);
            this.CancelFreeToolRegistrationCommand = new RelayCommand(this.CloseFreeToolRegistrationForm);
            this.RegisterFreeToolCommand = new RelayCommandWithRS(this.CompleteFreeToolRegistration, this.CanCompleteFreeToolRegistration);
            this.CloseLicenseManagerCommand = new RelayCommand(this.CloseLicenseManager);
            this.AddLicensesCommand = new RelayCommandWithRS(Refresh, CanAddLicenses);
            ManageNetworkLicensesCommand = new RelayCommand(OpenNetworkLicenseManager);
            ReleaseLicensesCommand = new RelayCommand(ReleaseLicenses);
            ShowAdvancedOptionsCommand = new RelayCommand(ShowAdvancedOptions);
        }

        /// <summary>
        /// Releases network licenses by asking the distributed licensing API to acquire an empty
        /// feature set. It then notifies free-tool listeners, leaves license-management mode,
        /// clears the list selection and returns to the previous view. If Acquire throws, none of
        /// the later steps run: the error is only logged and the current view stays.
        /// </summary>
        private void ReleaseLicenses(object obj)
        {
            try
            {
                LoggerInternal.WriteLine("Releasing network licenses");
                Sp.Agent.SpAgent.Distributed.Acquire(features => Enumerable.Empty<string>());
                this._eventAggregator.GetEvent<FreeToolLoadEvent>().Publish();
                IsLicenseManagementMode = false;
                _licenseListViewModel.DisableSelection(null);
                LoggerInternal.WriteLine("Releasing network licenses completed. Returning to previous view");
                this._eventAggregator.GetEvent<LoadPreviousViewModelEvent>().Publish();
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:83e3b40fd37d4c36aff743b53581b110\nUnexpected error occurred", e, LogLevel.Error);
            }
        }

        /// <summary>
        /// ShowNlmMainViewEvent carries no payload, so it is routed through
        /// SetCurrentTemplateInternal with the NLM type. That reloads the network list exactly as
        /// an OpenActivationViewEvent for that type would.
        /// </summary>
        private void LoadEvents()
        {
            this._eventAggregator.GetEvent<OpenActivationViewEvent>().Subscribe(this.SetCurrentTemplate);
            this._eventAggregator.GetEvent<ContinueActivationEvent>().Subscribe(this.StartActivation);
            this._eventAggregator.GetEvent<OpenLicenseManagerEvent>().Subscribe(this.ManageLicenses);
            this._eventAggregator.GetEvent<BorrowLicenseEvent>().Subscribe(this.BorrowLicense);
            this._eventAggregator.GetEvent<ShowNlmMainViewEvent>().Subscribe(() => this.SetCurrentTemplateInternal(typeof(NLMViewModel)));
        }

        /// <summary>
        /// The store check sits in its own try block so that a failure there is logged without
        /// stopping the repository setup that follows.
        /// </summary>
        public void Load()
        {
            try
            {
                SpAgent.Configuration.VerifyStoresInitialized();
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:477413f08c5441c99147a5ec653c4784\nUnexpected error occurred", e, LogLevel.Error);
            }

            try
            {
                // The repository must read licenses before the NLM and license list view models
                // are built, because both receive it and load their lists from it right away.
                this._activatedAppsRepository = new ActivatedAppsRepository(this._eventAggregator);
                this._activatedAppsRepository.ReadLicenses();

                LoggerInternal.WriteLine($"InfoId:da5e4c94-a5e9-447f-9517-562b48785a44\nCall ReadLicenses()\nFromActivationViewModel - Load");

                this._clientInfoProvider = ClientInfoProvider.ConstructRepository();
                this._nlm = new NLMViewModel(_eventAggregator, _activatedAppsRepository, _allAppsRepo);
                this._licenseListViewModel = new LicenseListViewModel(this._eventAggregator, this._activatedAppsRepository, _allAppsRepo);
                this._licenseListViewModel.LoadAllActiveLicenses();
                _nlm.LoadNetworkLicenseList();

                // Manual activation is offered only when the server was unreachable at load time.
                // Connectivity that changes later does not create or remove this view model.
                if (this.IsOffline)
                {
                    this.ManualActivationModel = new ManualActivationViewModel(this._activatedAppsRepository, this.ActivationKey);
                }

                // If anything above throws, the exception is logged and the fields after the
                // failing step stay unset, and the screen is not switched to the activation form.
                this.CurrentContentTemplate = this;

                LoggerInternal.WriteLine("MessageId:b27badde13a9488fab1db2ba73bb0608\nActivation view model loaded");
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:63164806aa764160953d2f4182a4bfc7\nUnexpected error occurred", e, LogLevel.Error);
            }
        }

        /// <summary>
        /// Refreshes per-app activation state for a product. A Bundle is handled through its own
        /// features; a Suite is walked one level down, with each sub-product's features loaded and
        /// then that sub-product's local and network rows updated. Any other product type changes
        /// nothing. A null product or an unloaded repository throws, and the exception is caught
        /// and logged.
        /// </summary>
        public void SetAppActivationStatus(ProductModel product)
        {
            try
            {
                if (product.Type == ProductType.Bundle)
                {
                    foreach (var app in product.Features)
                    {
                        this._activatedAppsRepository.LoadAppActivationStatus(app);
                        _nlm.SetAppNetworkActivationStatus(app);
                    }

                    _licenseListViewModel.UpdateProductActivationStatus(product);
                    // update network licenses table status
                    _nlm.UpdateProductNetworkActivationStatus(product);
                }

                if (product.Type == ProductType.Suite)
                {
                    foreach (var subProduct in product.Products)
                    {
                        foreach (var app in subProduct.Features)
                        {
                            this._activatedAppsRepository.LoadAppActivationStatus(app);
                            _nlm.SetAppNetworkActivationStatus(app);
                        }

                        _licenseListViewModel.UpdateProductActivationStatus(subProduct);
                        // update network licenses table status
                        _nlm.UpdateProductNetworkActivationStatus(subProduct);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:b72a32e2d6db43d79e4ee644aef1bf26\nUnexpected error occurred", e, LogLevel.Error);
            }
        }

        /// <summary>
        /// Returns the screen to an empty activation form. It does not reset the pack short name or
        /// ProductTrialType, and it requires the license list view model from Load.
        /// </summary>
        public void Refresh(object obj)
        {
            this.CurrentContentTemplate = this;
            this.ActivationKey = string.Empty;
            this.TrialConfirmationVisible = false;
            this.IsTrialMode = false;
            this.IsFreeToolRegistration = false;
            this.IsLicenseManagementMode = false;
            IsNlmMode = false;
            _packToBeActivatedName = "";
            _packToBeActivatedGuid = "";
            this._licenseListViewModel.DisableSelection(null);
        }

        /// <summary>
        /// Needs the repository created by Load or by ActivateAppsAsync; before either has run the
        /// field is null.
        /// </summary>
        public List<LicenseItemModel> GetAllActiveLicenses()
        {
            return _activatedAppsRepository.Licenses;
        }

        /// <summary>
        /// Repeats the dash normalisation of the ActivationKey setter on a local copy, then leaves
        /// the final check to the SpAgent well-formed-key test. Whitespace-only keys skip the
        /// replacements and go straight to that test.
        /// </summary>
        private bool IsActivationKeyWellFormed()
        {
            string key = ActivationKey;

            try
            {
                if (!string.IsNullOrWhiteSpace(key))
                {
                    key = key.Replace("—", "-");
                    key = key.Replace("–", "-");
                    key = key.Replace("‐", "-");
                    key = key.Replace("¯", "-");
                }
            }
            catch
            {
            }

            return SpAgent.Product.Activation.IsWellFormedKey(key);
        }

        /// <summary>
        /// Parameterless overload so the payload-free ContinueActivationEvent can subscribe
        /// directly.
        /// </summary>
        private void StartActivation()
        {
            this.StartActivation(null);
        }

        /// <summary>
        /// Activation is gated on stored client details. With none on record, the client-info form
        /// is shown instead, and the user continues later through ContinueActivationEvent.
        /// Otherwise this method only publishes StartActivationEvent, and the subscriber of that
        /// event carries out the activation. _clientInfoProvider must already exist, from Load or
        /// StartTrial.
        /// </summary>
        private void StartActivation(object obj)
        {
            LoggerInternal.WriteLine("ACTIVATION: Activation started.");

            if (this._clientInfoProvider.Load().ClientInfo is null)
            {
                this.ClientInfoViewModel = new ClientInfoViewModel(this._eventAggregator, this._clientInfoProvider);
                this.CurrentContentTemplate = ClientInfoViewModel;
            }
            else
            {
                if (this._activatedAppsRepository == null)
                {
                    this._activatedAppsRepository = new ActivatedAppsRepository(_eventAggregator);
                }

                foreach (LicenseListItemModel license in this._licenseListViewModel.AllActiveLicenses)
                {
                }

                this._eventAggregator.GetEvent<StartActivationEvent>().Publish();
            }
        }

        public string LastActivationResultMessage { get; private set; }
        public Exception LastActivationResultException { get; private set; }
        public bool LastActivationSucceeded { get; private set; }

        /// <summary>
        /// Activates the current key and returns the feature names of the resulting license, or an
        /// empty list when activation fails or the license is not found. Licenses held before the
        /// call are snapshotted, and any whose key vanished after activation is reactivated one at
        /// a time. For example, with keys A and B installed, activating C may leave A and C; B is
        /// then reactivated and the repository is re-read.
        /// </summary>
        public async Task<List<string>> ActivateAppsAsync()
        {
            var activatedFeatures = new List<string>();
            LoggerInternal.WriteLine("Activating apps");

            if (_activatedAppsRepository == null)
            {
                _activatedAppsRepository = new ActivatedAppsRepository(_eventAggregator);
                _activatedAppsRepository.ReadLicenses();
            }

            var licBeforeActivation = _activatedAppsRepository.AllLicenses;
            var result = await this._activationByKeyService.ActivateAppsAsync(this.ActivationKey);

            if (result.State == ActivationResult.Failed)
            {
                // The server's wrong-product message is matched case-insensitively and swapped for
                // a translated text; any other failure message is passed to the user as received.
                var messageText = result.Message.ToLower() == "The License associated with the provided Activation Key is not for the expected product.".ToLower()
                    ? MuiHelper.TranslateText("messageCodeNotForExpectedVersion",
                        "The code that you trying to activate is not for the expected Revit version..")
                    : result.Message;

                this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = messageText});
            }
            else
            {
                // The key is copied before the property is cleared, because the lookup of the new
                // license further down needs it.
                var licenseKey = this.ActivationKey;
                this.ActivationKey = string.Empty;

                _activatedAppsRepository.ReadLicenses();
                var licMissedAfterActivation = new List<LicenseItemModel>();

                foreach (var lic in licBeforeActivation)
                {

                    if (!_activatedAppsRepository.AllLicenses.Any(x => x.ActivationKey == lic.ActivationKey))
                    {
                        licMissedAfterActivation.Add(lic);

                        LoggerInternal.WriteLine($"InfoId:4f76a297-a1a0-477c-abbb-489211e417e1\nduring activation {lic.LicenseLifeCycle} key has been deactivated");

                        // The reactivation outcome is only logged. A failed reactivation does not
                        // change what this method returns.
                        if ((await _activationByKeyService.ActivateAppsAsync(lic.ActivationKey)).State == ActivationResult.Succeed)
                        {
                            LoggerInternal.WriteLine($"InfoId:0186a194-d0d2-47b0-8994-1516a392fe6d\n{lic.LicenseLifeCycle} key has been reactivated successfully" );
                        }
                        else
                        {
                            LoggerInternal.WriteLine($"InfoId:791ea1bf-47b2-49fb-950e-8c68933841f7\n {lic.LicenseLifeCycle} key reactivation failed");
                        }

                    }
                }

                // A second read is needed only when something was reactivated, so that the list
                // loaded below contains the restored licenses.
                if (licMissedAfterActivation.Any())
                {
                    _activatedAppsRepository.ReadLicenses();
                }

                LoggerInternal.WriteLine($"InfoId:fbd463dd-e928-4b8f-852d-17fec9a636fc\nCall ReadLicenses()\nFromActivationViewModel - ActivateAppsAsync()");

                if (this._licenseListViewModel is null)
                {
                    this._licenseListViewModel = new LicenseListViewModel(_eventAggregator, _activatedAppsRepository, _allAppsRepo);
                }

                this._licenseListViewModel.LoadAllActiveLicenses();

                var activatedLicense = _activatedAppsRepository.GetLicenceByActivationKey(licenseKey);

                // A license with a feature list, even an empty one, proceeds to reporting. An
                // empty list publishes an error but still sends the client info along with the
                // key.
                if (activatedLicense?.Features != null)
                {
                    activatedFeatures = activatedLicense.Features.ToList();

                    if (activatedFeatures.Count == 0)
                    {
                        LoggerInternal.WriteLine("ErrId:5a4066297e97445a84b014f15aa660fd\nUnexpected error occurred");
                        this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = string.Format(MuiHelper.TranslateText("messageUnexpectedError", "Unexpected error occurred: {0}"), MuiHelper.TranslateText("messageActivationKeyEmpty", "Activation key does not contain any features")) });
                    }


                    // A fresh ClientInfoViewModel is built from the provider to obtain the stored
                    // client details for the report sent with the activation.
                    this.ClientInfoViewModel = new ClientInfoViewModel(this._eventAggregator, this._clientInfoProvider);


                    var webRequestService = new WebRequestService();
                    webRequestService.SendClientInfo(this.ClientInfoViewModel.ClientInfo, licenseKey, activatedLicense, activatedFeatures);
                }
                else
                {
                    this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = MuiHelper.TranslateText("messageActivationKeyEmpty", "Activation key does not contain any features") });
                }
            }

            return activatedFeatures;
        }

        /// <summary>
        /// The checks run from cheapest to costliest: the in-progress flag, then empty key, then
        /// exact length, then the SpAgent format test, and the server reachability check last. Each
        /// rejection is logged, and can-execute may be queried often, so these lines repeat in the
        /// log. For example, a 28-character key stops at the length check.
        /// </summary>
        private bool CanActivate(object obj)
        {
            if (IsActivationInProgress)
            {
                LoggerInternal.WriteLine("LogId:9b7ba9d7-9e82-4973-8d4f-77287407cc26\nCanActivate - activation already running");
                return false;
            }

            if (string.IsNullOrEmpty(this.ActivationKey))
            {
                LoggerInternal.WriteLine("LogId:6ad20dad-9f2b-4b58-be84-6e65eb0bfcaf\nCanActivate check for key - empty key");
                return false;
            }

            if (this.ActivationKey.Length != this.ActivationKeyRequiredLength)
            {
                LoggerInternal.WriteLine("LogId:6d4ff15e-f017-4e88-b561-693f01b6e713\nKey length does not meet criteria");
                return false;
            }

            if (!this.IsActivationKeyWellFormed())
            {
                LoggerInternal.WriteLine("LogId:189686e8-80cd-4125-a7e0-6387271373e6\nActivation key is not well formed");
                return false;
            }

            if (this.IsOffline)
            {
                LoggerInternal.WriteLine("CanActivate - internet connection unavailable. State offline");
                return false;
            }

            return true;
        }

        private void SetActivationInProgress(bool isInProgress)
        {
            this.IsActivationInProgress = isInProgress;
        }

        /// <summary>
        /// The features of every selected license are gathered before any removal, so the returned
        /// list covers the whole selection even when RemoveLicense returns false for some keys.
        /// Features shared by several licenses appear once per license. Any exception yields an
        /// empty list.
        /// </summary>
        public List<string> Deactivate()
        {
            try
            {
                var features = this._licenseListViewModel.SelectedLicenses.SelectMany(f => f.Features).ToList();
                foreach (var key in this._licenseListViewModel.SelectedLicenses.Select(s => s.LicenseKey))
                {
                    RemoveLicense(key);
                }

                this._licenseListViewModel.LoadAllActiveLicenses();
                return features;
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:aee843ea2b8248b8854b61e2d10249a7\nUnexpected error occurred", e, LogLevel.Error);
            }

            return new List<string>();
        }

        /// <summary>
        /// Local removal happens only after the deactivation service reports success: the SpAgent
        /// store entry is deleted and the license is dropped from the repository's in-memory list.
        /// A rejected deactivation or any exception returns false and leaves the local license in
        /// place.
        /// </summary>
        public bool RemoveLicense(string licenseKey)
        {
            try
            {
                var deactService = new DeactivationService();

                LicenseItemModel license = this._activatedAppsRepository.GetLicenceByActivationKey(licenseKey);

                if (licenseKey != null && deactService.DeactivateLicense(license, new LicenseMapper(this._clientInfoProvider)))
                {
                    SpAgent.Product.Stores.Delete(licenseKey);

                    this._activatedAppsRepository.Licenses.Remove(license);
                    return true;
                }
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:0ed004ae0d63458e8a69052ddb439b4d\nUnexpected error occurred on License deactivation", e, LogLevel.Error);
            }

            return false;
        }

        /// <summary>
        /// Puts the screen into trial mode for one pack and builds a fresh client-info form,
        /// creating the client-info repository if Load has not. The short name is not assigned
        /// here, so SendTrialRequest uses whatever an earlier free-tool registration stored, or
        /// null.
        /// </summary>
        public void StartTrial(string packForTrialName, string packForTrialGuid, TrialType trialType)
        {
            LoggerInternal.WriteLine("ACTIVATION: Start trial clicked.");

            this.IsTrialMode = true;
            this.IsFreeToolRegistration = false;

            if (this._clientInfoProvider == null)
            {
                this._clientInfoProvider = ClientInfoProvider.ConstructRepository();
            }

            this.ClientInfoViewModel = new ClientInfoViewModel(this._eventAggregator, this._clientInfoProvider);

            this._packToBeActivatedName = packForTrialName;
            this._packToBeActivatedGuid = packForTrialGuid;
            this.ProductTrialType = trialType;
        }

        /// <summary>
        /// Requests a trial for the pack set by StartTrial and returns true only when the server
        /// reports success. A registry value keyed by the transformed pack GUID marks a product
        /// whose trial was already used. With that mark present, auto-activation returns false
        /// quietly, while a manual request cancels the activation and shows a message box. The
        /// network work runs inside Task.Run.
        /// </summary>
        public async Task<bool> SendTrialRequest(bool isAutoactivation)
        {

            bool result = false;

            RegistryKey installedToolsKey = RegistryUtils.GetInstalledToolsRegistryKey();
            string trialUsedMark = RegistryUtils.RetrieveRegisterValue(installedToolsKey, RegistryUtils.TransformGuidToHexBasedString(_packToBeActivatedGuid));

            if (!string.IsNullOrEmpty(trialUsedMark))
            {
                if (isAutoactivation)
                {
                    LoggerInternal.WriteLine("InfoId:effc08bf-1623-435a-950d-dbee5082888c\nAutoactivation failed, because product commertial or trial version been used\nProduct name: " + this._packToBeActivatedName);
                    return result;
                }

                LoggerInternal.WriteLine("InfoId:90b60594-427a-4c05-ac0a-8493436ac5d3\nAlready used a trial version of this product\nProduct name: " + this._packToBeActivatedName);

                this._eventAggregator.GetEvent<ActivationCancelledEvent>().Publish();
                MessageBox.Show(MuiHelper.TranslateText("messageAlreadyUsedTrialOfProduct", "It appears that you have already used a trial version of this product. Please contact the support team."), "IXSATO Dock");
                return result;
            }

            // For auto-activation the mark is written before the request is sent, so even a
            // request that fails leaves the product marked.
            if (isAutoactivation)
            {
                RegistryUtils.CreateUpdateValueKey(installedToolsKey, RegistryUtils.TransformGuidToHexBasedString(_packToBeActivatedGuid), "1");
            }

            bool usedGenericClientInfo = false;

            // When auto-activation has no valid client details, fixed placeholder details are
            // filled in so the request can go ahead. The flag keeps those placeholders from being
            // saved as the user's own details.
            if (isAutoactivation && ClientInfoViewModel.HasErrorsLocal())
            {
                ClientInfoViewModel.FirstName = "Audodesk AppStore";
                ClientInfoViewModel.LastName = "Auto Activated";
                ClientInfoViewModel.Email = "accounts@vendor.example";
                ClientInfoViewModel.ConfirmedEmail = ClientInfoViewModel.Email;
                ClientInfoViewModel.Newsletter = false;

                usedGenericClientInfo = true;
            }

            await Task.Run(() =>
            {
                try
                {
                    // Invalid client details in a manual request skip the request and yield false
                    // without publishing any event.
                    if (!this.ClientInfoViewModel.HasErrorsLocal())
                    {
                        LoggerInternal.WriteLine("ACTIVATION: Filling client info.");
                        var clientInfoData = this._clientInfoProvider.Load();
                        clientInfoData.ClientInfo = this.ClientInfoViewModel.ClientInfo;
                        if (!usedGenericClientInfo)
                        {
                            this._clientInfoProvider.Save(clientInfoData);
                        }

                        var request = new LicenseRequestModel();
                        request.ClientData = this.ClientInfoViewModel.ClientInfo;


                        try
                        {
                            request.ClientData.ComputerID = System.Environment.MachineName;
                        }
                        catch
                        {
                        }


                        // Trial features exclude Independent apps, and exclude free tools except
                        // the one with the PelvodorIcs GUID. For example, a pack with an
                        // Independent app, a commercial app, a plain free tool and PelvodorIcs
                        // requests only the commercial app and PelvodorIcs.
                        if (!string.IsNullOrEmpty(this._packToBeActivatedName))
                        {
                            var featuresNames = this._allAppsRepo
                                .GetProductByName(_packToBeActivatedGuid, this._packToBeActivatedName, this._packToBeActivatedShortName).Features
                                .Where(f => f.AppCommerceType != AppCommercialType.Independent && (f.AppCommerceType != AppCommercialType.FreeTool || f.Guid == AppGuid.PelvodorIcs))
                                .Select(a => a.AppShortName);


                            request.RequestedFeatures.AddRange(featuresNames);
                            request.TrialType = this.ProductTrialType.ToString();
                            request.GroupName = this._packToBeActivatedName;
                            request.RequestedFeaturesProductGuid = this._packToBeActivatedGuid;
                        }

                        var fullUrl = "https://api.dock.vendor.example/public/trials";

                        var webRequestService = new WebRequestService();
                        LoggerInternal.WriteLine("ACTIVATION: Sending client info.");
                        var response = webRequestService.SendClientInfoAndGetResponse(request, fullUrl);
                        bool isSuccess = false;
                        string code = string.Empty;

                        // A null response produces false with no user-visible error.
                        if (response != null)
                        {
                            using (response)
                            {
                                var message = new StreamReader(response.GetResponseStream()).ReadToEnd();

                                try
                                {
                                    // The response text is turned back into bytes because
                                    // DataContractJsonSerializer reads from a stream.
                                    using(var ms = new MemoryStream(Encoding.Unicode.GetBytes(message)))
                                    {
                                        var serializer = new DataContractJsonSerializer(typeof(LicenseResponceModel));
                                        var model = (LicenseResponceModel)serializer.ReadObject(ms);

                                        isSuccess = model.success == 1;
                                        code = model.code;

                                        // The returned code is stored encrypted and decrypted into
                                        // ActivationKey. An empty code clears the key, and for
                                        // auto-activation that is also logged.
                                        if(!string.IsNullOrEmpty(code))
                                        {
                                            this.ActivationKey = EncryptionDecryptionProvider.DecryptString(code);
                                        }
                                        else
                                        {
                                            if (isAutoactivation)
                                            {
                                                LoggerInternal.WriteLine("ErrId:def8e9bd-c541-4542-901d-e863a625644e\nCannot read AutoActivation key");
                                            }
                                            this.ActivationKey = string.Empty;
                                        }
                                    }
                                }
                                catch
                                {
                                    // If the JSON cannot be parsed into the model, any response
                                    // text containing both "success" and "1" anywhere counts as
                                    // success.
                                    isSuccess = message.Contains("success") && message.Contains("1");
                                }


                                if (isSuccess)
                                {
                                    // PelvodorIcs goes straight to download and install; any other
                                    // pack shows the trial confirmation and reports success to
                                    // TrialCompleteEvent subscribers.
                                    if (this._packToBeActivatedGuid == AppGuid.PelvodorIcs)
                                    {
                                        this._eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs { ProductGuid = AppGuid.PelvodorIcs });
                                    }
                                    else
                                    {
                                        this.TrialConfirmationVisible = true;
                                        this._eventAggregator.GetEvent<TrialCompleteEvent>().Publish(new TrialCompleteEventArgs { CompletionStatus = TrialCompletionStatus.Success });
                                    }


                                    result = true;
                                }
                                else
                                {
                                    // A server-supplied reason, when one can be read, is included
                                    // in the error; otherwise a generic trial error is shown.
                                    var responseMessage = new WebResponseReader().ReadResponseMessage(message);

                                    if (!string.IsNullOrWhiteSpace(responseMessage))
                                    {
                                        this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = string.Format(MuiHelper.TranslateText("messageErrorOccuredDuringTrialRequestWithParams", "Error occurred while getting free trial:\n{0}\nPlease contact support."), responseMessage) });
                                    }
                                    else
                                    {
                                        this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = string.Format(MuiHelper.TranslateText("messageErrorOccuredDuringTrialRequest", "Error occurred while getting free trial code. Please contact support.")) });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception e)
                {
                    LoggerInternal.WriteLine("ErrId:66885fc62b044550be198bd17a9b81c9\nUnexpected error occurred", e, LogLevel.Error);
                    result = false;
                }
            });

            return result;
        }

        /// <summary>
        /// Only announces the request, carrying the stored pack name and GUID. A
        /// StartTrialActivationEvent subscriber performs the trial request.
        /// </summary>
        private void GetTrialCode(object obj)
        {
            LoggerInternal.WriteLine("ACTIVATION: Get trial code clicked.");
            this._eventAggregator.GetEvent<StartTrialActivationEvent>().Publish(new StartTrialActivationEventArgs { ProductName = this._packToBeActivatedName, ProductGuid = this._packToBeActivatedGuid });
        }

        /// <summary>
        /// Reports abandonment before leaving trial mode, so subscribers learn the outcome even
        /// though no request was made.
        /// </summary>
        private void LeaveTrialMode(object obj)
        {
            this._eventAggregator.GetEvent<TrialCompleteEvent>().Publish(new TrialCompleteEventArgs { CompletionStatus = TrialCompletionStatus.TrialAbandonment });
            this.IsTrialMode = false;
        }

        /// <summary>
        /// Requires an existing client-info form with no local validation errors and a reachable
        /// server, and it re-checks the connection on each evaluation.
        /// </summary>
        private bool CanGetTrialCode(object obj)
        {
            return this.ClientInfoViewModel?.ClientInfo != null && !this.ClientInfoViewModel.HasErrorsLocal()
                                                               && InternetConnectionService.ServerConnectionAvailable();
        }

        /// <summary>
        /// Object-level error for data-error validation. Null means none, and validation happens
        /// per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Only ActivationKey is validated. An empty key returns no message, so a blank box is not
        /// flagged. A wrong length returns a message carrying the required length; for example, a
        /// 10-character key reports that 29 are needed. A key of the right length that fails the
        /// SpAgent test gets the format message.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string message = null;

                if (columnName == "ActivationKey")
                {
                    if (string.IsNullOrEmpty(this.ActivationKey))
                    {
                        message = null;
                    }
                    else if (this.ActivationKey.Length != this.ActivationKeyRequiredLength)
                    {
                        message = string.Format(MuiHelper.TranslateText("messageActivationKeyLengthRequirement", "Activation key should be exactly {0} characters long"), this.ActivationKeyRequiredLength);
                    }
                    else if (!this.IsActivationKeyWellFormed())
                    {
                        message = MuiHelper.TranslateText("messageActivationKeyWrongFormat", "Activation key is not in the correct format");
                    }
                }

                return message;
            }
        }

        /// <summary>
        /// Refresh runs first so that other modes and the old pack name and GUID are cleared before
        /// the new pack, short name included, is stored. The new client-info form uses the
        /// repository from Load, or from StartTrial when Load has not run.
        /// </summary>
        public void StartFreeToolRegistration(StartFreeToolActivationEventArgs args)
        {
            this.Refresh(null);
            this.IsFreeToolRegistration = true;
            this._packToBeActivatedName = args.PackName;
            this._packToBeActivatedGuid = args.PackGuid;
            this._packToBeActivatedShortName = args.PackShortName;
            this.ClientInfoViewModel = new ClientInfoViewModel(this._eventAggregator, this._clientInfoProvider);
        }

        private void CloseFreeToolRegistrationForm(object obj)
        {
            this.IsFreeToolRegistration = false;
            this._eventAggregator.GetEvent<FreeToolRegistrationCancelledEvent>().Publish();
        }

        /// <summary>
        /// Client details are saved before the try block, so a failure while loading or saving them
        /// escapes to the command instead of reaching the error event. After activation, an
        /// uninstalled free tool is handed off for download and install; an installed one goes
        /// straight to the completion event.
        /// </summary>
        private void CompleteFreeToolRegistration(object obj)
        {
            var clientInfoData = this._clientInfoProvider.Load();
            clientInfoData.ClientInfo = this.ClientInfoViewModel.ClientInfo;
            this._clientInfoProvider.Save(clientInfoData);

            var freeToolActivator = new FreeToolActivationController();
            var freeTool = this._allAppsRepo.GetProductByName(this._packToBeActivatedGuid, this._packToBeActivatedName, this._packToBeActivatedShortName);
            try
            {
                freeToolActivator.ExecuteFreeToolActivation(freeTool, this._packToBeActivatedGuid, this.ClientInfoViewModel.ClientInfo);

                if (!freeTool.IsInstalled())
                {
                    this._eventAggregator.GetEvent<DownloadAndInstallSingleProductEvent>().Publish(new DownloadAndInstallSingleProductEventArgs { ProductName = this._packToBeActivatedName, ProductGuid = this._packToBeActivatedGuid });
                }
                else
                {
                    this._eventAggregator.GetEvent<FreeToolActivationCompleteEvent>().Publish(new FreeToolActivationCompleteEventArgs { ActivatedFreeTool = freeTool });
                }
            }
            catch (Exception e)
            {
                LoggerInternal.WriteLine("ErrId:43bd08971c204ea29673148fc9178e05\nUnexpected error occurred", e, LogLevel.Error);

                this._eventAggregator.GetEvent<ErrorOccuredEvent>().Publish(new ErrorOccuredEventArgs { Message = string.Format(MuiHelper.TranslateText("messageUnexpectedError", "Unexpected error occurred:\n{0}"), e.Message) });
            }
        }
        /// <summary>
        /// All five conditions must hold: a valid email, a matching confirmation, a non-empty
        /// country and a newsletter choice that has a value. For example, leaving the newsletter
        /// unanswered keeps the button disabled even when every other field is valid.
        /// </summary>
        private bool CanCompleteFreeToolRegistration(object obj)
        {
            return this.ClientInfoViewModel != null && ValidationUtils.EmailValidationUtils.IsValidEmail(this.ClientInfoViewModel.Email) && this.ClientInfoViewModel.ConfirmedEmail == this.ClientInfoViewModel.Email
                && !string.IsNullOrEmpty(this.ClientInfoViewModel.CurrentCountry) && this.ClientInfoViewModel.Newsletter.HasValue;
        }


        /// <summary>
        /// Disabled while offline; this is tied to Refresh through AddLicensesCommand.
        /// </summary>
        private bool CanAddLicenses(object obj)
        {
            return !IsOffline;
        }

        /// <summary>
        /// A new options view model is built on each call. Because it is written to the field, only
        /// the CurrentContentTemplate notification tells the view about it.
        /// </summary>
        private void ShowAdvancedOptions(object obj)
        {
            _advancedOptionsVm = new AdvancedOptionsViewModel(_eventAggregator);

            IsAdvancedOptionsMode = true;
            CurrentContentTemplate = AdvancedOptionsVm;
        }

        /// <summary>
        /// Leaves advanced options and loads the network license list before the NLM content is
        /// shown. StartNlmManagementEvent is published after the content switch.
        /// </summary>
        private void OpenNetworkLicenseManager(object obj)
        {
            IsNlmMode = true;
            IsAdvancedOptionsMode = false;

            Nlm.ShowNlmWindow();
            Nlm.LoadNetworkLicenseList();
            CurrentContentTemplate = _nlm;

            this._eventAggregator.GetEvent<StartNlmManagementEvent>().Publish();
        }

        /// <summary>
        /// Clears the license selection before returning, so reopening the manager starts with
        /// nothing selected.
        /// </summary>
        private void CloseLicenseManager(object obj)
        {
            this.IsLicenseManagementMode = false;
            this._licenseListViewModel.DisableSelection(null);
            this._eventAggregator.GetEvent<LoadPreviousViewModelEvent>().Publish();
        }

        /// <summary>
        /// After announcing the cancellation, the screen returns to license management rather than
        /// the blank form.
        /// </summary>
        private void CancelActivation(object obj)
        {
            this._eventAggregator.GetEvent<ActivationCancelledEvent>().Publish();
            this.ManageLicenses();
        }

        /// <summary>
        /// Shows a checkout view model scoped to the product carried by the event.
        /// </summary>
        private void BorrowLicense(BorrowLicenseEventArgs obj)
        {
            var product = obj.ProductToBorrow;
            var viewModel = new AvailableCheckoutsViewModel(this._eventAggregator, product);
            this.CurrentContentTemplate = viewModel;
        }

        private void SetCurrentTemplate(OpenActivationViewEventArgs args)
        {
            var type = args.ViewModelType;
            SetCurrentTemplateInternal(type);
        }

        /// <summary>
        /// Maps a requested type to content. NLM and this view model reuse the existing instances,
        /// while the checkout and client-info types get new instances on each call. A null type or
        /// any type not listed leaves the current content unchanged; since the types differ, at
        /// most one branch matches.
        /// </summary>
        private void SetCurrentTemplateInternal(Type type)
        {
            if (type != null)
            {
                if (type == typeof(NLMViewModel))
                {
                    _nlm.LoadNetworkLicenseList();
                    this._nlm.ShowNlmWindow();
                    this.CurrentContentTemplate = this._nlm;
                }

                if (type == typeof(AvailableCheckoutsViewModel))
                {
                    this.CurrentContentTemplate = new AvailableCheckoutsViewModel(this._eventAggregator, this._allAppsRepo);
                }

                if (type == typeof(CurrentCheckoutViewModel))
                {
                    this.CurrentContentTemplate = new CurrentCheckoutViewModel(this._eventAggregator);
                }

                if (type == typeof(ClientInfoViewModel))
                {
                    this.CurrentContentTemplate = new ClientInfoViewModel(this._eventAggregator, this._clientInfoProvider);
                }

                if (type == typeof(ActivationViewModel))
                {
                    this.CurrentContentTemplate = this;
                }
            }
        }

        /// <summary>
        /// Both license lists are reloaded before the flags switch, so the manager opens on current
        /// data with NLM, advanced options and free-tool modes cleared.
        /// </summary>
        public void ManageLicenses()
        {
            this._licenseListViewModel.LoadAllActiveLicenses();
            this._nlm.LoadNetworkLicenseList();
            this.IsLicenseManagementMode = true;
            this.IsNlmMode = false;

            this.IsAdvancedOptionsMode = false;
            this.IsFreeToolRegistration = false;
            this.CurrentContentTemplate = this;
        }

        /// <summary>
        /// ToList returns a separate list, so callers can change it without touching the NLM view
        /// model's collection.
        /// </summary>
        public List<LicenseListItemModel> GetNetworkLicenses()
        {
            return Nlm.NetworkLicenses.ToList();
        }

        /// <summary>
        /// Resolves the products that a license's features belong to. When the key matches a stored
        /// standalone key case-insensitively, that entry's GUID is passed to the lookup; otherwise
        /// the GUID stays empty. activationKey must not be null, because it is lowercased without a
        /// guard.
        /// </summary>
        public List<ProductModel> GetProductsBeingActivated(string activationKey, List<string> features)
        {
            List<ProductModel> products = null;

            _activatedAppsRepository.LoadStandaloneKeysProductInformation();
            var productGuid = string.Empty;

            var lics = _activatedAppsRepository.LicensesInformation?.LicsKeysInfos;
            if (lics != null && lics.Any(x => x.Code.ToLower() == activationKey.ToLower()))
            {
                productGuid = lics.FirstOrDefault(x => x.Code.ToLower() == activationKey.ToLower()).Guid;

                var featuresNotInProducts = new List<string>();
                try
                {
                    // Linked this because we check if all lics features are present in Products
                    var license = _activatedAppsRepository.Licenses.FirstOrDefault(x => x.ActivationKey == activationKey);
                    if (license != null)
                    {
                        // A license feature counts as missing when none of the apps found for the
                        // license's features has an internal short name equal to the feature in
                        // lower case.
                        var featuresNotIn = license.Features.ToList().FindAll(f => !_allAppsRepo.AllProducts
                            .GetProductsByAppShortNames(license.Features, false)
                            .GetAppsByAppShortNames(license.Features)
                            .Any(a => a.AppShortNameInternal == f.ToLower()));
                        if (featuresNotIn.Any())
                        {
                            // The remaining features are matched by AppShortName to product GUIDs.
                            // Any exception in this block resets the list to empty and is logged,
                            // so it does not stop the product lookup below.
                            var featuresInProduct = license.Features.Where(lfeature => featuresNotIn.All(notInProduct => notInProduct != lfeature)).ToList();
                            featuresNotInProducts = _allAppsRepo.AllProducts.Where(x => featuresInProduct.Any(f => f == x.AppShortName)).Select(p => p.Guid).ToList();
                        }
                    }
                }
                catch (Exception e)
                {
                    featuresNotInProducts = new List<string>();
                    LoggerInternal.WriteLine("ErrId:dc4e548d-8772-4789-821f-1c61b766065a\nUnexpected error occurred\nLicense check FeaturesNotInProducts failed", e, LogLevel.Error);
                }

                // Both branches run the same lookup; the only difference is whether productGuid
                // was filled from the matched key.
                products = _allAppsRepo.AllProducts.GetProductsFromLicKeyWithCompleteListOfFeatures(features, null, productGuid);
            }
            else
            {
                products = _allAppsRepo.AllProducts.GetProductsFromLicKeyWithCompleteListOfFeatures(features, null, productGuid);
            }

            return products;
        }
    }
}
