/*
 * Detects double-clicks on list box entries and keeps a live viewer's overlay flags and per-plugin
 * display settings in a serializable form. The click helper subscribes to its list box once, in
 * its constructor. A first release starts a thread that clears the pending-click flag after a
 * delay, and both paths change that flag under the same lock. The settings class creates plugin
 * entries when they are first asked for. After deserialization it copies values from the obsolete
 * wrapper fields into plain booleans.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using Gardalor.GUI;

namespace Gardalor.GUI
{
    /// <summary>
    /// Helper class bypasses some built-in ListBox behaviors which causes handling DoubleClick events problems.
    /// </summary>
    public class ListBoxMouseDoubleClickHelper
    {
        /// <summary>
        /// Item under the pointer at the last first click. A double-click only fires when the
        /// second release hits this same item, so releases outside any item (null here) never pair.
        /// </summary>
        private ListBoxItem clickedItem;

        /// <summary>
        /// Counts first clicks so that only the reset thread of the latest one clears Clicked.
        /// </summary>
        private int clickGeneration;

        #region create_double_click_event

        public event MouseButtonEventHandler DoubleClick
        {
            add
            {
                _doubleClick += value;
            }
            remove
            {
                _doubleClick -= value;
            }
        }

        private event MouseButtonEventHandler _doubleClick;

        #endregion

        /// <summary>
        /// True between a first click and either the reset thread or a matching second click.
        /// </summary>
        private bool Clicked { get; set; }

        public int DoubleClickTimeout { get; set; }


        public ListBoxMouseDoubleClickHelper(ListBox parent)
        {
            Clicked = false;

            // The value is in milliseconds and comes from the system setting. With 500, releases
            // on one item at 0 and 300 ms raise DoubleClick, while a second release at 600 ms
            // starts a new first click.
            DoubleClickTimeout = System.Windows.Forms.SystemInformation.DoubleClickTime;

            parent.MouseLeftButtonUp += HandleClick;
        }

        public void HandleClick(object sender, MouseButtonEventArgs e)
        {
            lock (this)
            {

                // The hit may land on a child element of the item template, so walk up to the
                // enclosing ListBoxItem.
                ListBoxItem hitItem = GUIcommon.FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);

                if (Clicked && clickedItem != null && hitItem == clickedItem)
                {
                    Clicked = false;
                    OnDoubleClick(sender, e);
                }
                else
                {
                    Clicked = true;
                    // The thread sleeps for the timeout and then clears Clicked, which closes the
                    // window for a second click.
                    System.Threading.Thread thread = new System.Threading.Thread(ResetThread);
                    clickedItem = hitItem;
                    thread.Start(++clickGeneration);
                }
            }
        }

        private void ResetThread(object state)
        {
            System.Threading.Thread.Sleep(DoubleClickTimeout);
            // Same lock as HandleClick, so the reset cannot interleave with a second click being
            // checked.
            lock (this)
            {
                if (Clicked && (int)state == clickGeneration)
                {
                    Clicked = false;
                }
            }
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_doubleClick != null)
            {
                _doubleClick(sender, e);
             }
        }
    }

    [Serializable]
    [GardalorSerializable]
    public class RTViewerPlayParameters
    {
        [OptionalField]
        [Obsolete]
        public ParameterWithChangeHandler<bool> DrawMotionRects;
        [Obsolete]
        [OptionalField]
        public ParameterWithChangeHandler<bool> DrawSoundLevel;

        [OptionalField]
        private bool _isDrawMotionRects = false;
        [OptionalField]
        private bool _isDrawSoundLevel = false;

        public bool IsDrawMotionRects { get { return _isDrawMotionRects; } set { _isDrawMotionRects = value; } }
        public bool IsDrawSoundLevel { get { return _isDrawSoundLevel; } set { _isDrawSoundLevel = value; } }
        [OptionalField]
        private Dictionary<Guid, PluginVisualizerParams> _pluginVisualizersParams =
            new Dictionary<Guid, PluginVisualizerParams>();

        /// <summary>
        /// Returns the stored entry for the plugin, creating and storing an empty one on first
        /// request. Changes made to the returned object are therefore kept and serialized with this
        /// instance.
        /// </summary>
        public PluginVisualizerParams GetVisualiserParams(Guid pluginId)
        {
            PluginVisualizerParams result;
            if (!_pluginVisualizersParams.TryGetValue(pluginId, out result))
            {
                result = new PluginVisualizerParams();
                _pluginVisualizersParams.Add(pluginId, result);
            }
            return result;
        }

        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            // Field initializers don't run during formatter deserialization, so data saved without
            // this optional field leaves it null.
            if (_pluginVisualizersParams == null)
            {
                _pluginVisualizersParams = new Dictionary<Guid, PluginVisualizerParams>();
            }
            if  (DrawMotionRects != null)
            {
                // Move the wrapper's value into the plain boolean and drop the wrapper so it is
                // not written again.
                IsDrawMotionRects = DrawMotionRects.GetValue();
                DrawMotionRects = null;
            }
            if (DrawSoundLevel != null)
            {
                IsDrawSoundLevel = DrawSoundLevel.GetValue();
                DrawSoundLevel = null;
            }
        }
    }
}
