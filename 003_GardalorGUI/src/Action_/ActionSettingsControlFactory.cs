using System;
using System.Windows;

namespace Gardalor.GUI.Action_
{
    public class ActionSettingsControlFactory : IActionSettingsControlFactory
    {
        private readonly ActionSettingsControlRegistry _registry =
            new ActionSettingsControlRegistry(ActionSettingsControlRegistry.LoadableTypes(typeof(ActionSettingsControlFactory).Assembly));

        public Type FindControlType(Type actionType)
        {
            return _registry.FindControlType(actionType);
        }

        public FrameworkElement CreateSettingsControl(object action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var controlType = FindControlType(action.GetType());
            if (controlType == null)
            {
                return null;
            }

            var control = (FrameworkElement)Activator.CreateInstance(controlType, true);
            control.DataContext = action;
            return control;
        }
    }
}
