// Stands in for MvvmCross.Plugin.Messenger: typed publish and subscribe with tokens.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        /// <summary>
        /// The sender is dropped here and null is accepted, unlike MvvmCross, whose message keeps
        /// it in Sender and rejects null.
        /// </summary>
        protected MvxMessage(object sender) { }
    }

    public class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;
        public MvxSubscriptionToken(Guid id, Action dispose) { Id = id; _dispose = dispose; }
        public Guid Id { get; }
        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Guid, KeyValuePair<Type, Action<object>>> _subscriptions = new Dictionary<Guid, KeyValuePair<Type, Action<object>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            // Delivery actions are held strongly here, while MvvmCross holds them weakly by
            // default.
            lock (_subscriptions) _subscriptions[id] = new KeyValuePair<Type, Action<object>>(typeof(TMessage), m => deliveryAction((TMessage)m));
            return new MvxSubscriptionToken(id, () => Remove(id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage => Remove(token.Id);

        private void Remove(Guid id)
        {
            lock (_subscriptions) _subscriptions.Remove(id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<object>> targets;
            lock (_subscriptions)
                targets = _subscriptions.Values.Where(s => s.Key.IsInstanceOfType(message)).Select(s => s.Value).ToList();
            foreach (var target in targets) target(message);
        }
    }
}
