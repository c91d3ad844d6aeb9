namespace Gardalor.GUI
{
    public class SearchFilterSessionConfig
    {
    }
}
