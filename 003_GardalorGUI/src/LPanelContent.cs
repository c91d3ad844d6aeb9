using System;
using System.Windows;
using GUISDK;

namespace Gardalor.GUI
{
    /// <summary>
    /// Содержимое боковой панели из одного левого элемента: панель, которую открывает кнопка или событие главного окна.
    /// </summary>
    internal class LPanelContent : ILPanelContent
    {
        private readonly Action _disposing;

        public LPanelContent(string name, IFrameworkInputElement leftControl, Action disposing = null, IFrameworkInputElement bottomControl = null)
        {
            Name = name;
            LeftControl = leftControl ?? throw new ArgumentNullException(nameof(leftControl));
            _disposing = disposing;
            NullableBottomControl = bottomControl;
        }

        public event Action AttachedCentralContent;

        public event Action DetachedCentralContent;

        public bool CanHide => true;

        public string Name { get; }

        public IFrameworkInputElement LeftControl { get; }

        public IFrameworkInputElement NullableBottomControl { get; }

        public ICloseableContent NullableCentralContent => null;

        public ILPanelSettingsController NullableSettingsController => null;

        public void Attach()
        {
        }

        public void Detach()
        {
            Dispose();
        }

        public void OnHidenStateChanged(bool isHiden)
        {
        }

        public void Dispose()
        {
            AttachedCentralContent = null;
            DetachedCentralContent = null;
            (LeftControl as IDisposable)?.Dispose();
            (NullableBottomControl as IDisposable)?.Dispose();
            _disposing?.Invoke();
        }
    }
}
