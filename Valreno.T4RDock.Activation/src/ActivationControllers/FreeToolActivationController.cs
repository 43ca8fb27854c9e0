/*
 * Registers a free tool with the vendor API. It builds a licence request from the client's data,
 * the tool's name and its features' short app names, and stamps the computer name. It then sends
 * the request through VendorApiRequest and turns any answer other than success into an exception.
 */
using System;
using System.Linq;
using Valreno.T4RDock.Activation.Services;
using Valreno.T4RDock.Models;

namespace Valreno.T4RDock.Activation.ActivationControllers
{
    public class FreeToolActivationController
    {
        private const string FreeToolsUrl = "https://api.dock.vendor.example/public/freetools";

        /// <summary>
        /// Registers the free tool for the client with the vendor API; throws where the vendor API refuses.
        /// </summary>
        public void ExecuteFreeToolActivation(ProductModel freeTool, string productGuid, ClientInfoModel clientInfo)
        {
            var request = new LicenseRequestModel
            {
                ClientData = clientInfo,
                FreeToolName = freeTool.Name,
                RequestedFeaturesProductGuid = productGuid,
                RequestedFeatures = freeTool.Features.Select(f => f.AppShortName).ToList()
            };
            // The computer is identified by its machine name, written into the client data just
            // before sending.
            request.ClientData.ComputerID = Environment.MachineName;

            var answer = VendorApiRequest.Send(request, FreeToolsUrl, out string message);
            // Only a success value of 1 counts; any other value, 0 included, throws with the API's
            // message, or with a fixed text when that message is null.
            if (answer.success != 1)
            {
                throw new InvalidOperationException(message ?? "The free tool registration was refused.");
            }
        }
    }
}
