/*
 * Deactivates a licence by sending its mapped request to the vendor API. Only when the API accepts
 * is the key added to the local file of deactivated keys, and every failure ends in false.
 */
using System;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Repositories;
using Valreno.T4RDock.Services.Logger;
using Valreno.T4RDock.Services.Utils;

namespace Valreno.T4RDock.Activation.Services
{
    public class DeactivationService
    {
        private const string DeactivationUrl = "https://api.dock.vendor.example/public/deactivations";

        /// <summary>
        /// Tells the vendor API that the licence is deactivated on this computer and records its key as deactivated.
        /// </summary>
        public bool DeactivateLicense(LicenseItemModel license, IMapper<LicenseItemModel, LicenseRequestModel> mapper)
        {
            try
            {
                var answer = VendorApiRequest.Send(mapper.Map(license), DeactivationUrl, out string message);
                // A refusal logs the API's message and returns before the key is recorded.
                if (answer.success != 1)
                {
                    LoggerInternal.WriteLine("ErrId:b3f1c8e4-6a27-4d05-9e3b-0c8d52a7f1e9\nDeactivation refused: " + message);
                    return false;
                }

                DeactivationUtils.AddLicenseKeyToFile(license.ActivationKey);
                return true;
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("ErrId:8c2d4f6a-1b3e-4a7c-9d5f-e6b8a0c2d4f1\nDeactivation failed", ex, LogMessageType.Error);
            }

            return false;
        }
    }
}
