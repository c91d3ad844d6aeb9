using System;
using System.Windows;

namespace Gardalor.GUI.Action_
{
    public interface IActionSettingsControlFactory
    {
        Type FindControlType(Type actionType);

        FrameworkElement CreateSettingsControl(object action);
    }
}
