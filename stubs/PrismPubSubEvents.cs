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
    /// An event carrying a payload of type TPayload.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (subscribers)
            {
                subscribers.Add(action);
            }
        }

        /// <summary>
        /// Removes the first subscription made with an equal delegate; does nothing if there is none.
        /// </summary>
        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (subscribers)
            {
                subscribers.Remove(subscriber);
            }
        }

        /// <summary>
        /// Calls every subscriber, in subscription order, on the calling thread.
        /// </summary>
        public void Publish(TPayload payload)
        {
            Action<TPayload>[] actions;
            lock (subscribers)
            {
                actions = subscribers.ToArray();
            }
            foreach (Action<TPayload> action in actions)
            {
                action(payload);
            }
        }
    }
}
