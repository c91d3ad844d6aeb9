namespace Gardalor.GUI.GardalorClient
{
    public class ClientDxHostWindow : DxHostWindow
    {
    }
}
