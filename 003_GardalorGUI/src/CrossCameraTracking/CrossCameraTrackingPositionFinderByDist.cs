/*
 * Runs the same insertion search as CrossCameraTrackingPositionFinder, but entries are ordered by
 * ColorDistance instead of timestmp. A new item goes into its group by ascending distance, and a
 * new group goes before the first group whose leading entry has a larger distance.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;

namespace Gardalor.GUI.CrossCameraTracking
{
    public class CrossCameraTrackingPositionFinderByDist : CrossCameraTrackingPositionFinder
    {
        /// <summary>
        /// Reuses the base GetGroupForPattern; adding the first index gives a correct position only
        /// when the group's entries are adjacent in the list.
        /// </summary>
        public override int FindPositionForPattern(FramePartLink newPattern, List<FramePartLink> patterns)
        {
            int firstObjectIndexAtGroup;
            var groupList = GetGroupForPattern(patterns, newPattern, out firstObjectIndexAtGroup);

            var index = groupList.Count != 0 ?
                GetIndexOfObjectByColorDistance(groupList, newPattern) + firstObjectIndexAtGroup :
                GetIndexOfNewObjectByColorDistance(patterns, newPattern);

            return index;
        }

        //  Используется только при FindPositionForPattern
        private static int GetIndexOfObjectByColorDistance(List<FramePartLink> patterns, FramePartLink newPattern)
        {
            var patternsCount = patterns.Count;
            if (patternsCount == 0)
            {
                return 0;
            }

            // Example: with distances 0.1, 0.4, 0.9, a new 0.5 gives 2, since 0.4 ≤ 0.5 ≤ 0.9 at i
            // = 1; anything below 0.1 gives 0, and anything above 0.9 gives 3.
            if (patterns[0].ColorDistance > newPattern.ColorDistance)
            {
                return 0;
            }

            if (patterns[patternsCount - 1].ColorDistance < newPattern.ColorDistance)
            {
                return patternsCount;
            }

            for (var i = 0; i < patternsCount - 1; i++)
            {
                if (patterns[i].ColorDistance <= newPattern.ColorDistance && patterns[i + 1].ColorDistance >= newPattern.ColorDistance)
                {
                    return i + 1;
                }
            }
            return patternsCount;
        }

        private static int GetIndexOfNewObjectByColorDistance(List<FramePartLink> patterns, FramePartLink newPattern)
        {
            var patternsCount = patterns.Count;

            var prevGroupId = Guid.Empty;

            for (var i = 0; i < patternsCount; i++)
            {
                // Compares only each group's first entry, so a group's place depends on its
                // leading distance.
                if (prevGroupId != patterns[i].GroupId)
                {
                    prevGroupId = patterns[i].GroupId;

                    if (patterns[i].ColorDistance > newPattern.ColorDistance)
                        return i;
                }
            }

            return patternsCount;
        }
    }
}
