/*
 * Builds a LicenseRequestModel from a license item plus client data from the injected repository.
 * Each step has its own empty catch, so a failing step leaves its part at the default while the
 * rest still runs and a model is returned.
 */
using System;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Repositories;

namespace Valreno.T4RDock.Activation
{
    public class LicenseMapper:IMapper<LicenseItemModel,LicenseRequestModel>
    {
        private IRepository<ClientInfoProvider> _clientInfoProvider;

        public LicenseMapper(IRepository<ClientInfoProvider> clientInfoProvider)
        {
            _clientInfoProvider = clientInfoProvider;
        }

        public LicenseRequestModel Map(LicenseItemModel license)
        {
            LicenseRequestModel requestLicense = new LicenseRequestModel();
            try
            {
                requestLicense.ClientData = _clientInfoProvider.Load().ClientInfo;
            }
            catch { }

            try
            {
                // If loading client data failed, ClientData is still null, so this assignment
                // throws, the exception is swallowed and the model has no client data. Otherwise
                // the loaded computer ID is replaced by the machine name.
                requestLicense.ClientData.ComputerID = Environment.MachineName;
            }
            catch { };
            // A null license gives an empty activation key and leaves the other license fields at
            // their defaults.
            requestLicense.ActivationKey = license?.ActivationKey ?? string.Empty;
            if (license != null)
            {
                try
                {
                    requestLicense.LicenseType = license.LicenseType;
                    requestLicense.ValidUntil = license.ValidUntil;
                    requestLicense.IsTrial = license.IsTrial;
                    requestLicense.IsSubscription = license.IsSubscription;
                    requestLicense.IsNetworkLicence = license.IsNetworkLicence;
                }
                catch { }
            }
            return requestLicense;
        }
    }
}
