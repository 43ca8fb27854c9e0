// Stand-in for the licensing SDK Sp.Agent (Software Potential) and its licence server, which can't
// be had here. It is a licence check: its licence server always refuses an activation and grants
// nothing. The local licence store starts empty; only a test's own call (LicenseStores.Install)
// puts a licence into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sp.Agent.Distributor;

namespace Sp.Agent
{
    public static class SpAgent
    {
        public static ProductContext Product { get; } = new ProductContext();

        public static AgentConfiguration Configuration { get; } = new AgentConfiguration();

        public static DistributedContext Distributed { get; } = new DistributedContext();
    }

    public class ProductContext
    {
        public ActivationContext Activation { get; } = new ActivationContext();

        public LicenseStores Stores { get; } = new LicenseStores();

        public IEnumerable<License> Licenses => Stores.Installed;
    }

    public class AgentConfiguration
    {
        public void VerifyStoresInitialized()
        {
            SpAgent.Product.Stores.Initialize();
        }
    }

    public class ActivationContext
    {
        private static readonly Regex KeyPattern = new Regex("^[A-Za-z0-9]{5}(-[A-Za-z0-9]{5}){4}$");

        public bool IsWellFormedKey(string activationKey)
        {
            return activationKey != null && KeyPattern.IsMatch(activationKey);
        }

        /// <summary>Asks the licence server for the licence of the key; the server refuses.</summary>
        public void OnlineActivate(string activationKey)
        {
            throw new ActivationException("The licence server refused the activation key " + activationKey + ": no licence can be issued for it.");
        }
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }

    public class LicenseStores
    {
        private List<License> _installed;

        public IEnumerable<License> Installed
        {
            get
            {
                lock (this)
                {
                    return _installed?.ToList() ?? new List<License>();
                }
            }
        }

        public void Initialize()
        {
            lock (this)
            {
                _installed = _installed ?? new List<License>();
            }
        }

        /// <summary>Puts a licence into the local store: for tests only.</summary>
        public void Install(License license)
        {
            lock (this)
            {
                Initialize();
                _installed.Add(license);
            }
        }

        public void Delete(string activationKey)
        {
            lock (this)
            {
                _installed?.RemoveAll(l => l.ActivationKey == activationKey);
            }
        }
    }

    public class License
    {
        public string ActivationKey { get; set; }
        public IEnumerable<string> Features { get; set; } = Enumerable.Empty<string>();
        public DateTime ValidUntil { get; set; }
        public bool IsEvaluation { get; set; }
        public IDictionary<string, string> Tags { get; set; } = new Dictionary<string, string>();
    }
}
