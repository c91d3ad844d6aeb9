/*
 * Builds and saves one indexator test case from a set of search results, which arrive as the
 * window's DataContext. A selection change handled by MainView_SelectionChanged makes the chosen
 * tile the sample in _samplevm. Button_Click_2 lets the user draw an object in
 * IndexatorTestDrawnWindow and places it in _drawnvm. Button_Click then writes the elements, their
 * IsSelected flags, the IsSample index and the drawn element through LinkStorageTest.SaveTestData,
 * and Button_Click_1 clears IsSelected and IsSample on every element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Shapes;
using Gardalor.Config;
using Gardalor.CustomWindow;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.Common;
using Gardalor.GUI.FrameExtensions;
using Gardalor.GUI.VisualElements;
using Microsoft.Win32;

namespace Gardalor.GUI.Tests
{
    public partial class IndexatorTestSaveWindow
    {
        /// <summary>
        /// The segmentator and config reader are only passed to IndexatorTestDrawnWindow. The
        /// extractor also builds LinkStorageTest and turns a drawn bitmap into a decoded frame.
        /// </summary>
        private readonly VideoFrameExtractor _videoFrameExtractor;
        private readonly IMotionObjectSegmentator _objectSegmentator;
        private readonly ITracksManager _tracksBuilder;
        private readonly IChannelsConfigReader _channelsConfigReader;
        private readonly SaveFileDialog _saveDialog;
        private readonly LinkStorageTest _linkStorageTest;

        private SearchResultVm _samplevm;
        private SearchResultVm _drawnvm;
        /// <summary>
        /// data becomes the DataContext, and the handlers cast it back to SearchResultVm.
        /// Button_Click_1 returns early when it is null.
        /// </summary>
        public IndexatorTestSaveWindow(VideoFrameExtractor videoFrameExtractor, IMotionObjectSegmentator objectSegmentator, ITracksManager tracksBuilder, 
            IChannelsConfigReader channelsConfigReader, SearchResultVm data)
        {
            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException("videoFrameExtractor");
            }

            if (objectSegmentator == null)
            {
                throw new ArgumentNullException("objectSegmentator");
            }

            if (tracksBuilder == null)
            {
                throw new ArgumentNullException("tracksBuilder");
            }

            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException("channelsConfigReader");
            }

            _videoFrameExtractor = videoFrameExtractor;
            _objectSegmentator = objectSegmentator;
            _tracksBuilder = tracksBuilder;
            _channelsConfigReader = channelsConfigReader;
            InitializeComponent();
            this.DataContext = data;
            AssignNewTestModels();
            _linkStorageTest = new LinkStorageTest(_videoFrameExtractor);
            _saveDialog = new SaveFileDialog { InitialDirectory = _linkStorageTest.WorkingFolder };
        }

        private void AssignNewTestModels()
        {
            SampleView.DataContext = null;
            _samplevm = new SearchResultVm(_tracksBuilder);
            _drawnvm = new SearchResultVm(_tracksBuilder);
            var template = new SearchResultTemplate();
            DataTemplate тemplate = template.GetTileDataTemplate();
            _samplevm.SetDataTemplates(тemplate);
            _drawnvm.SetDataTemplates(тemplate);
            SampleView.DataContext = _samplevm;
            DrawnView.DataContext = _drawnvm;
        }

        /// <summary>
        /// Saves every search result in order together with its IsSelected flag. The index of the
        /// element marked IsSample becomes rightIndex, and when several are marked the last one
        /// wins: marks at 2 and 5 give 5.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var result = _saveDialog.ShowDialog();
            if (result == true)
            {
                // Only the chosen name, without its extension, is passed on as the folder name.
                // The directory picked in the dialog is not passed.
                var folderName = System.IO.Path.GetFileNameWithoutExtension(_saveDialog.FileName);
                var data = (SearchResultVm)this.DataContext;
                var list = new List<FramePartWithReqIdVM>();
                int rightIndex = -1;
                var rightSelects = new List<bool>();
                for (int i = 0, count = data.ElementsSource.Count; i < count; i++)
                {
                    var elem = (FramePartWithReqIdVM)data.ElementsSource[i];
                    list.Add(elem);
                    if (elem.IsSample)
                    {
                        rightIndex = i;
                    }
                    var sel = elem.IsSelected;
                    rightSelects.Add(sel);
                }
                FramePartWithReqIdVM drawn = null;
                // A drawn element is saved only when _drawnvm holds exactly one tile.
                // Button_Click_2 clears it before adding, so after one drawing it holds just that
                // tile.
                if (_drawnvm.ElementsSource.Count == 1)
                {
                    var first = _drawnvm.ElementsSource[0] as FramePartWithReqIdVM;
                    if (first != null)
                    {
                        drawn = first;
                    }
                }

                // With no sample the message is shown, and SaveTestData is still called with
                // rightIndex -1.
                if (rightIndex < 0)
                {
                    McMessageBox.Show(null, "Sample not selected", "Indexator test", GUISDK.Controls.McMessageBoxButton.OK, GUISDK.Controls.MessageBoxType.Information);
                }
                _linkStorageTest.SaveTestData(folderName, list, rightIndex, drawn, rightSelects);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var data = (SearchResultVm)this.DataContext;
            if (data == null)
            {
                return;
            }
            
            // The DataContext is detached during the reset and set again afterwards, so bound
            // views read the cleared flags again.
            this.DataContext = null;
            for (int i = 0, count = data.ElementsSource.Count; i < count; i++)
            {
                var item = (FramePartWithReqIdVM)data.ElementsSource[i];
                item.IsSelected = false;
                item.IsSample = false;
            }
            this.DataContext = data;
        }

        /// <summary>
        /// Opens the drawing window. If the window returns true with a drawing, the drawing becomes
        /// the single tile in _drawnvm.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var window = new IndexatorTestDrawnWindow(_videoFrameExtractor, _objectSegmentator, _channelsConfigReader);

            var result = window.ShowDialog();
            if (result != true)
            {
                return;
            }
            var drawn = window.Drawn;
            if (drawn == null)
            {
                return;
            }
            
            var pattern = drawn.ToIndexatorPattern();
            // The pattern's time stamp comes from the chosen sample. Without a sample it comes
            // from the first search result, and with no search results it is the current UTC time.
            if (_samplevm.ElementsSource.Count > 0)
            {
                var sample = _samplevm.ElementsSource[0] as FramePartWithReqIdVM;
                if (sample != null)
                {
                    pattern.TimeStamp = sample.Timestamp;
                }
            }
            else
            {
                var vm = this.DataContext as SearchResultVm;
                if (vm != null && vm.ElementsSource.Count > 0)
                {
                    var first = vm.ElementsSource[0] as FramePartWithReqIdVM;
                    if (first != null)
                    {
                        pattern.TimeStamp = first.Timestamp;
                    }
                }
                else
                {
                    pattern.TimeStamp = DateTime.UtcNow;
                }
            }

            var frame = drawn.Frame;
            var frameExtracted = _videoFrameExtractor.ExtractDecodedFrameFromBitmap(frame);

            // The link for the drawn part uses an empty Guid and a 1×1 rectangle at the origin,
            // with channel and index taken from the pattern.
            var link = new Archiving.FramePartLink(Guid.Empty, pattern.ChannelId, pattern.TimeStamp, null, new Rect(new Point(0, 0), new Size(1,1)), pattern.Index);
            var newpart = new Archiving.FramePartWithReqId(Guid.NewGuid(), link);
            newpart.MotionObjectFrame = frameExtracted;
            var newVm = new FramePartWithReqIdVM(newpart, new SecChannel(), 0);
            newVm.RepImage = newpart.MotionObjectFrame.GetBitmapSource();
            _drawnvm.Clear();
            _drawnvm.AddElement(newVm, false);

        }

        /// <summary>
        /// The first newly selected item replaces the tile in _samplevm. A selection that adds no
        /// FramePartWithReqIdVM leaves the current sample as it is.
        /// </summary>
        private void MainView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                return;
            }
            var result = e.AddedItems[0] as FramePartWithReqIdVM;
            if (result != null)
            {
                _samplevm.Clear();
                _samplevm.AddElement(result, false);
            }

        }
    }
}
