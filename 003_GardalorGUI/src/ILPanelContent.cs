/*
 * Left-panel content with a left control, bottom control, central content and settings controller;
 * Attach and Detach connect it, events report central content attaching or detaching, and it can
 * refuse hiding and hears hidden-state changes.
 */
using System;
using System.Windows;
using GUISDK;

namespace Gardalor.GUI
{
    internal interface ILPanelContent : IDisposable
    {
        event Action AttachedCentralContent;

        event Action DetachedCentralContent;

        bool CanHide { get; }

        string Name { get; }

        IFrameworkInputElement LeftControl { get; }

        IFrameworkInputElement NullableBottomControl { get; }

        ICloseableContent NullableCentralContent { get; }

        ILPanelSettingsController NullableSettingsController { get; }

        void Attach();

        void Detach();

        void OnHidenStateChanged(bool isHiden);
    }
}
