using System.Collections.Generic;
using System.Windows;

namespace Gardalor
{
    public static class RectExtensions
    {
        public static Rect[] CombineOverlaped(this Rect[] rects)
        {
            if (rects == null)
            {
                return null;
            }

            var result = new List<Rect>(rects);
            bool combined = true;
            while (combined)
            {
                combined = false;
                for (int i = 0; i < result.Count && !combined; i++)
                {
                    for (int j = i + 1; j < result.Count; j++)
                    {
                        if (!result[i].IntersectsWith(result[j]))
                        {
                            continue;
                        }
                        result[i] = Rect.Union(result[i], result[j]);
                        result.RemoveAt(j);
                        combined = true;
                        break;
                    }
                }
            }
            return result.ToArray();
        }
    }
}
