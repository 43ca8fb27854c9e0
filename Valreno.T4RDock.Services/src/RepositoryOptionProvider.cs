/*
 * Holds shared static lookup data. GetProductGuidMapList returns the cached map list; when it is
 * null, the method runs the web request service's CreateGuidMapModels and returns
 * ProductGuidMapList afterwards, or a new empty list if it is still null.
 */
using System.Collections.Generic;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Services.WebServices;

namespace Valreno.T4RDock.Services;

public static class RepositoryOptionProvider
{
    public static IEnumerable<ProductModel>? AppsStore;
    public static List<MaintenanceLicenseModel>? MaintenanceDates;
    public static List<ProductGuidMapModel>? ProductGuidMapList;
    public static List<ProductGuidMapModel> GetProductGuidMapList() => ProductGuidMapList ?? GetGuidMapListFromWebApi();

    private static List<ProductGuidMapModel> GetGuidMapListFromWebApi()
    {
        new LicenseMaintenanceDatesWebRequestService().CreateGuidMapModels();
        return ProductGuidMapList ?? new List<ProductGuidMapModel>();
    }
}
