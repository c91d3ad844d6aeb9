using System.Collections;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Recognition result of one frame.
    /// </summary>
    public class RecogResult
    {
        /// <summary>
        /// The tracked objects, <see cref="GroupDescriptionEx"/> items.
        /// </summary>
        public ArrayList Groups { get; set; }
    }
}
