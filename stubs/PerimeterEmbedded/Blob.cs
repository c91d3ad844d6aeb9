// Stand-in for the embedded analysis library's blob: a detected spot with its centre in the
// library's coordinates (0..65000 across the frame).
namespace PerimeterEmbeddedNS
{
    public struct Blob
    {
        public int x;
        public int y;
    }
}
