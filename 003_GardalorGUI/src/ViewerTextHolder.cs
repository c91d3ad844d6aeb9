using System;

namespace Gardalor.GUI
{
    /// <summary>
    /// Текст состояния, показываемый поверх ячейки просмотрщика.
    /// </summary>
    public class ViewerTextHolder
    {
        public event Action TextChanged;

        public string Text { get; private set; } = string.Empty;

        public bool IsTextVisible { get; private set; }

        public void SetText(string text)
        {
            Text = text ?? string.Empty;
            IsTextVisible = true;
            TextChanged?.Invoke();
        }

        public void HideText()
        {
            IsTextVisible = false;
            TextChanged?.Invoke();
        }
    }
}
