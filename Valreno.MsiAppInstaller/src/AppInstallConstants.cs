namespace Valreno.MsiAppInstaller
{
    public static class AppInstallConstants
    {
        /// <summary>
        /// The Revit version that the dock serves; the dock sets it when Revit loads it.
        /// </summary>
        public static string CurrentRevitVersion { get; set; } = "2024";

        /// <summary>
        /// Name of the folder that holds the dock tools.
        /// </summary>
        public static string FolderDockTools = "T4RDockTools";
    }
}
