/*
 * Holds one product GUID as a string constant.
 */
namespace Valreno.T4RDock.Models.Constants
{
    public static class AppGuid
    {
        public const string PelvodorIcs = "62822f68-62c9-4dcd-ad85-5e8c8359e6a1";
    }
}
