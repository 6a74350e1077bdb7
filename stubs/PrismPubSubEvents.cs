// Stand-in for Prism PubSubEvents (Microsoft.Practices.Prism.PubSubEvents), which is not served by the
// package registry here: an event aggregator holding one event object per event type, whose
// subscribers are called on the publisher's thread. Only the members the add-in calls.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Creates each event type on first request and returns that same instance afterwards.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Base of the events the aggregator hands out.
    /// </summary>
    public abstract class EventBase
    {
    }

    /// <summary>
    /// Identifies one subscription.
    /// </summary>
    public class SubscriptionToken
    {
        internal SubscriptionToken()
        {
        }
    }

    /// <summary>
    /// An event carrying a payload of type TPayload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Action<TPayload>>> subscribers = new List<KeyValuePair<SubscriptionToken, Action<TPayload>>>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            SubscriptionToken token = new SubscriptionToken();
            lock (subscribers)
            {
                subscribers.Add(new KeyValuePair<SubscriptionToken, Action<TPayload>>(token, action));
            }
            return token;
        }

        /// <summary>
        /// Removes the first subscription made with an equal delegate; does nothing if there is none.
        /// </summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (subscribers)
            {
                int index = subscribers.FindIndex(s => s.Value == subscriber);
                if (index >= 0)
                {
                    subscribers.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Calls every subscriber, in subscription order, on the calling thread.
        /// </summary>
        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> actions = new List<Action<TPayload>>();
            lock (subscribers)
            {
                foreach (KeyValuePair<SubscriptionToken, Action<TPayload>> s in subscribers)
                {
                    actions.Add(s.Value);
                }
            }
            foreach (Action<TPayload> action in actions)
            {
                action(payload);
            }
        }
    }
}
