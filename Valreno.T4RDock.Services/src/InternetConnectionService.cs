/*
 * Checks whether the vendor API can be reached by requesting its product GUID map, giving up after
 * five seconds.
 */
using System.Net;
using Valreno.T4RDock.Themes;

namespace Valreno.T4RDock.Services;

public static class InternetConnectionService
{
    /// <summary>
    /// Whether the vendor API answers.
    /// </summary>
    public static bool ServerConnectionAvailable()
    {
        var request = (HttpWebRequest)WebRequest.Create(AppStoreSourceConstants.GetProductGuidMapUrl());
        request.Timeout = 5000;
        try
        {
            using (request.GetResponse())
            {
                return true;
            }
        }
        catch (WebException ex)
        {
            // An answer with an error status still means the server answered, so it counts as
            // available. Only a failure with no response at all, such as a timeout, gives false.
            return ex.Response != null;
        }
    }
}
