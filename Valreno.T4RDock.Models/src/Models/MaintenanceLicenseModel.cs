/*
 * One maintenance record as the vendor API sends it: licence code, product GUID, the date as text
 * and a refresh flag.
 */
namespace Valreno.T4RDock.Models
{
    public class MaintenanceLicenseModel
    {
        public string Code { get; set; }
        public string Guid { get; set; }
        public string ValidUntil { get; set; }
        public bool Refresh { get; set; }
    }
}
