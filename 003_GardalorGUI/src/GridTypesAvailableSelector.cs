/*
 * Fills a panel with one checkable item per grid type, in GridTypesHelper's sorted order. It marks
 * the types in a given selection and disables locked types. A label shows how many items are
 * checked, and Changed fires on each item's check change. The count and selection properties are
 * read back from the panel items each time, and a button resets the checks to the default set.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using GUISDK.Themes;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for GridTypesAvailableSelector.xaml
    /// </summary>
    public partial class GridTypesAvailableSelector : UserControl
    {
        public GridTypesAvailableSelector()
        {
            InitializeComponent();
        }
        public event Action Changed;
        

        /// <summary>
        /// Clears and rebuilds the panel, so calling it again drops earlier items and their
        /// handlers. A null list leaves the panel empty and the count at 0, and duplicates in the
        /// list only check the same item again.
        /// </summary>
        public void Init(List<GridTypes> selectedGridTypes)
        {
            GridTypesPanel.Items.Clear();

            if (selectedGridTypes != null)
            {
                foreach (GridTypes type in GridTypesHelper.SortedGridTypes)
                {                    
                    GridTypesAvailableItem item = new GridTypesAvailableItem();
                    PathGeometry gridIcon = PathIconDictionary.GetGeometryByName(type.ToString());
                    item.GridIcon = gridIcon;

                    item.TextDescription = GridTypesHelper.TypeDescriptionShort(type);
                    item.GridType = type;
                    foreach (GridTypes slctd in selectedGridTypes)
                    {
                        if (slctd == type)
                        {
                            item.IsChecked = true;
                        }
                    }
                    // Locked types keep whatever check state the selection gave them, but the user
                    // cannot toggle them.
                    item.IsEnabled = !GridTypesHelper.GridTypesLocked.Contains(type);
                    item.CheckedChanged += cb_Checked;
                    GridTypesPanel.Items.Add(item);
                }
            }
            SelectedGridCount.Text = SelectedGridsCount.ToString();
        }

        private void cb_Checked(bool sender)
        {
            SelectedGridCount.Text = SelectedGridsCount.ToString();
            if (Changed != null)
            {
                Changed();
            }
        }

        public int SelectedGridsCount
        {
            get 
            {
                int res = 0;
                foreach (GridTypesAvailableItem item in GridTypesPanel.Items)
                {
                    if (item.IsChecked)
                    {
                        res++;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Returned in panel order, which is the sorted order Init used, whatever the order of the
        /// list passed to Init.
        /// </summary>
        public List<GridTypes> SelectedGridTypes
        {
            get
            {
                List<GridTypes> res = new List<GridTypes>();
                foreach (GridTypesAvailableItem item in GridTypesPanel.Items)
                {
                    if (item.IsChecked)
                    {
                        res.Add(item.GridType);
                    }
                }
                return res;
            }            
        }

        /// <summary>
        /// Clears every item, then checks exactly those in GridTypesAllowedByDefault, disabled ones
        /// included.
        /// </summary>
        private void FillByDefault_Click(object sender, RoutedEventArgs e)
        {
            foreach (GridTypesAvailableItem item in GridTypesPanel.Items)
            {
                item.IsChecked = false;
            }

            foreach (GridTypesAvailableItem item in GridTypesPanel.Items)
            {
                bool mustBeChecked = false;
                foreach (GridTypes toCheck in GridTypesHelper.GridTypesAllowedByDefault)
                {
                    if (toCheck == item.GridType)
                    {
                        mustBeChecked = true;
                        break;
                    }
                }
                item.IsChecked = mustBeChecked;
            }
        }
    }
}
