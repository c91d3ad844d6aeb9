// Stand-in for the embedded analysis library's description of a group of detected blobs (a tracked
// object): only the contour length that the client reads.
namespace PerimeterEmbeddedNS
{
    public struct GroupDescription
    {
        /// <summary>
        /// Number of contour points, 0 when the group has no contour.
        /// </summary>
        public int contourLenght;
    }
}
