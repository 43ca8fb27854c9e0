// Stand-in for the network licensing of Sp.Agent. The network distributor is a licence server: every
// request to it is refused with a DistributorRequestException. The current checkout starts empty;
// only a test's own call (CheckoutContext.Place) puts one in.
using System;
using System.Collections.Generic;

namespace Sp.Agent.Distributor
{
    public interface ICheckout
    {
        DateTime ValidUntil { get; }

        IEnumerable<string> Features { get; }

        void Relinquish();
    }

    public interface ICheckoutContext
    {
        bool TryGetCurrent(out ICheckout checkout);
    }

    public class DistributorRequestException : Exception
    {
        public DistributorRequestException(string message) : base(message)
        {
        }
    }

    public class DistributedContext
    {
        public CheckoutContext Checkout { get; } = new CheckoutContext();

        /// <summary>The features of each network licence that the distributor offers.</summary>
        public IEnumerable<IEnumerable<string>> AvailableLicenses()
        {
            throw Refusal("list the network licences");
        }

        /// <summary>Acquires the features that the selector picks out of those available.</summary>
        public void Acquire(Func<IEnumerable<string>, IEnumerable<string>> selectFeatures)
        {
            throw Refusal("acquire network licences");
        }

        internal static DistributorRequestException Refusal(string request)
        {
            return new DistributorRequestException("The network licence distributor refused to " + request + " for this computer.");
        }
    }

    public class CheckoutContext : ICheckoutContext
    {
        private ICheckout _current;

        public bool TryGetCurrent(out ICheckout checkout)
        {
            checkout = _current;
            return checkout != null;
        }

        /// <summary>Puts a checkout in place as the current one: for tests only.</summary>
        public void Place(ICheckout checkout)
        {
            _current = checkout;
        }
    }

    public class Checkout : ICheckout
    {
        public Checkout(IEnumerable<string> features, DateTime validUntil)
        {
            Features = features;
            ValidUntil = validUntil;
        }

        public DateTime ValidUntil { get; }

        public IEnumerable<string> Features { get; }

        public void Relinquish()
        {
            throw DistributedContext.Refusal("take the checkout back");
        }
    }
}
