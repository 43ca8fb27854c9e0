// Stand-in for Prism's event aggregator (Prism.Events), which the package registry does not serve:
// one event instance per event type, and publishing calls every subscriber on the publisher's thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Events
{
    /// <summary>
    /// One event object per type; Publish calls subscribers in order on the caller's thread.
    /// </summary>
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out EventBase existing))
                {
                    existing = new TEvent();
                    _events.Add(typeof(TEvent), existing);
                }

                return (TEvent)existing;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        protected void AddSubscriber(Delegate subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Add(subscriber);
            }
        }

        protected List<TAction> GetSubscribers<TAction>()
        {
            lock (_subscribers)
            {
                return _subscribers.OfType<TAction>().ToList();
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Returns void and keeps strong references, unlike Prism, which returns a
        /// SubscriptionToken and keeps weak ones by default.
        /// </summary>
        public void Subscribe(Action action) => AddSubscriber(action);

        public void Publish() => GetSubscribers<Action>().ForEach(action => action());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => AddSubscriber(action);

        public void Publish(TPayload payload) => GetSubscribers<Action<TPayload>>().ForEach(action => action(payload));
    }
}
