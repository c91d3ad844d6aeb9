/*
 * Stores, for each finished page, a copy of the last found object per channel, so that page N can
 * resume from entry N - 1. Pages are appended in order and cleared together.
 */
using Gardalor.Archiving;
using System;
using System.Collections.Generic;

namespace Gardalor.GUI
{
    public class LastObjectsPerPage
    {
        public void Clear()
        {
            _searchLastObjectList.Clear();
        }

        public void Add(Dictionary<Guid, FramePartLink> searchLastObject)
        {
            // A shallow copy, so later changes to the caller's map do not alter the stored page.
            var dictionary = new Dictionary<Guid, FramePartLink>(searchLastObject);
            _searchLastObjectList.Add(dictionary);
        }

        public Dictionary<Guid, FramePartLink> GetLastObjects(int pageNumber)
        {
            // Page 1 maps to index 0; a page above PagesCount throws from the list indexer.
            if (pageNumber <= 0) return null;
            return _searchLastObjectList[pageNumber - 1];
        }

        private readonly List<Dictionary<Guid, FramePartLink>> _searchLastObjectList = new List<Dictionary<Guid, FramePartLink>>();

        public int PagesCount
        {
            get { return _searchLastObjectList.Count; }
        }
    }
}
