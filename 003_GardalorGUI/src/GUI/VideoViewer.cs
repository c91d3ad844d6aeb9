using System;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    public class VideoViewer : UserControl
    {
        private bool _isSelected;

        public event Action<bool> SelectionChanged;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                SelectionChanged?.Invoke(value);
            }
        }
    }
}
