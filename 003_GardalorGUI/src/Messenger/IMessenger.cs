/*
 * Disposable messenger that adds new messages and confirms a message for a receiver, using a
 * message Guid and a receiver Guid.
 */
using System;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
	internal interface IMessenger : IDisposable
	{
		void AddNewMessageToMessenger(Message message);
        void ConfirmMessageInMessenger(Guid messageId, Guid receiverId);
    }
}
