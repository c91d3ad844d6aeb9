/*
 * Tracks one selected GIS object, keeping the objects' own IsSelected flags in step and raising
 * SelectionChanged or SelectionCleared as the selection moves.
 */
using System;

namespace Gardalor.GUI.GIS.UIServices
{
    public sealed class SelectorController
    {
        public event EventHandler<IBaseGisObject> SelectionChanged;
        public event EventHandler SelectionCleared;

        public IBaseGisObject SelectedModel { get; private set; }

        /// <summary>
        /// True only when something is selected and that object allows deletion.
        /// </summary>
        public bool HasSelectedModel
        {
            get { return SelectedModel != null && SelectedModel.CanDelete; }
        }

        /// <summary>
        /// Requires a non-null model. Selecting the current model again still raises
        /// SelectionChanged.
        /// </summary>
        public void ChangeSelected(IBaseGisObject newSelectedModel)
        {
            if (SelectedModel != null)
            {
                SelectedModel.IsSelected = false;
            }

            newSelectedModel.IsSelected = true;
            SelectedModel = newSelectedModel;
            OnSelectionChanged(SelectedModel);
        }

        public void ClearSelection()
        {
            // When nothing is selected, no flag changes and no event is raised.
            if (SelectedModel == null)
                return;
            SelectedModel.IsSelected = false;
            SelectedModel = null;
            OnSelectionCleared();
        }

        private void OnSelectionChanged(IBaseGisObject e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private void OnSelectionCleared()
        {
            SelectionCleared?.Invoke(this, EventArgs.Empty);
        }
    }
}
