using System.Windows.Media;

namespace Gardalor
{
    public interface IAnalyseSystem
    {
        string GetIndexDescription(byte[] index);

        ImageSource DrawIndex(byte[] index);
    }
}
