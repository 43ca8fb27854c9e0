/*
 * Maps the vendor API's JSON answer: a numeric success flag and a code.
 */
using System.Runtime.Serialization;

namespace Valreno.T4RDock.Activation.Models
{
    [DataContract]
    public class LicenseResponceModel
    {
        [DataMember]
        public int success { get; set; }

        [DataMember]
        public string code { get; set; }
    }
}
