/*
 * Carries an analytics row's check state, as it stands after the change, to ActiveStateChanged
 * handlers.
 */
using System;

namespace Gardalor.GUI
{
    internal class AnalyticItemStateChangedEventArgs : EventArgs
    {
        public AnalyticItemStateChangedEventArgs(bool? currentState)
        {
            CurrentState = currentState;
        }

        public bool? CurrentState { get; private set; }
    }
}
