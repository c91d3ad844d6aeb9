/*
 * View kinds. Local is an alias of Client, so both equal zero and Server equals one.
 */
namespace Gardalor.GUI.LocalViews
{
    public enum ViewType
    {
        Client,
        Local = Client,
        Server
    }
}
