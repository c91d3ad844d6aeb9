/*
 * Status of a connected-clients request: still receiving, or success.
 */
namespace Gardalor.GUI.Videowall
{
    public enum ConnectedClientsRequestStatus
    {
        Receiving,
        Success
    }
}
