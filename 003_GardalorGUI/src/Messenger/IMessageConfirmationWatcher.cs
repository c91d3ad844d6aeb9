/*
 * Disposable watcher that takes messages through AddMessage and confirmations through
 * ConfirmMessage, which uses a message Guid and a receiver Guid. It raises separate events for
 * confirmations and for timeouts.
 */
using System;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal interface IMessageConfirmationWatcher : IDisposable
    {
        event EventHandler<MessageTimeoutEventArgs> MessageTimeoutEvent;
        event EventHandler<ConfirmMessageEventArgs> MessageConfirmed;

        void AddMessage(Message message);
        void ConfirmMessage(Guid messageId, Guid receiverId);
    }
}
