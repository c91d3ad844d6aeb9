using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor
{
    [Serializable]
    [GardalorSerializable]
    public class SelectedItems<T>
    {
        public bool All { get; }

        public List<T> Items { get; }

        protected SelectedItems(bool all, IEnumerable<T> items)
        {
            All = all;
            Items = items?.ToList() ?? new List<T>();
        }

        public static SelectedItems<T> CreateAll()
        {
            return new SelectedItems<T>(true, null);
        }

        public static SelectedItems<T> CreateNothing()
        {
            return new SelectedItems<T>(false, null);
        }

        public static SelectedItems<T> CreateSelective(params T[] items)
        {
            return new SelectedItems<T>(false, items);
        }
    }
}
