using System;
using System.Collections.Generic;

namespace Gardalor
{
    [Serializable]
    [GardalorSerializable]
    public class SelectedItemsStrict<T> : SelectedItems<T>
    {
        private SelectedItemsStrict(IEnumerable<T> items) : base(false, items)
        {
        }

        public static SelectedItemsStrict<T> CreateStrictSelective(IEnumerable<T> items)
        {
            return new SelectedItemsStrict<T>(items);
        }
    }
}
