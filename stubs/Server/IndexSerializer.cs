// Stand-in for the analysis library's serializer of motion-object indexes: reads back the bytes
// that a motion-object index serializes to (the object class, then each colour as A, R, G, B).
using System;
using System.Windows.Media;
using Gardalor.Analysis;

namespace Server
{
    public class IndexSerializer : IIndexSerializer
    {
        public MotionObjectIndex Deserialize(byte[] data)
        {
            var index = new MotionObjectIndex { ObjectClass = (PossibleClasses)BitConverter.ToInt32(data, 0) };
            for (int i = 4; i + 3 < data.Length; i += 4)
                index.Colors.Add(Color.FromArgb(data[i], data[i + 1], data[i + 2], data[i + 3]));
            return index;
        }
    }
}
