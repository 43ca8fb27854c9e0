using System.Collections.Generic;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Models.BaseClasses;

namespace Valreno.T4RDock.Activation
{
    /// <summary>
    /// The activation form while the vendor API can't be reached: the key to activate by hand and the licences on this computer.
    /// </summary>
    public class ManualActivationViewModel : ModelBase
    {
        /// <summary>
        /// Both values are read once at construction. activationKey is not checked here.
        /// </summary>
        public ManualActivationViewModel(ActivatedAppsRepository activatedAppsRepository, string activationKey)
        {
            ActivationKey = activationKey;
            InstalledLicenses = activatedAppsRepository.Licenses;
        }

        public string ActivationKey { get; }

        public List<LicenseItemModel> InstalledLicenses { get; }
    }
}
