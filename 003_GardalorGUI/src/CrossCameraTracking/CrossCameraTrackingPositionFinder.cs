/*
 * Picks the index at which a new FramePartLink should be inserted into a list ordered by group and
 * then by timestmp. FindPositionForPattern first collects the entries that share the new item's
 * GroupId, along with the index of the first of them. If any exist, the item's time-ordered
 * position inside that group is offset by that first index. Otherwise the item is placed before
 * the first group whose leading entry is later than it.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;

namespace Gardalor.GUI.CrossCameraTracking
{
    public class CrossCameraTrackingPositionFinder : IPositionFinder
    {
        /// <summary>
        /// Virtual so that a subclass can order by another key while reusing GetGroupForPattern.
        /// </summary>
        public virtual int FindPositionForPattern(FramePartLink newPattern, List<FramePartLink> patterns)
        {
            int firstObjectIndexAtGroup;
            var groupList = GetGroupForPattern(patterns, newPattern, out firstObjectIndexAtGroup);

            var index = groupList.Count != 0 ?
                GetIndexOfObjectByTimeOrder(groupList, newPattern) + firstObjectIndexAtGroup :
                GetIndexOfNewObjectByTimeOrder(patterns, newPattern);

            return index;
        }

        /// <summary>
        /// Returns the matching entries in list order; firstObjectIndexAtGroup stays -1 when none
        /// match, and the caller only reads it when some do.
        /// </summary>
        protected static List<FramePartLink> GetGroupForPattern(List<FramePartLink> patterns, FramePartLink newPattern, out int firstObjectIndexAtGroup)
        {
            var patternsCount = patterns.Count;
            firstObjectIndexAtGroup = -1;

            var leaders = new List<FramePartLink>();

            // Fill list with patterns, that have sameGroupId
            for (var i = 0; i < patternsCount; i++)
            {
                if (patterns[i].GroupId.Equals(newPattern.GroupId))
                {
                    if (firstObjectIndexAtGroup == -1)
                    {
                        firstObjectIndexAtGroup = i;
                    }
                    leaders.Add(patterns[i]);
                }
            }

            return leaders;
        }
        //  Используется только при FindPositionForPattern
        private static int GetIndexOfObjectByTimeOrder(List<FramePartLink> patterns, FramePartLink newPattern)
        {
            var patternsCount = patterns.Count;
            if (patternsCount == 0)
            {
                return 0;
            }

            // Example: with times 10, 20, 30, a new 25 gives 2, a new 5 gives 0 and a new 35 gives
            // 3; a tie with 20 returns 1, ahead of the existing 20.
            if (patterns[0].timestmp > newPattern.timestmp)
            {
                return 0;
            }

            if (patterns[patternsCount - 1].timestmp < newPattern.timestmp)
            {
                return patternsCount;
            }

            for (var i = 0; i < patternsCount - 1; i++)
            {
                if (patterns[i].timestmp <= newPattern.timestmp && patterns[i + 1].timestmp >= newPattern.timestmp)
                {
                    return i + 1;
                }
            }
            return patternsCount;
        }

        private static int GetIndexOfNewObjectByTimeOrder(List<FramePartLink> patterns, FramePartLink newPattern)
        {
            var patternsCount = patterns.Count;

            var prevGroupId = Guid.Empty;

            for (var i = 0; i < patternsCount; i++)
            {
                // Only the first entry of each run of one GroupId is compared.
                if (prevGroupId != patterns[i].GroupId)
                {
                    prevGroupId = patterns[i].GroupId;

                    if (patterns[i].timestmp > newPattern.timestmp)
                        return i;
                }
            }

            return patternsCount;
        }
    }
}
