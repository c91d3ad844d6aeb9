/*
 * Builds and shows the help tooltips of the cross-camera tracking page, each kept in its own
 * IHelpScreen created through HelpConstructor. The constructor creates all nine screens. Four of
 * them get a fixed tooltip up front; the other five stay empty and are rebuilt on each Show call,
 * partly from elements passed in. Tooltips point at the bottom panel's buttons through dummy
 * copies sized by the two height constants. Every Show method except ShowHelpArchiveEndReached
 * checks IsShowHelp. HideAllToolTips only hides the screens, while Dispose also strips their
 * tooltips.
 */
namespace Gardalor.GUI.CrossCameraTracking
{
    using System;
    using System.Windows;

    using Gardalor.GUI.HelpScreen;
    using GUISDK.Themes;
    
    using Localization;

    using Path = System.Windows.Shapes.Path;

    internal class CrossCameraTrackingHelpProvider : IDisposable
    {
        /// <summary>
        /// Creates every screen and tooltip here, and each tooltip gets _bottomView as its first
        /// argument.
        /// </summary>
        private readonly HelpConstructor _helpConstructor;

        // Помощник не будет создавать подсказки 
        public bool IsShowHelp { get; set; }

        /// <summary>
        /// One screen per help situation. All are assigned in CreateHelpScreens, which the
        /// constructor calls. Dispose and HideAllToolTips call into each of them without null
        /// checks.
        /// </summary>
        private IHelpScreen _patternsNotFound;
        private IHelpScreen _selectPatterns;
        private IHelpScreen _continueSelectPatterns;
        private IHelpScreen _archiveEndReached;
        private IHelpScreen _slideShowHelp;
        private IHelpScreen _videoHelp;
        private IHelpScreen _videoTrajectoryHelp;
        private IHelpScreen _browseChosenHelp;
        private IHelpScreen _refineHelp;

        /// <summary>
        /// Bottom panel whose Prev, Next and Refine search buttons are copied as tooltip dummies.
        /// Its ActualWidth and ActualHeight drive every tooltip offset.
        /// </summary>
        private readonly CrossCameraTrackingBottom _bottomView;

        /// <summary>
        /// Height given to dummies copied from real controls; the smaller value below is used only
        /// for the icon-only dummy in ShowHelpVideo.
        /// </summary>
        private const double ToolTipDummySize = 24;
        private const double SmallToolTipDummySize = 18;

        public CrossCameraTrackingHelpProvider(HelpConstructor helpConstructor, CrossCameraTrackingBottom bottomView)
        {
            _helpConstructor = helpConstructor;
            // Must be assigned before CreateHelpScreens, which reads the panel's buttons and size.
            _bottomView = bottomView;
            // Help is on by default; callers can turn it off at any time through IsShowHelp.
            IsShowHelp = true;
            
            // The offsets of the four fixed tooltips are computed here once, from _bottomView's
            // size at construction. WPF reports 0 for ActualWidth and ActualHeight before the
            // first layout pass, and these offsets are not recalculated later.
            CreateHelpScreens();
        }
        
        public void Dispose()
        {
            // Unlike HideAllToolTips, this also removes every tooltip from its screen. The screen
            // objects themselves are kept.
            _patternsNotFound.HideAndRemoveAllToolTips();
            _selectPatterns.HideAndRemoveAllToolTips();
            _archiveEndReached.HideAndRemoveAllToolTips();
            _continueSelectPatterns.HideAndRemoveAllToolTips();
            _slideShowHelp.HideAndRemoveAllToolTips();
            _videoHelp.HideAndRemoveAllToolTips();
            _videoTrajectoryHelp.HideAndRemoveAllToolTips();
            _browseChosenHelp.HideAndRemoveAllToolTips();
            _refineHelp.HideAndRemoveAllToolTips();
        }

