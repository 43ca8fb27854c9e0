using System.Collections.Generic;

namespace Valreno.T4RDock.Services.Installation.GenericTools.Profiles;

public class GenericToolProfilePelvodorIcs : GenericToolsProfileBase
{
    private static List<GenericToolGuidsModel> _guidList = new List<GenericToolGuidsModel>();

    public GenericToolProfilePelvodorIcs(string revitVersion) : base(revitVersion, GetGuidList())
    {
        InitializeData();
    }

    private void InitializeData()
    {
        this.AppGuid = "62822f68-62c9-4dcd-ad85-5e8c8359e6a1";
        this.Copyright = "Copyright ©  2022 PelreLia";
        this.AddinName = "510.Ac.Revit.InfiniClassifier.addin";
        this.LicenseNameTranslationKey = "labelPelvodorLicense";
        this.RestartAfterInstallRequired = false;
    }

    /// <summary>
    /// Evaluated as a base-constructor argument, so it runs first. Clearing before adding means the
    /// shared list never grows past five entries.
    /// </summary>
    private static List<GenericToolGuidsModel> GetGuidList()
    {
        _guidList.Clear();
        _guidList.Add(new() { RevitVersion = "2020", PackageGuid = "b86d357a-bc76-4004-87df-d437e2861099", ComponentGuid = "3457efa9-6878-42e7-943d-ca95671d8578" });
        _guidList.Add(new() { RevitVersion = "2021", PackageGuid = "2637d898-7297-44df-940f-86685ece593c", ComponentGuid = "b414ae98-9b73-4411-8b1b-e4b700af1123" });
        _guidList.Add(new() { RevitVersion = "2022", PackageGuid = "fbfbd273-a6d5-4a06-b7ed-903717b1c46e", ComponentGuid = "6eff365d-a4ef-4693-b5d4-d50a0fe73cc8" });
        _guidList.Add(new() { RevitVersion = "2023", PackageGuid = "b25bb0d5-c175-43d4-93e3-aa640f378592", ComponentGuid = "6bc8fd38-c54c-4238-92fc-69de90a52d18" });
        _guidList.Add(new() { RevitVersion = "2024", PackageGuid = "b20e75c2-35a3-467e-adbc-aeee616ae10c", ComponentGuid = "47f7c297-3411-4a36-b7bb-447ea4b356a5" });
        return _guidList;
    }
}
