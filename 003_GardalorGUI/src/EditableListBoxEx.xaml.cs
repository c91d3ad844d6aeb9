/*
 * Switches a selected list item into edit mode when the user presses F2 or double-clicks its text.
 * It does this by finding an EditableTextBlock inside the item's visual tree and setting its
 * IsInEditMode. Both handlers are attached in the constructor.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public partial class EditableListBoxEx : ListBox
    {
        public EditableListBoxEx()
        {
            this.KeyDown += new KeyEventHandler(lb_KeyDown);
            this.MouseDoubleClick += new MouseButtonEventHandler(lb_PreviewMouseDoubleClick);
        }

        /// <summary>
        /// Searches the visual tree breadth-first and stops at the first EditableTextBlock it
        /// finds, so only that one is switched. Nothing happens if there is none. Only children
        /// that have children of their own are queued; leaves are tested directly.
        /// </summary>
        private static void SetLBItemInEditMode(ListBoxItem lbi, bool EditMode)
        {
            Queue<DependencyObject> q = new Queue<DependencyObject>();
            q.Enqueue(lbi);
            while (q.Count > 0)
            {
                DependencyObject d = q.Dequeue();

                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(d, i);
                    if (child is EditableTextBlock)
                    {
                        (child as EditableTextBlock).IsInEditMode = EditMode;
                        return;
                    }
                    else
                    {
                        if (VisualTreeHelper.GetChildrenCount(child) > 0) q.Enqueue(child);

                    }
                }
            }

        }

        /// <summary>
        /// Acts only when the item itself raised the key event, which means it holds keyboard
        /// focus, and only when that item is already selected.
        /// </summary>
        private void lb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                if (e.OriginalSource is ListBoxItem)
                {
                    var lbi = e.OriginalSource as ListBoxItem;
                    if (lbi.IsSelected)
                    {
                        SetLBItemInEditMode(lbi, true);
                    }
                }
            }

        }

        /// <summary>
        /// Attached to MouseDoubleClick. Only a hit on a TextBlock counts, and the item must
        /// already be selected, so a double-click on an unselected item does not start editing.
        /// </summary>
        private void lb_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point pt = e.GetPosition(this);

            var ele = this.InputHitTest(pt);

            if (ele is TextBlock)
            {
                DependencyObject d = (ele as TextBlock);
                // Walks up from the hit element until it reaches the first ListBoxItem ancestor or
                // runs out of parents at null.
                for (; d != null && (d is ListBoxItem) == false; d = VisualTreeHelper.GetParent(d)) ;
                if (d != null && d is ListBoxItem)
                {
                    var lbi = d as ListBoxItem;
                    if (lbi.IsSelected)
                    {
                        SetLBItemInEditMode(lbi, true);
                    }
                }

            }
        }
    }
}
