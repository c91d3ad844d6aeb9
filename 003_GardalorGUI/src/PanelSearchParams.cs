/*
 * Holds one set of panel search settings: a play time, a color-pattern flag, the checked ids and a
 * motion pattern. They can be reset to empty defaults or replaced all at once.
 */
using System;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
    internal class PanelSearchParams
    {
        public DateTime? PlayTime { get; private set; }
        public bool FindColorPattern { get; private set; }
        public List<Guid> CheckedList { get; private set; }
        public MotionObjectPattern InterceptPattern { get; private set; }

        public PanelSearchParams() {
            Reset();
        }

        /// <summary>
        /// Creates a new empty list instead of clearing the old one, so callers that still hold the
        /// previous list keep its contents.
        /// </summary>
        public void Reset() {
            PlayTime = null;
            FindColorPattern = false;
            CheckedList = new List<Guid>();
            InterceptPattern = null;
        }

        /// <summary>
        /// Stores the caller's list reference itself, so later changes the caller makes to it show
        /// up here. A null list is accepted as given.
        /// </summary>
        public void Initialize(DateTime? playTime, bool findColorPattern, List<Guid> checkedList, MotionObjectPattern interceptPattern) {
            PlayTime = playTime;
            FindColorPattern = findColorPattern;
            CheckedList = checkedList;
            InterceptPattern = interceptPattern;
        }
    }
}
