/*
 * Holds one row of the analytics filter list: an identifier, a display name, a flag marking the
 * row as the "all" header, and a three-state check value. Changing the check value notifies
 * bindings and then raises ActiveStateChanged with the new value, which the owning list uses to
 * keep the header and the individual rows in step.
 */
using System;
using Gardalor.Action_;
using GUISDK.Helpers;
using static Localization.Strings.GUI.Archive;

namespace Gardalor.GUI
{
    internal class AnalyticFilterItemVm : BaseViewModel
    {
        /// <summary>
        /// Rows start checked; the overload below replaces that with the given state.
        /// </summary>
        public AnalyticFilterItemVm(Guid id, string name, bool isHeader) 
        {
            Id = id;
            Name = name;
            IsActive = true;
            IsHeader = isHeader;
        }

        public AnalyticFilterItemVm(Guid id, string name, bool isHeader, bool? isActive) : this(id, name, isHeader)
        {
            IsActive = isActive;
        }

        #region Properties

        public string Name
        {
            get { return NotifyPropertyGet(() => Name); }
            set { NotifyPropertySet(() => Name, value); }
        }

        public Guid Id
        {
            get { return NotifyPropertyGet(() => Id); }
            set { NotifyPropertySet(() => Id, value); }
        }

        public bool? IsActive
        {
            get { return NotifyPropertyGet(() => IsActive); }
            set
            {
                // Raising the event only on an actual change is what stops the header and the rows
                // from re-triggering each other without end.
                if (IsActive != value)
                {
                    NotifyPropertySet(() => IsActive, value);
                    var eventArgs = new AnalyticItemStateChangedEventArgs(IsActive);
                    ActiveStateChanged?.Invoke(this, eventArgs);
                }
            }
        }

        public bool IsHeader
        {
            get { return NotifyPropertyGet(() => IsHeader); }
            set { NotifyPropertySet(() => IsHeader, value); }
        }


        #endregion
        public EventHandler<AnalyticItemStateChangedEventArgs> ActiveStateChanged;
    }
}
