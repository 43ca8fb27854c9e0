/*
 * Downloads JSON from the vendor API and keeps the results in RepositoryOptionProvider: the
 * maintenance dates of given licence keys, and the product GUID map. Both go through Get, which
 * reads the answer as UTF-8 text and deserializes it into the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services.Logger;
using Valreno.T4RDock.Themes;

namespace Valreno.T4RDock.Services.WebServices;

public class LicenseMaintenanceDatesWebRequestService
{
    /// <summary>
    /// The maintenance dates of the licence keys, from the vendor API; kept in RepositoryOptionProvider.MaintenanceDates.
    /// </summary>
    public List<MaintenanceLicenseModel> GetMaintenanceDates(List<string> licenseKeys)
    {
        // Each key is escaped and appended as a repeated keys parameter. For example, ["A B", "C"]
        // appends "keys=A%20B&keys=C", and an empty list appends nothing.
        string url = AppStoreSourceConstants.GetMaintenanceDatesUrl() + string.Join("&", licenseKeys.Select(k => "keys=" + Uri.EscapeDataString(k)));
        List<MaintenanceLicenseModel> maintenanceDates = Get<List<MaintenanceLicenseModel>>(url);
        // Failures are not caught here, unlike in CreateGuidMapModels. The exception reaches the
        // caller and the cached dates stay as they were.
        RepositoryOptionProvider.MaintenanceDates = maintenanceDates;
        return maintenanceDates;
    }

    public void CreateGuidMapModels()
    {
        try
        {
            // If the download fails, the previous map is kept and the error is only logged.
            RepositoryOptionProvider.ProductGuidMapList = Get<List<ProductGuidMapModel>>(AppStoreSourceConstants.GetProductGuidMapUrl());
        }
        catch (Exception ex)
        {
            LoggerInternal.WriteLine("ErrId:7d3e9b2a-5c1f-4e8d-a6b0-3f2c1d9e8a57\nProduct GUID map not available", ex, LogMessageType.Error);
        }
    }

    private static T Get<T>(string url)
    {
        using var client = new WebClient { Encoding = Encoding.UTF8 };
        return new JavaScriptSerializer().Deserialize<T>(client.DownloadString(url));
    }
}
