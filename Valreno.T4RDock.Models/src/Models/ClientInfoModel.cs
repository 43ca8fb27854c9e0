/*
 * Holds the client's name, e-mail, country, newsletter choice and computer ID. Newsletter is
 * nullable, so "not chosen" stays apart from "no".
 */
namespace Valreno.T4RDock.Models
{
    public class ClientInfoModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Country { get; set; }
        public bool? Newsletter { get; set; }
        public string ComputerID { get; set; }
    }
}
