// Stand-in for MvvmCross's messenger plugin (MvvmCross is not served here): subscribe, publish,
// and tokens that end a subscription. A weak subscription lasts while its token is referenced.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;
        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action<MvxSubscriptionToken> _dispose;

        internal MvxSubscriptionToken(Type messageType, Action<object> deliver, Action<MvxSubscriptionToken> dispose)
        {
            MessageType = messageType;
            Deliver = deliver;
            _dispose = dispose;
        }

        internal Type MessageType { get; }
        internal Action<object> Deliver { get; }

        public void Dispose() => _dispose(this);
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<(WeakReference<MvxSubscriptionToken> weak, MvxSubscriptionToken strong)> _subscriptions = new();

        /// <summary>
        /// Subscribe sends each message through the main-thread dispatcher here, while MvvmCross's
        /// Subscribe delivers it at once on the publishing thread and leaves that to
        /// SubscribeOnMainThread. The tag is ignored by both subscribe methods here, where
        /// MvvmCross keeps it with the subscription.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add(message => MvxMainThreadDispatcher.Run(() => deliveryAction((TMessage)message), false), typeof(TMessage), reference);

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage =>
            Add(message => Task.Run(() => deliveryAction((TMessage)message)), typeof(TMessage), reference);

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> receivers;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out _));
                receivers = _subscriptions
                    .Select(s => s.weak.TryGetTarget(out var token) ? token : null)
                    .Where(token => token != null && token.MessageType.IsInstanceOfType(message))
                    .ToList();
            }
            foreach (var token in receivers) token.Deliver(message);
        }

        private MvxSubscriptionToken Add(Action<object> deliver, Type messageType, MvxReference reference)
        {
            var token = new MvxSubscriptionToken(messageType, deliver, Remove);
            lock (_subscriptions)
                _subscriptions.Add((new WeakReference<MvxSubscriptionToken>(token), reference == MvxReference.Strong ? token : null));
            return token;
        }

        private void Remove(MvxSubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => !s.weak.TryGetTarget(out var held) || held == token);
        }
    }
}
