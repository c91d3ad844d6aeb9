/*
 * Builds one check box per value of a given array and reports which values are ticked. Each box
 * starts checked and keeps its value in Tag, so the ticked values can be read back without parsing
 * the label. Init must run before SelectedEventInitiatorTypes returns anything, and each call
 * replaces the boxes from the previous call. The two buttons only flip the boxes that are already
 * in the panel.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for EventInitiatorSelector.xaml
    /// </summary>
    public partial class EventInitiatorSelector : UserControl
    {
        public EventInitiatorSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilt from the panel on every read, in panel order. A box whose IsChecked is null
        /// counts as unticked. The cast of Tag works only if Init was given EventInitiatorTypes
        /// values.
        /// </summary>
        public List<EventInitiatorTypes> SelectedEventInitiatorTypes
        {
            get
            {
                List<EventInitiatorTypes> result = new List<EventInitiatorTypes>();

                foreach (object c in EventInitiatorTypesPanel.Children)
                {
                    if (c is CheckBox)
                    {
                        CheckBox cb = c as CheckBox;

                        if (cb.IsChecked.HasValue)
                        {
                            if (cb.IsChecked.Value)
                            {
                                result.Add((EventInitiatorTypes)cb.Tag);
                            }
                        }
                    }
                }

                return result;
            }
            
        }

        /// <summary>
        /// Clearing first keeps repeated calls from adding duplicate boxes. The label comes from
        /// each value's ToString, and an empty array leaves the panel empty.
        /// </summary>
        public void Init(Array initiators)
        {
            EventInitiatorTypesPanel.Children.Clear();

            foreach (object e in initiators)
            {
                CheckBox cb = new CheckBox() 
                {
                    Margin = new Thickness(5, 0, 5, 0),
                    Content = e.ToString(),
                    IsChecked = true,
                    Tag = e
                };

                EventInitiatorTypesPanel.Children.Add(cb);
            }
        }

        private void FillAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox c in EventInitiatorTypesPanel.Children.OfType<CheckBox>())
            {
                c.IsChecked = true;
            }
        }

        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (CheckBox c in EventInitiatorTypesPanel.Children.OfType<CheckBox>())
            {
                c.IsChecked = false;
            }
        }
    }
}
