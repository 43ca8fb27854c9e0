/*
 * Holds one process-wide setting in a static property, shared by every reader.
 */
namespace Valreno.MsiAppInstaller.Models
{
    public class SettingsModel
    {
        public static bool UseNetworkLicences { get; set; }
    }
}
