/*
 * Collapses the associated window's content when a resize starts and makes it visible again when
 * the resize ends, using the Resizing and Resized events of the base WindowResizeBehavior.
 */
using System;
using System.Windows;
using GUISDK.Styles;

namespace Gardalor.GUI.Behaviors
{
    /// <summary>
    /// Behavior, which collapses the window content while the window is being resized.
    /// Is to be used with GUISDK.Styles.WindowResizeBehavior
    /// </summary>
    internal class VisibilityWindowResizeEventsBehaviors : WindowResizeBehavior
    {
        public VisibilityWindowResizeEventsBehaviors()
        {
            // The handlers are wired in the constructor, so every instance reacts to its own
            // events. Content that is not a FrameworkElement is left untouched.
            Resizing += HideContent;
            Resized += ShowContent;
        }

        private void HideContent(object sender, EventArgs e)
        {
            if (AssociatedObject.Content is FrameworkElement uiElement)
            {
                uiElement.Visibility = Visibility.Collapsed;
            }
        }

        private void ShowContent(object sender, EventArgs e)
        {
            if (AssociatedObject.Content is FrameworkElement uiElement)
            {
                uiElement.Visibility = Visibility.Visible;
            }
        }
    }
}
