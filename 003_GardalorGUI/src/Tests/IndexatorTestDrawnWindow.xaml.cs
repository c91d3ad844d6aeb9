/*
 * Dialog that hosts a pattern-adding control and closes with DialogResult true once that control
 * reports a MotionObjectPattern. The caller then reads the pattern from Drawn.
 */
using System;
using System.Windows;
using Gardalor.Config;
using Gardalor.GUI.Common;
using ObjectSegmentator = global::_oSIiRitcbeJjcruof0ErNkQz3Rv;

namespace Gardalor.GUI.Tests
{
    public partial class IndexatorTestDrawnWindow : Window
    {
        public MotionObjectPattern Drawn { get; private set; }

        /// <summary>
        /// Setting DialogResult closes the window when it was shown with ShowDialog.
        /// </summary>
        private void OnPatternAdded(MotionObjectPattern pattern)
        {
            Drawn = pattern;
            DialogResult = true;
        }

        /// <summary>
        /// The segmentator and the config reader are checked before the XAML is loaded. All three
        /// arguments go to the AddPatternViewModel that becomes InterceptPatternAdder's data
        /// context.
        /// </summary>
        public IndexatorTestDrawnWindow(
            VideoFrameExtractor videoFrameExtractor,
            ObjectSegmentator objectSegmentator,
            IChannelsConfigReader channelsConfigReader)
        {
            if (objectSegmentator == null)
            {
                throw new ArgumentNullException("objectSegmentator");
            }
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException("channelsConfigReader");
            }
            InitializeComponent();
            InterceptPatternAdder.DataContext = new AddPatternViewModel(
                videoFrameExtractor,
                objectSegmentator,
                channelsConfigReader);
        }

        /// <summary>
        /// The AddPattern handler is attached only after the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InterceptPatternAdder.AddPattern += OnPatternAdded;
        }
    }
}
