/*
 * Declares device archive access: a callback-based fragment request for a time range, and playback
 * start time, direction and speed.
 */
using System;
using System.Threading;

namespace Gardalor.Archiving {
    public interface IDeviceArchiveController {
        /// <summary>
        /// Results come back through resultCallback rather than the return value; the returned
        /// token source is the caller's cancellation handle.
        /// </summary>
        CancellationTokenSource GetFragmentsAsync(DateTime startTime, DateTime endTime, AsyncGetFragmentsResult resultCallback);
        void SetPlayParameters(DateTime startTime, bool? forward, double speed);
    }
}
