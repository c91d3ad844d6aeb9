/*
 * Disposable message log that writes batches of messages and loads all stored messages
 * asynchronously as a task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.ClientServer.Messenger;

namespace Gardalor.GUI.Messenger
{
    internal interface IHistoryLog : IDisposable
    {
        void WriteLogMessages(List<Message> messages);
        Task<IEnumerable<Message>> LoadAllMessagesAsync();
    }
}
