/*
 * Abstract base whose subclasses process one frame's byte buffer, with its size, offset, stride
 * and timestamp, and may update or replace the motion map passed by reference.
 */
using System;

namespace Gardalor.Analysis
{
	public abstract class Tracker
	{
		public abstract void Process(int width, int height, int offset, int stride, byte[] bgr24bytes,
			DateTime timestamp, ref MotionMap detectedMap);
	}
}
