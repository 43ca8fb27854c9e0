/*
 * Sends a request object to a vendor API address and reads the JSON answer into a
 * LicenseResponceModel, giving the answer's message through an out parameter.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using Valreno.T4RDock.Activation.Models;
using Valreno.T4RDock.Services.WebServices;

namespace Valreno.T4RDock.Activation.Services
{
    internal static class VendorApiRequest
    {
        /// <summary>
        /// Sends the request to the vendor API and reads its answer; message is the answer's message.
        /// </summary>
        public static LicenseResponceModel Send(object request, string url, out string message)
        {
            using (var response = new WebRequestService().SendClientInfoAndGetResponse(request, url))
            {
                // The body is read once into a string because it is parsed twice: once for the
                // message and once for the response model.
                string answer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                message = new WebResponseReader().ReadResponseMessage(answer);
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(answer)))
                {
                    return (LicenseResponceModel)new DataContractJsonSerializer(typeof(LicenseResponceModel)).ReadObject(stream);
                }
            }
        }
    }
}