        public void HideAllToolTips()
        {
            // Only hides the screens; tooltips stay attached, so a later Show call redisplays the
            // fixed ones unchanged.
            _patternsNotFound.HideScreen();
            _selectPatterns.HideScreen();
            _archiveEndReached.HideScreen();
            _continueSelectPatterns.HideScreen();
            _slideShowHelp.HideScreen();
            _videoHelp.HideScreen();
            _videoTrajectoryHelp.HideScreen();
            _browseChosenHelp.HideScreen();
            _refineHelp.HideScreen();
        }

        /// <summary>
        /// Помощь для случая "не найдено ни одного паттерна"
        /// </summary>
        public void ShowHelpPatternsNotFounded()
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _patternsNotFound.ShowScreen();
        }

        public void ShowHelpSelectPatterns()
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _selectPatterns.ShowScreen();
        }

        public void ShowHelpArchiveEndReached(bool canGoForward)
        {
            // Runs even when IsShowHelp is false. The previous tooltip is removed first so that
            // each call starts from an empty screen.
            _archiveEndReached.HideAndRemoveAllToolTips();

            // canGoForward true copies NextButtonSearch; false copies PrevButtonSearch.
            var dummy = DummyFabric.CreateDummyControlFromCopy(canGoForward 
                                                                   ? _bottomView.NextButtonSearch 
                                                                   : _bottomView.PrevButtonSearch);
            dummy.DummyHeight = ToolTipDummySize;
            var toolTip = _helpConstructor.CreateHelpToolTip(_bottomView, Strings.GUI.CrossCameraTracking.HelpEndOfArchiveReached,
                                                             HelpToolTipType.Closeable, dummy.DummyGetView());
            toolTip.Location = HelpToolTipLocation.Top;
            // Same placement as the fixed bottom-button tooltips: with a 600-wide panel the offset
            // is (-150, 0).
            toolTip.Offset = GetToolTipOffsetForTargetBottomElement();
            _archiveEndReached.AddToolTip(toolTip);
            _archiveEndReached.ShowScreen();
        }

        public void ShowHelpContinueSelectPatterns()
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _continueSelectPatterns.ShowScreen();
        }

        public void ShowRefineHelp()
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _refineHelp.ShowScreen();
        }

        public void ShowHelpBrowseChosen(CheckedPatternsPresenter checkedPatternsPresenter, FrameworkElement checkedPatternsContainer)
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }
            
            // Rebuilt on every call because the offset depends on the container's current
            // ActualHeight.
            _browseChosenHelp.HideAndRemoveAllToolTips();

            var tollTip = _helpConstructor.CreateHelpToolTip(_bottomView, Strings.GUI.CrossCameraTracking.HelpBrowseChosen, HelpToolTipType.Closeable);
            tollTip.Location = HelpToolTipLocation.Bottom;
            // Example: panel 600×100 and container 300 high give an offset of (100, -350).
            tollTip.Offset  = GetToolTipOffsetForTargetTopElement(checkedPatternsContainer);
            _browseChosenHelp.AddToolTip(tollTip);
            _browseChosenHelp.ShowScreen();
        }

        public void ShowHelpSlideShow(SlideShowView slideShowView, FrameworkElement slideShowContainer)
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _slideShowHelp.HideAndRemoveAllToolTips();

            // The dummy copies the start button of the SlideShowView passed in, so that view must
            // already have its button created.
            var dummy = DummyFabric.CreateDummyControlFromCopy(slideShowView.SlideShowStartButton);
            dummy.DummyHeight = ToolTipDummySize;
            var toolTip = _helpConstructor.CreateHelpToolTip(_bottomView, Strings.GUI.CrossCameraTracking.HelpSlideShow, 
                                                             HelpToolTipType.Closeable, dummy.DummyGetView());
            toolTip.Location = HelpToolTipLocation.Bottom;
            toolTip.Offset   = GetToolTipOffsetForTargetTopElement(slideShowContainer);
            _slideShowHelp.AddToolTip(toolTip);
            _slideShowHelp.ShowScreen();
        }

        public void ShowHelpVideo(FrameworkElement videoContainer)
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _videoHelp.HideAndRemoveAllToolTips();
            
            // The video tooltip shows an icon rather than a copy of a real button: the geometry
            // named "Export32Px" is drawn in LightBrush inside a dummy Border.
            var templatePathData = PathIconDictionary.GetGeometryByName("Export32Px");
            var pathIcon = new Path {Data = templatePathData, Fill = StyleDictionary.LightBrush };
            var dummy = DummyFabric.CreateDummyControl<System.Windows.Controls.Border>();
            dummy.DummyHeight = SmallToolTipDummySize;
            var dummyUserControl = dummy as DummyUserControl;
            // The Border child can only be set through DummyUserControl.OriginalControl. Any other
            // result type raises a generic Exception before a tooltip is created.
            if(dummyUserControl != null)
                ((System.Windows.Controls.Border) dummyUserControl.OriginalControl).Child = pathIcon;
            else
                throw new Exception("Подсказка в МТ для видеовьюввера имела неверный тип");
            var toolTip = _helpConstructor.CreateHelpToolTip(_bottomView, Strings.GUI.CrossCameraTracking.HelpVideo, 
                                                             HelpToolTipType.Closeable, dummy.DummyGetView());
            toolTip.Location = HelpToolTipLocation.Bottom;
            toolTip.Offset   = GetToolTipOffsetForTargetTopElement(videoContainer);
            _videoHelp.AddToolTip(toolTip);
            _videoHelp.ShowScreen();
        }

        public void ShowHelpVideoTrajectory(FrameworkElement contaner)
        {
            if (!IsShowHelp) // В процессе работы могли убрать подсказки
            {
                return;
            }

            _videoTrajectoryHelp.HideAndRemoveAllToolTips();
            // Builds the single tooltip; ShowScreen is called only after it is added.
            PrepareHelpVideoTrajectoryHowToClose(contaner);

            _videoTrajectoryHelp.ShowScreen();
        }

        private void PrepareHelpVideoTrajectoryHowToClose(FrameworkElement contaner)
        {
            var toolTip = _helpConstructor.CreateHelpToolTip(_bottomView, Strings.GUI.CrossCameraTracking.HelpVideoTrajectoryForClose,
                                                             HelpToolTipType.Closeable);
            toolTip.Location = HelpToolTipLocation.Bottom;
            // withoutGap drops the 50-unit downward shift, so this tooltip sits 50 units higher
            // than the other top-element tooltips for the same container.
            toolTip.Offset   = GetToolTipOffsetForTargetTopElement(contaner, withoutGap: true);
            _videoTrajectoryHelp.AddToolTip(toolTip);
        }

        private void CreateHelpScreens()
        {
            // The patterns-not-found tooltip carries both the Prev and Next dummies.
            _patternsNotFound = _helpConstructor.CreateHelpScreen();
            
            // dummy and dummy2 are used by two tooltips, patterns-not-found and continue-select,
            // and each one calls DummyGetView again.
            var dummy  = DummyFabric.CreateDummyControlFromCopy(_bottomView.PrevButtonSearch);
            dummy.DummyHeight = ToolTipDummySize;
            var dummy2 = DummyFabric.CreateDummyControlFromCopy(_bottomView.NextButtonSearch);
            dummy2.DummyHeight = ToolTipDummySize;

            var patternsNotFoundToolTip = _helpConstructor.CreateHelpToolTip(_bottomView,
                                                                             Strings.GUI.CrossCameraTracking.HelpPatternsNotFound,
                                                                             HelpToolTipType.Closeable,
                                                                             dummy.DummyGetView(), dummy2.DummyGetView());
            patternsNotFoundToolTip.Location = HelpToolTipLocation.Top;
            patternsNotFoundToolTip.Offset = GetToolTipOffsetForTargetBottomElement();
            _patternsNotFound.AddToolTip(patternsNotFoundToolTip);
            
            // Left empty here; ShowHelpArchiveEndReached fills it each time it runs.
            _archiveEndReached = _helpConstructor.CreateHelpScreen();

            _refineHelp = _helpConstructor.CreateHelpScreen();
            var dummy3 = DummyFabric.CreateDummyControlFromCopy(_bottomView.RefineButtonSearch);
            dummy3.DummyHeight = ToolTipDummySize;
            // The variable is reused for the Refine tooltip. The first tooltip is already added to
            // _patternsNotFound, so reassigning the variable does not affect that screen.
            patternsNotFoundToolTip = _helpConstructor.CreateHelpToolTip(
                                                                         _bottomView,
                                                                         Strings.GUI.CrossCameraTracking.RefineButtonToolTip,
                                                                         HelpToolTipType.Closeable,
                                                                         dummy3.DummyGetView());
            patternsNotFoundToolTip.Location = HelpToolTipLocation.Top;
            patternsNotFoundToolTip.Offset = GetToolTipOffsetForTargetBottomElement();
            _refineHelp.AddToolTip(patternsNotFoundToolTip);

            _selectPatterns = _helpConstructor.CreateHelpScreen();
            // No dummy is passed, so this tooltip carries only its text.
            var selectPatternsToolTip = _helpConstructor.CreateHelpToolTip(_bottomView, 
                                                                           Strings.GUI.CrossCameraTracking.HelpSelectPatterns,
                                                                           HelpToolTipType.Closeable);
            selectPatternsToolTip.Location = HelpToolTipLocation.Top;
            selectPatternsToolTip.Offset = GetToolTipOffsetForTargetBottomElement();
            _selectPatterns.AddToolTip(selectPatternsToolTip);

            _continueSelectPatterns = _helpConstructor.CreateHelpScreen();

            var continueSelectPatternsToolTip = _helpConstructor.CreateHelpToolTip(_bottomView, 
                                                                                    Strings.GUI.CrossCameraTracking.HelpContinueSelectPatterns,
                                                                                    HelpToolTipType.Closeable,
                                                                                    dummy.DummyGetView(), dummy2.DummyGetView());
            continueSelectPatternsToolTip.Location = HelpToolTipLocation.Top;
            continueSelectPatternsToolTip.Offset = GetToolTipOffsetForTargetBottomElement();
            _continueSelectPatterns.AddToolTip(continueSelectPatternsToolTip);

            // This screen and the next three stay empty until their Show method builds a tooltip
            // from the element passed in.
            _slideShowHelp = _helpConstructor.CreateHelpScreen();

            _videoHelp = _helpConstructor.CreateHelpScreen();

            _videoTrajectoryHelp = _helpConstructor.CreateHelpScreen();
            
            _browseChosenHelp = _helpConstructor.CreateHelpScreen();
        }

        /// <summary>
        /// Horizontally a sixth of the panel width. Vertically it moves up by the target's height
        /// plus the panel's height, then back down 50 unless withoutGap is set. Example: panel
        /// 600×100 and target 300 high give (100, -350), or (100, -400) with withoutGap.
        /// </summary>
        private Point GetToolTipOffsetForTargetTopElement(FrameworkElement targetElementForToolTip, bool withoutGap = false)
        {
            return new Point(_bottomView.ActualWidth / 6,
                             -targetElementForToolTip.ActualHeight - _bottomView.ActualHeight + (withoutGap ? 0 : 50));
        }

        /// <summary>
        /// Shifts left by a quarter of the panel width with no vertical shift; for example, width
        /// 600 gives (-150, 0). Used together with HelpToolTipLocation.Top for the bottom-button
        /// tooltips.
        /// </summary>
        private Point GetToolTipOffsetForTargetBottomElement()
        {
            return new Point(-_bottomView.ActualWidth / 4, 0);
        }
    }
}
