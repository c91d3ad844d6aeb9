/*
 * Side panel that lists the module buttons it is given. It takes part in the undockable content
 * protocol without ever undocking: TryClose always returns true, Undock throws, and Dispose only
 * detaches the event handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    public partial class ModulesPanel : IUndockableContent
    {
        public event Action Closed;

        public event Action Undocked;

        public bool IsUndockable
        {
            get { return false; }

        }

        internal ModulesPanel(GUISDK.SidePanel.ISidePanelButton[] moduleButtons)
        {
            InitializeComponent();

            foreach (var button in moduleButtons)
            {
                Panel.AddButton(button, Panel);
            }
        }

        public void Dispose()
        {
            Closed = null;
            Undocked = null;
        }

        public bool TryClose()
        {
            return true;
        }

        public void Undock(Window owner)
        {
            throw new NotSupportedException();
        }
    }
}
