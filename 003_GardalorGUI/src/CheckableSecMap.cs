/*
 * Pairs a map with a checked flag and raises IsSelectedChanged only when the flag actually changes
 * value.
 */
using System;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class CheckableSecMap
    {
        private bool _isMapChecked;

        public bool IsMapChecked
        {
            get { return _isMapChecked; }
            set
            {
                // Setting the same value returns here without raising the event, so repeated
                // writes from a binding cause no duplicate notifications.
                if (value == _isMapChecked) return;
                _isMapChecked = value;
                OnIsSelectedChanged();
            }
        }

        public SecMap UserGroupSecMap { get; set; }

        public event EventHandler IsSelectedChanged;

        protected virtual void OnIsSelectedChanged()
        {
            EventHandler handler = IsSelectedChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
