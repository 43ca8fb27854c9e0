using System.Collections.Generic;
using Valreno.T4RDock.Data.DataProviders;
using Valreno.T4RDock.Models;
using Valreno.T4RDock.Repositories;

namespace Valreno.T4RDock.Activation.Services.LicenseKeyInfoPersistance
{
    /// <summary>
    /// The product and maintenance date of each licence key, as last read from the vendor API.
    /// </summary>
    public class LicensesKeysInfo
    {
        public List<MaintenanceLicenseModel> LicsKeysInfos { get; set; } = new List<MaintenanceLicenseModel>();

        /// <summary>
        /// Each call builds a new repository over LicensesKeysInfo.json. FileRepository decides
        /// where the file lives.
        /// </summary>
        public static IRepository<LicensesKeysInfo> ConstructRepository()
        {
            return new FileRepository<LicensesKeysInfo>("LicensesKeysInfo.json");
        }
    }
}
