using PerimeterEmbeddedNS;

namespace Gardalor.Analysis.TrackerNS
{
    public class BlobEx
    {
        public Blob Blob { get; set; }
    }
}
