/*
 * Contract for confirming a message that has been received.
 */
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal interface IMessageConfirmator
    {
        void ConfirmReceivedMessage(Message message);
    }
}
