/*
 * Describes one selectable grid layout for binding: checked and enabled flags, an icon geometry
 * and a text are dependency properties. A change of IsChecked is passed to the plain
 * CheckedChanged event with the new value, so code can react without watching the dependency
 * property.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public class GridTypesAvailableItem : DependencyObject
    {
        /// <summary>
        /// Defaults to false; WPF calls IsCheckedChangedCallback only when the effective value
        /// really changes, including changes made through a binding.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof (bool), typeof (GridTypesAvailableItem),
            new PropertyMetadata(false, IsCheckedChangedCallback));

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof (bool), typeof (GridTypesAvailableItem),
            new PropertyMetadata(false));

        /// <summary>
        /// The default PathGeometry in the metadata is one instance shared by every item that has
        /// not set its own icon.
        /// </summary>
        public static readonly DependencyProperty GridIconProperty =
            DependencyProperty.Register("GridIcon", typeof(PathGeometry), typeof(GridTypesAvailableItem),
            new PropertyMetadata(new PathGeometry()));

        public static readonly DependencyProperty TextDescriptionProperty =
            DependencyProperty.Register("TextDescription", typeof(String), typeof(GridTypesAvailableItem),
            new PropertyMetadata(""));

        /// <summary>
        /// A plain property with no change notification; a binding reads it once.
        /// </summary>
        public GridTypes GridType { get; set; }
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// The callback is static and shared by all items, so it casts the sender back to the item
        /// and raises that item's own event.
        /// </summary>
        private static void IsCheckedChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var deviceItemWithCheckbox = (GridTypesAvailableItem)dependencyObject;
            Action<bool> checkedChangedHandler = deviceItemWithCheckbox.CheckedChanged;
            if (checkedChangedHandler != null)
            {
                // Passes the new value from the change arguments, so handlers receive true or
                // false without reading IsChecked themselves.
                checkedChangedHandler((bool) dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public PathGeometry GridIcon
        {
            get { return (PathGeometry)GetValue(GridIconProperty); }
            set { SetValue(GridIconProperty, value); }
        }

        public String TextDescription
        {
            get { return (String)GetValue(TextDescriptionProperty); }
            set { SetValue(TextDescriptionProperty, value); }
        }

        public event Action<bool> CheckedChanged;

        /// <summary>
        /// A plain public field and not a dependency property, so bindings get no updates when it
        /// changes.
        /// </summary>
        public String Description;
    }
}
