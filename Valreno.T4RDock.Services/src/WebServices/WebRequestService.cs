/*
 * Posts JSON to the vendor API. SendClientInfoAndGetResponse posts any object to any URL and hands
 * back the response, which the caller reads and disposes. SendClientInfo builds the activation
 * record from the client, key and licence, posts it to the activations endpoint and drops the
 * answer. Neither method checks the answer's content.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Valreno.MsiAppInstaller;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services.Logger;

namespace Valreno.T4RDock.Services.WebServices;

public class WebRequestService
{
    private const string ActivationsUrl = "https://api.dock.vendor.example/public/activations";

    /// <summary>
    /// POSTs the request as JSON; the answer is returned also where the vendor API answers with an error status.
    /// </summary>
    public WebResponse SendClientInfoAndGetResponse(object request, string url)
    {
        var webRequest = (HttpWebRequest)WebRequest.Create(url);
        webRequest.Method = "POST";
        webRequest.ContentType = "application/json";
        byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(request));
        // The body is written and the stream closed before GetResponse, which completes the
        // request.
        using (var stream = webRequest.GetRequestStream())
        {
            stream.Write(body, 0, body.Length);
        }

        try
        {
            return webRequest.GetResponse();
        }
        catch (WebException ex) when (ex.Response != null)
        {
            return ex.Response;
        }
    }

    /// <summary>
    /// Tells the vendor API who activated which licence key on this computer.
    /// </summary>
    public void SendClientInfo(ClientInfoModel clientInfo, string licenseKey, LicenseItemModel license, List<string> features)
    {
        try
        {
            // These property names become the JSON field names that the API reads, such as
            // ActivationKey. Renaming them changes the request.
            var request = new
            {
                ClientData = clientInfo,
                ActivationKey = licenseKey,
                license.LicenseType,
                license.ValidUntil,
                license.IsTrial,
                license.IsSubscription,
                RequestedFeatures = features,
                RevitVersion = AppInstallConstants.CurrentRevitVersion
            };

            // The response is disposed at once, and its body, including any refusal message, is
            // not read.
            using (SendClientInfoAndGetResponse(request, ActivationsUrl))
            {
            }
        }
        catch (Exception ex)
        {
            // Every failure is logged instead of thrown, so callers never get an exception from
            // this method. That includes a null license, which fails when its properties are read.
            LoggerInternal.WriteLine("ErrId:2f0c5a39-0b4e-4a39-9d0c-6f1e2a7b9c41\nClient info not sent", ex, LogMessageType.Error);
        }
    }
}
