namespace Gardalor.GUI
{
    public class FullScreenController : System.IDisposable
    {
        public FullScreenController(object c, bool b) {}
        public void Present(System.Windows.FrameworkElement e, bool a, bool b, bool c) {}
        public void Dispose() {}
    }
}
