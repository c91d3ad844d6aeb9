/*
 * Marks a class with an action control type, kept in ActionType; the usage allows it only on
 * classes, lets one class carry it several times, and does not pass it to subclasses.
 */
using System;

namespace Gardalor.GUI.Action_
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    internal class RegisterSettingsControlAttribute : Attribute
    {
        //
        // Summary:
        //     Gets or sets the type of action control.
        public Type ActionType { get; set; }

        //
        // Summary:
        //     Initializes a new instance of the RegisterSettingsControlAttribute class.
        //
        // Parameters:
        //   actionType:
        //     Type of action control.
        public RegisterSettingsControlAttribute(Type actionType)
        {
            ActionType = actionType;
        }
    }
}
