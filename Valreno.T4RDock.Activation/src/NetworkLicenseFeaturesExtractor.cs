using System.Collections.Generic;
using System.Linq;
using Sp.Agent;

namespace Valreno.T4RDock.Activation
{
    public class NetworkLicenseFeaturesExtractor
    {
        /// <summary>
        /// The features of each network licence that the distributor offers.
        /// </summary>
        public List<List<string>> Extract()
        {
            // Each licence's features are copied into a list. An empty offer gives an empty list.
            return SpAgent.Distributed.AvailableLicenses().Select(features => features.ToList()).ToList();
        }
    }
}
