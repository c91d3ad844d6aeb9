using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GUISDK.SidePanel
{
    public class SidePanel : UserControl
    {
        private readonly List<ISidePanelButton> _buttons = new List<ISidePanelButton>();
        private readonly StackPanel _buttonsPanel;

        public SidePanel()
        {
            _buttonsPanel = new StackPanel { Orientation = Orientation.Vertical };
            Content = _buttonsPanel;
        }

        public event Action<ISidePanelButton> SelectedButtonChanged;

        public IEnumerable<ISidePanelButton> Buttons
        {
            get { return _buttons; }
        }

        public ISidePanelButton SelectedButton { get; private set; }

        public void AddButton(ISidePanelButton button, SidePanel owner)
        {
            if (button == null)
                throw new ArgumentNullException(nameof(button));

            _buttons.Add(button);
            if (button is UIElement element)
                _buttonsPanel.Children.Add(element);

            var selectionOwner = owner ?? this;
            button.SelectedByUser += () => selectionOwner.OnButtonSelectedByUser(button);
        }

        public int GetVisibleButtonsCount()
        {
            return _buttons.Count(b => b != null && b.IsButtonVisible);
        }

        public bool TrySelectButton(ISidePanelButton button)
        {
            if (button == null || !_buttons.Contains(button) || !button.IsButtonVisible)
                return false;

            if (SelectedButton == button)
                SelectedButtonChanged?.Invoke(button);
            else
                Select(button);
            return true;
        }

        public void UnselectButton()
        {
            if (SelectedButton == null)
                return;

            SelectedButton.IsSelected = false;
            SelectedButton = null;
            SelectedButtonChanged?.Invoke(null);
        }

        private void OnButtonSelectedByUser(ISidePanelButton button)
        {
            if (SelectedButtonChanged == null)
                return;

            if (SelectedButton == button)
            {
                if (button.CanUnselect)
                    UnselectButton();
                return;
            }

            Select(button);
        }

        private void Select(ISidePanelButton button)
        {
            if (SelectedButton != null)
                SelectedButton.IsSelected = false;

            SelectedButton = button;
            button.IsSelected = true;
            SelectedButtonChanged?.Invoke(button);
        }
    }
}
