/*
 * Supplies the routed UI commands used by the map tree and the alert list. Each class creates its
 * commands once as static RoutedUICommand instances, with localized text and a name, and exposes
 * them through read-only properties. Controls attach their own handlers through CommandBindings,
 * as AlertCommonControl does on its list box.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    /// <summary>
    /// Move, rename and delete commands for the map tree.
    /// </summary>
    public class MapsTreeCommands
    {
        /// <summary>
        /// Static fields are created once per AppDomain, so every binding and every caller shares
        /// the same command objects.
        /// </summary>
        static RoutedUICommand moveUp = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Up, "MoveUp", typeof(MapsTreeCommands));
        static RoutedUICommand moveDown = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Down, "MoveDown", typeof(MapsTreeCommands));
        static RoutedUICommand rename = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Rename, "Rename", typeof(MapsTreeCommands));
        static RoutedUICommand delete = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Delete, "Delete", typeof(MapsTreeCommands));

        public static RoutedUICommand MoveUp
        {
            get { return moveUp; }
        }

        public static RoutedUICommand MoveDown
        {
            get { return moveDown; }
        }

        public static RoutedUICommand Rename
        {
            get { return rename; }
        }

        public static RoutedUICommand Delete
        {
            get { return delete; }
        }

        public MapsTreeCommands()
        {
        }
    }


    /// <summary>
    /// A separate set of instances from MapsTreeCommands even where the names match, so a binding
    /// to one class's MoveUp does not handle the other's. It adds the NewLine and NewZone commands.
    /// </summary>
    public class AlertTreeCommands
    {
        static RoutedUICommand moveUp = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Up, "MoveUp", typeof(MapsTreeCommands));
        static RoutedUICommand moveDown = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Down, "MoveDown", typeof(MapsTreeCommands));
        static RoutedUICommand rename = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Rename, "Rename", typeof(MapsTreeCommands));
        static RoutedUICommand delete = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.Delete, "Delete", typeof(MapsTreeCommands));
        /// <summary>
        /// Handled in AlertCommonControl by adding a Line or Zone alert; the handler's CanExecute
        /// there always returns true.
        /// </summary>
        static RoutedUICommand newLine = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.AddLine, "NewLine", typeof(MapsTreeCommands));
        static RoutedUICommand newZone = new RoutedUICommand(Localization.Strings.GUI.Tracker.BindingUtils.AddZone, "NewZone", typeof(MapsTreeCommands));

        public static RoutedUICommand MoveUp
        {
            get { return moveUp; }
        }

        public static RoutedUICommand MoveDown
        {
            get { return moveDown; }
        }

        public static RoutedUICommand Rename
        {
            get { return rename; }
        }

        public static RoutedUICommand Delete
        {
            get { return delete; }
        }

        public static RoutedUICommand NewLine
        {
            get { return newLine; }
        }

        public static RoutedUICommand NewZone
        {
            get { return newZone; }
        }
    }
}
