/*
 * One entry of the vendor API's product GUID map.
 */
namespace Valreno.T4RDock.Models
{
    public class ProductGuidMapModel
    {
        public string ProductName { get; set; }
        public string ProductGuid { get; set; }
        public string RevitVersion { get; set; }
    }
}
