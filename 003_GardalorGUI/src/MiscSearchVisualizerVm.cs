/*
 * Holds the three "other objects" search flags (dangerous items, bags, animals) for the view,
 * seeded from MiscSearchFilterSettings. Each flag change recomputes EnableMiscSearch before
 * notifying through SettingsChanged, so listeners see the updated enable state.
 */
using System;
using System.Linq.Expressions;
using GUISDK.Themes;
using GUISDK.Helpers;
using Localization;

namespace Gardalor.GUI
{
    internal sealed class MiscSearchVisualizerVm : BaseViewModel
    {
        /// <summary>
        /// A plain delegate field rather than an event, so any holder can replace or invoke it. It
        /// is still null while the constructor runs, so the notifications made there reach no one.
        /// </summary>
        public Action SettingsChanged;

        public MiscSearchVisualizerVm(MiscSearchFilterSettings settings)
        {
            SearchDanger = settings.SearchDanger;
            SearchBags = settings.SearchBags;
            SearchAnimals = settings.SearchAnimals;
            OnSettingsChanged();
        }

        public bool EnableMiscSearch
        {
            get { return NotifyPropertyGet(() => EnableMiscSearch); }
            set { NotifyPropertySet(() => EnableMiscSearch, value); }
        }

        public bool SearchDanger
        {
            get { return NotifyPropertyGet(() => SearchDanger); }
            set
            {
                NotifyPropertySet(() => SearchDanger, value);
                OnSettingsChanged();
            }
        }

        public bool SearchBags
        {
            get { return NotifyPropertyGet(() => SearchBags); }
            set
            {
                NotifyPropertySet(() => SearchBags, value);
                OnSettingsChanged();
            }
        }

        public bool SearchAnimals
        {
            get { return NotifyPropertyGet(() => SearchAnimals); }
            set
            {
                NotifyPropertySet(() => SearchAnimals, value);
                OnSettingsChanged();
            }
        }

        private void OnSettingsChanged()
        {
            // True when at least one kind is selected. For example, only SearchBags set gives
            // true, and all three cleared gives false.
            EnableMiscSearch = SearchDanger || SearchBags || SearchAnimals;
            SettingsChanged?.Invoke();
        }
    }
}
