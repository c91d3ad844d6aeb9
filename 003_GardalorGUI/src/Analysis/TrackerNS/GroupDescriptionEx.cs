using System.Collections;
using System.Collections.Generic;
using PerimeterEmbeddedNS;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// A tracked object: the library's group, its contour and the blobs of its track.
    /// </summary>
    public class GroupDescriptionEx
    {
        public GroupDescription Group { get; set; }

        /// <summary>
        /// Contour as flat x, y pairs in the library's coordinates.
        /// </summary>
        public ArrayList Contour { get; set; }

        /// <summary>
        /// The blobs of the track, oldest first.
        /// </summary>
        public List<BlobEx> AllObjects { get; set; }

        public bool IsLost { get; set; }
    }
}
