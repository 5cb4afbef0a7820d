// Stand-in for Caliburn.Micro 3.x (the served 5.x has a Task-based IHandle): event delivery to IHandle<T> subscribers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    public interface IHandle<TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        void PublishOnUIThread(object message);

        void BeginPublishOnUIThread(object message);

        void PublishOnBackgroundThread(object message);

        void PublishOnCurrentThread(object message);
    }

    public class EventAggregator : IEventAggregator
    {
        /// <summary>
        /// Holds subscribers strongly until unsubscribed; Caliburn.Micro's aggregator keeps weak
        /// references.
        /// </summary>
        private readonly List<object> _subscribers = new List<object>();

        /// <summary>
        /// A null subscriber is accepted here, unlike Caliburn.Micro, which throws.
        /// </summary>
        public void Subscribe(object subscriber)
        {
            lock (_subscribers)
            {
                if (!_subscribers.Contains(subscriber))
                {
                    _subscribers.Add(subscriber);
                }
            }
        }

        public void Unsubscribe(object subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(subscriber);
            }
        }

        public void PublishOnUIThread(object message) => Publish(message, Execute.OnUIThread);

        public void BeginPublishOnUIThread(object message) => Publish(message, Execute.BeginOnUIThread);

        public void PublishOnBackgroundThread(object message) => Publish(message, action => Task.Run(action));

        public void PublishOnCurrentThread(object message) => Publish(message, action => action());

        private void Publish(object message, Action<System.Action> marshal)
        {
            object[] subscribers;
            lock (_subscribers)
            {
                subscribers = _subscribers.ToArray();
            }

            marshal(() =>
            {
                foreach (var subscriber in subscribers)
                {
                    foreach (var handler in subscriber.GetType().GetInterfaces()
                                 .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                                             && i.GetGenericArguments()[0].IsInstanceOfType(message)))
                    {
                        handler.GetMethod("Handle").Invoke(subscriber, new[] { message });
                    }
                }
            });
        }
    }

    /// <summary>
    /// Runs actions on the UI thread once InitializeWithDispatcher has been called there; directly before.
    /// </summary>
    public static class Execute
    {
        private static SynchronizationContext _uiContext;

        public static void InitializeWithDispatcher()
        {
            _uiContext = SynchronizationContext.Current;
        }

        public static void OnUIThread(System.Action action)
        {
            if (_uiContext == null || SynchronizationContext.Current == _uiContext)
            {
                action();
            }
            else
            {
                _uiContext.Send(_ => action(), null);
            }
        }

        public static void BeginOnUIThread(System.Action action)
        {
            if (_uiContext == null)
            {
                action();
            }
            else
            {
                _uiContext.Post(_ => action(), null);
            }
        }
    }
}
