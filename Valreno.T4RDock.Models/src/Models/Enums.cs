/*
 * Enumerations for licensing: an app's activation status and commercial type, the kind of licence,
 * bundle or suite products, and the kinds and outcomes of trials.
 */
namespace Valreno.T4RDock.Models
{
    public enum AppActivationStatus
    {
        Activated,
        NotPurchased,
        Free,
        Trial,
        Subscribed,
        SubscriptionExpired,
        Ended
    }

    public enum AppCommercialType
    {
        Paid,
        Free,
        FreeTool,
        Independent
    }

    public enum LicenseType
    {
        NoLicence,
        SubscriptionLicence,
        NetworkLicence
    }

    public enum ProductType
    {
        Bundle,
        Suite
    }

    public enum TrialType
    {
        FreeTrial
    }

    public enum TrialCompletionStatus
    {
        Success,
        TrialAbandonment
    }
}
