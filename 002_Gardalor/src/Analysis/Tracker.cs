using System;
using System.Diagnostics;

namespace Gardalor.Analysis
{
    public abstract class Tracker
    {
        /// <summary>
        /// Control detect and track process.
        /// </summary>
        /// <param name="detectedMap">If there is no object to detect detectedMap = null</param>
        public abstract void Process(int width, int height, int offset, int stride, byte[] bgr24bytes, DateTime timestamp, ref MotionMap detectedMap);
    }
}
