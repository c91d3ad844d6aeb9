/*
 * Sends a message and raises an event once an outgoing message has been sent.
 */
using System;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal interface IMessageSender
	{
		void SendMessage(Message message);
		event EventHandler<NewMessageEventArgs> OutgoingMessageSent;
    }
}
