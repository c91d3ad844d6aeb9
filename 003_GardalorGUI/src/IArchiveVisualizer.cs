/*
 * Decides whether an event at a given time is drawn and reports waiting for a frame.
 */
using System;

namespace Gardalor.GUI
{
    internal interface IArchiveVisualizer
    {
        bool IsNeedVisualizeEvent(DateTime eventTime);

        bool IsWaitingForFrame();
    }
}
