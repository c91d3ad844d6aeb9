using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    public class CameraStreamResolutions<T> : IEquatable<CameraStreamResolutions<T>>
    {
        private readonly T _defaultValue;
        private readonly Dictionary<StreamTypes, T> _values = new Dictionary<StreamTypes, T>();

        public CameraStreamResolutions(T defaultValue)
        {
            _defaultValue = defaultValue;
        }

        public T this[StreamTypes streamType]
        {
            get { return _values.TryGetValue(streamType, out var value) ? value : _defaultValue; }
            set { _values[streamType] = value; }
        }

        public CameraStreamResolutions<T> GetCopy()
        {
            var copy = new CameraStreamResolutions<T>(_defaultValue);
            foreach (var pair in _values)
            {
                copy._values[pair.Key] = pair.Value;
            }
            return copy;
        }

        public bool Equals(CameraStreamResolutions<T> other)
        {
            if (other == null)
            {
                return false;
            }
            var comparer = EqualityComparer<T>.Default;
            return _values.Keys.Union(other._values.Keys).All(streamType => comparer.Equals(this[streamType], other[streamType]));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CameraStreamResolutions<T>);
        }

        public override int GetHashCode()
        {
            return _values.Count;
        }
    }
}
