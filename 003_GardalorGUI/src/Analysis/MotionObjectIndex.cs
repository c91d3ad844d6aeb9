using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Gardalor.Analysis
{
    public class MotionObjectIndex
    {
        public PossibleClasses ObjectClass { get; set; }

        public List<Color> Colors { get; } = new List<Color>();

        public PossibleClasses GetObjectClass()
        {
            return ObjectClass;
        }

        /// <summary>
        /// The index as the search pattern bytes: the object class, then each colour as A, R, G, B.
        /// </summary>
        public byte[] Serialize()
        {
            var bytes = new List<byte>(BitConverter.GetBytes((int)ObjectClass));
            foreach (var color in Colors)
            {
                bytes.AddRange(new[] { color.A, color.R, color.G, color.B });
            }

            return bytes.ToArray();
        }
    }
}
