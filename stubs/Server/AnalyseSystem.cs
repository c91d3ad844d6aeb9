// Stand-in for the client library's analysis system that reads the motion objects' indexes. The
// server stand-in's objects carry no index, so it describes and draws none.
using System.Windows.Media;
using Gardalor;

namespace Server
{
    public class AnalyseSystem : IAnalyseSystem
    {
        public string GetIndexDescription(byte[] index)
        {
            return null;
        }

        public ImageSource DrawIndex(byte[] index)
        {
            return null;
        }
    }
}
