/*
 * Disposable contract that returns a list of connected-client info and raises an event carrying an
 * updated list.
 */
using System;
using System.Collections.Generic;

namespace Gardalor.GUI.Messenger
{
    internal interface IConnectedClientsManager : IDisposable
    {
        List<ConnectedClientInfo> GetConnectedClinetsInfos();
        event Action<List<ConnectedClientInfo>> UpdateConnectedClients;
    }
}
