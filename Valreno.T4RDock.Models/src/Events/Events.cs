/*
 * Declares the Prism events that the dock's parts publish and subscribe to through the event
 * aggregator, with the payload classes that some of them carry. Events without a payload only
 * signal that something should happen. The others deliver the matching args object to each
 * subscriber.
 */
using System;
using Prism.Events;
using Valreno.T4RDock.Models;

namespace Valreno.T4RDock.Events
{
    /// <summary>
    /// LicenseListViewModel reloads its table whenever this event is published.
    /// </summary>
    public class ReloadLicenseListEvent : PubSubEvent { }
    public class ReloadAllAppsEvent : PubSubEvent { }
    public class FreeToolLoadEvent : PubSubEvent { }
    public class LoadPreviousViewModelEvent : PubSubEvent { }
    /// <summary>
    /// ClientInfoViewModel publishes this after saving the client info.
    /// </summary>
    public class ContinueActivationEvent : PubSubEvent { }
    public class OpenLicenseManagerEvent : PubSubEvent { }
    public class StartActivationEvent : PubSubEvent { }
    public class FreeToolRegistrationCancelledEvent : PubSubEvent { }
    public class ActivationCancelledEvent : PubSubEvent { }
    public class StartNlmManagementEvent : PubSubEvent { }

    /// <summary>
    /// Each of these carries the args class of the same base name below.
    /// </summary>
    public class StartReactivationEvent : PubSubEvent<StartReactivationEventArgs> { }
    public class OpenActivationViewEvent : PubSubEvent<OpenActivationViewEventArgs> { }
    public class BorrowLicenseEvent : PubSubEvent<BorrowLicenseEventArgs> { }
    public class ErrorOccuredEvent : PubSubEvent<ErrorOccuredEventArgs> { }
    public class DownloadAndInstallSingleProductEvent : PubSubEvent<DownloadAndInstallSingleProductEventArgs> { }
    public class TrialCompleteEvent : PubSubEvent<TrialCompleteEventArgs> { }
    public class StartTrialActivationEvent : PubSubEvent<StartTrialActivationEventArgs> { }
    public class FreeToolActivationCompleteEvent : PubSubEvent<FreeToolActivationCompleteEventArgs> { }

    public class StartReactivationEventArgs
    {
        public string ReactivationKey { get; set; }
    }

    public class OpenActivationViewEventArgs
    {
        /// <summary>
        /// Carries a Type, not an instance, of the view model to open.
        /// </summary>
        public Type ViewModelType { get; set; }
    }

    public class BorrowLicenseEventArgs
    {
        /// <summary>
        /// The product whose licence is to be borrowed; AvailableCheckoutsViewModel has a
        /// constructor that takes one such product.
        /// </summary>
        public ProductModel ProductToBorrow { get; set; }
    }

    public class ErrorOccuredEventArgs
    {
        public string Message { get; set; }
    }

    public class DownloadAndInstallSingleProductEventArgs
    {
        public string ProductName { get; set; }
        public string ProductGuid { get; set; }
    }

    public class TrialCompleteEventArgs
    {
        public TrialCompletionStatus CompletionStatus { get; set; }
    }

    public class StartTrialActivationEventArgs
    {
        public string ProductName { get; set; }
        public string ProductGuid { get; set; }
    }

    public class FreeToolActivationCompleteEventArgs
    {
        public ProductModel ActivatedFreeTool { get; set; }
    }

    public class StartFreeToolActivationEventArgs
    {
        /// <summary>
        /// Names a pack by its name, GUID and short name.
        /// </summary>
        public string PackName { get; set; }
        public string PackGuid { get; set; }
        public string PackShortName { get; set; }
    }
}
