/*
 * Contract that executes a message exchange request as a command.
 */
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal interface IMessageSenderServerCommunication
	{
		void ExecuteCommand(MessageExchangeRequest exchangeRequest);
    }
}
