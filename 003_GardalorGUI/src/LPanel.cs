/*
 * Manages one piece of panel content across three areas: a left side, an optional bottom side and
 * a central container. AttachContent fills the areas, and the first call shows the panel through
 * StartShowing; while the panel stays shown, later calls attach the new content directly. Central
 * content arrives through the content's AttachedCentralContent event and leaves through
 * DetachedCentralContent or its own Closed event. Closing runs from a back press through the
 * cancelable Closing event to DetachContent, StartClosing and OnClosed, which detaches the
 * content, empties the areas and raises ContentDetached and then Closed. The _showed and
 * _isContentAttached flags keep Attach and Detach to once per cycle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GUISDK;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    internal class LPanel : IDisposable, INotifyPropertyChanged, IControlVisualSelector
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event Action ShowStarting;
        public event Action CloseStarting;
        public event CancelEventHandler Closing;
        public event Action Closed;
        public event Action ContentAttached;
        public event Action ContentDetached;
        public event Action CentralContentAttached;
        public event Action CentralContentDetached;
        public event Action PanelCollapsed;
        public event Action PanelShowing;

        /// <summary>
        /// The setter accepts only an LPanelLeftSide; anything else, null included, throws, and
        /// PropertyChanged fires only when the instance actually changes.
        /// </summary>
        public IFrameworkInputElement LeftPanel
        {
            get => _leftPanelGrid;
            private set
            {
                var panelGrid = value as LPanelLeftSide;
                if (panelGrid == null)
                    throw new Exception("invalid type of left panel in GPanel");

                if (!Equals(_leftPanelGrid, panelGrid))
                {
                    _leftPanelGrid = panelGrid;
                    OnPropertyChanged(nameof(LeftPanel));
                }
            }
        }

        public IFrameworkInputElement BottomPanel
        {
            get => _bottomPanelGrid;
            private set
            {
                var panelGrid = value as LPanelBottomSide;
                if (panelGrid == null)
                    throw new Exception("invalid type of bottom panel in GPanel");

                if (!Equals(_bottomPanelGrid, panelGrid))
                {
                    _bottomPanelGrid = panelGrid;
                    OnPropertyChanged(nameof(BottomPanel));
                }
            }
        }

        /// <summary>
        /// The getter returns the container, not the stored content. The setter keeps the value
        /// only if it is an ICloseableContent, so any other type is treated like null and detaches;
        /// either way the matching CentralContentAttached or CentralContentDetached event is
        /// raised.
        /// </summary>
        public IFrameworkInputElement NullableCentralContent
        {
            get => _centralContentContainer;
            private set
            {
                if (ReferenceEquals(_nullableCentralContent, value))
                    return;

                _nullableCentralContent = value as ICloseableContent;
                if (_nullableCentralContent == null)
                {
                    _centralContentContainer.CentralContent = null;
                    RaiseCentralContentDetached();
                }
                else
                {
                    _centralContentContainer.CentralContent = _nullableCentralContent as IFrameworkInputElement;
                    RaiseCentralContentAttached();
                }
            }
        }

        /// <summary>
        /// Gives 250.75 (295 × 0.85) for the bottom height and 330.4 (295 × 1.12) for the left
        /// width. StartShowing applies both, and StartClosing sets them to zero.
        /// </summary>
        private double PanelHeight => ApplyHeightAspectRation(295);

        private double PanelWidth => ApplyWidthAspectRation(295);

        LPanelLeftSide _leftPanelGrid;
        LPanelBottomSide _bottomPanelGrid;
        ICloseableContent _nullableCentralContent;

        ILPanelContent _currentContent;

        /// <summary>
        /// _showed becomes true in StartShowing and false in StartClosing, which makes
        /// AttachContent choose between the two paths; _isContentAttached makes Attach and OnClosed
        /// each run once per cycle.
        /// </summary>
        bool _showed;
        bool _isContentAttached;
        readonly IFullScreenController _fullScreenController;

        readonly LPanelCentralContainer _centralContentContainer;

        public bool IsContentAttached => _isContentAttached;

        /// <summary>
        /// Both side areas start collapsed and only become visible in AttachContent; the setters
        /// run before anyone can subscribe, so their PropertyChanged notifications reach no one.
        /// </summary>
        public LPanel(IFullScreenController fullScreenController)
        {
            _fullScreenController = fullScreenController;
            _isContentAttached = false;
            _showed = false;

            LeftPanel = new LPanelLeftSide();
            _leftPanelGrid.Visibility = Visibility.Collapsed;
            _leftPanelGrid.BackPressed += LeftPanelGridOnBackPressed;
            _leftPanelGrid.OnHideButtonClick += LeftPanelGridOnOnHideButtonClick;

            BottomPanel = new LPanelBottomSide();
            _bottomPanelGrid.Visibility = Visibility.Collapsed;

            _centralContentContainer = new LPanelCentralContainer();
            _centralContentContainer.CollapseButtonClick += CentralContentContainerOnCollapseButtonClick;
        }

        /// <summary>
        /// Any exception is logged, not rethrown. The event lists are cleared only after OnClosed,
        /// so its ContentDetached and Closed notifications still reach their subscribers.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_currentContent != null && _isContentAttached)
                    OnClosed();

                CentralContentAttached = null;
                CentralContentDetached = null;
                ContentDetached = null;
                Closing = null;
                Closed = null;
                _centralContentContainer.Dispose();
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Dispose LPanel");
            }
        }

        /// <summary>
        /// Returns null while the panel is closed, even though _currentContent still holds the last
        /// content.
        /// </summary>
        public ILPanelContent GetCurrentContentOrNull()
        {
            if (!IsContentAttached)
                return null;
            return _currentContent;
        }

        /// <summary>
        /// Hides any full-screen element first and disposes the previous central content if content
        /// is attached. The bottom area is only updated when the new content has a bottom control.
        /// </summary>
        public void AttachContent(ILPanelContent content, bool isLightTheme = true)
        {
            if (_fullScreenController.PresentedUiElement != null)
                _fullScreenController.Hide();

            if (IsContentAttached && _nullableCentralContent != null)
            {
                (_nullableCentralContent as IDisposable)?.Dispose();
                _nullableCentralContent = null;
            }

            _currentContent = content;

            _leftPanelGrid.IsLightTheme = isLightTheme;
            _leftPanelGrid.HeaderText = content.Name;
            _leftPanelGrid.CanHide = content.CanHide;
            _leftPanelGrid.SettingsController = content.NullableSettingsController;
            _leftPanelGrid.PanelContent = _currentContent.LeftControl;
            _leftPanelGrid.Visibility = Visibility.Visible;

            if (content.NullableBottomControl != null)
            {
                _bottomPanelGrid.Visibility = Visibility.Visible;
                _bottomPanelGrid.PanelContent = _currentContent.NullableBottomControl;
            }

            _currentContent.AttachedCentralContent += CurrentContentOnAttachedCentralContent;
            _currentContent.DetachedCentralContent += CurrentContentOnDetachedCentralContent;

            // The first call goes through StartShowing, which sizes the areas and then attaches.
            // While the panel is already shown, the content is attached and ContentAttached raised
            // right here.
            if (!_showed)
                StartShowing();
            else
            {
                _currentContent.Attach();
                RaiseAttached();
            }
        }

        /// <summary>
        /// Logs but carries on when nothing is attached. If the central content refuses TryClose,
        /// the whole detach stops and the panel stays open.
        /// </summary>
        public void DetachContent()
        {
            if (!IsContentAttached)
                Logger.GetLogger().LogError("The content of the L-panel was not inserted before the discharge.");

            if (!CentralPlaceTryClose())
                return;

            NullableCentralContent = null;

            StartClosing();
        }

        /// <summary>
        /// Undoes the hide button: the left area always comes back, while the bottom area and the
        /// PanelShowing event come back only if the bottom area still holds content.
        /// </summary>
        void CentralContentContainerOnCollapseButtonClick()
        {
            _leftPanelGrid.Visibility = Visibility.Visible;
            _bottomPanelGrid.Visibility = _bottomPanelGrid.PanelContent != null ? Visibility.Visible : Visibility.Collapsed;
            if (_bottomPanelGrid.Visibility == Visibility.Visible)
                PanelShowing?.Invoke();

            _currentContent.OnHidenStateChanged(false);
            _centralContentContainer.ShowCollapseButton = false;
        }

        /// <summary>
        /// Collapses both areas and shows the container's collapse button, which is the only way
        /// back, through CentralContentContainerOnCollapseButtonClick.
        /// </summary>
        private void LeftPanelGridOnOnHideButtonClick()
        {
            _leftPanelGrid.Visibility = Visibility.Collapsed;
            _bottomPanelGrid.Visibility = Visibility.Collapsed;
            PanelCollapsed?.Invoke();
            _currentContent.OnHidenStateChanged(true);
            _centralContentContainer.ShowCollapseButton = true;
        }

        private double ApplyWidthAspectRation(double value)
        {
            return value * 1.12;
        }

        private double ApplyHeightAspectRation(double value)
        {
            return value * 0.85;
        }

        /// <summary>
        /// Repeated notifications for the same central content are ignored. A different one
        /// replaces the current one after an error is logged, and its Closed event is subscribed so
        /// that content closing itself empties the central area.
        /// </summary>
        void CurrentContentOnAttachedCentralContent()
        {
            var nc = _currentContent.NullableCentralContent;
            if (ReferenceEquals(_nullableCentralContent, nc))
                return;

            if (_nullableCentralContent != null)
                Logger.GetLogger().LogError("The central content of the L-panel was re-inserted.");

            NullableCentralContent = nc as IFrameworkInputElement;
            nc.Closed += HideCentralControl;
        }

        void CurrentContentOnDetachedCentralContent()
        {
            HideCentralControl();
        }

        /// <summary>
        /// Unsubscribes from Closed before clearing, so that later closes of the same content don't
        /// call back in; this is also reached from the content's own Closed event.
        /// </summary>
        private void HideCentralControl()
        {
            if (_nullableCentralContent != null)
                _nullableCentralContent.Closed -= HideCentralControl;
            NullableCentralContent = null;
        }

        /// <summary>
        /// Raises ShowStarting before the areas get their sizes; the _isContentAttached check keeps
        /// a second call from attaching the content again.
        /// </summary>
        void StartShowing()
        {
            _showed = true;
            ShowStarting?.Invoke();
            _leftPanelGrid.PanelWidth = PanelWidth;
            _bottomPanelGrid.PanelHeight = PanelHeight;

            if (_isContentAttached)
                return;

            _isContentAttached = true;
            _currentContent.Attach();
            RaiseAttached();
        }

        /// <summary>
        /// Removes any shade first and collapses the sizes; OnClosed runs only if content is
        /// currently attached.
        /// </summary>
        void StartClosing()
        {
            ResetVisualSelect();
            _showed = false;
            CloseStarting?.Invoke();
            _leftPanelGrid.PanelWidth = 0;
            _bottomPanelGrid.PanelHeight = 0;

            if (!_isContentAttached)
                return;

            _isContentAttached = false;
            OnClosed();
        }

        /// <summary>
        /// The content is detached before the areas are emptied, and ContentDetached is raised
        /// before Closed.
        /// </summary>
        void OnClosed()
        {
            _currentContent.AttachedCentralContent -= CurrentContentOnAttachedCentralContent;
            _currentContent.DetachedCentralContent -= CurrentContentOnDetachedCentralContent;
            _currentContent.Detach();

            _leftPanelGrid.Visibility = Visibility.Collapsed;
            _leftPanelGrid.PanelContent = null;
            _bottomPanelGrid.Visibility = Visibility.Collapsed;
            _bottomPanelGrid.PanelContent = null;

            RaiseDetached();
            RaiseClosed();
        }

        void RaiseAttached()
        {
            ContentAttached?.Invoke();
        }

        void RaiseDetached()
        {
            ContentDetached?.Invoke();
        }

        void RaiseClosing(CancelEventArgs cancelEventArgs)
        {
            Closing?.Invoke(this, cancelEventArgs);
        }

        void RaiseClosed()
        {
            Closed?.Invoke();
        }

        /// <summary>
        /// Closing subscribers can cancel the back press; Cancel starts as false, so with no
        /// subscribers the panel detaches.
        /// </summary>
        void LeftPanelGridOnBackPressed(object sender, RoutedEventArgs routedEventArgs)
        {
            var cancelEventArgs = new CancelEventArgs(false);
            RaiseClosing(cancelEventArgs);
            if (cancelEventArgs.Cancel)
                return;

            DetachContent();
        }

        #region CentralContent

        /// <summary>
        /// True when there is no central content or when it agrees to close.
        /// </summary>
        bool CentralPlaceTryClose()
        {
            if (_nullableCentralContent == null)
                return true;

            if (_nullableCentralContent.TryClose())
                return true;

            return false;
        }

        void RaiseCentralContentAttached()
        {
            CentralContentAttached?.Invoke();
        }

        void RaiseCentralContentDetached()
        {
            CentralContentDetached?.Invoke();
        }

        #endregion

        #region Adorner visual selecting

        /// <summary>
        /// Callers reach these methods through the explicit IControlVisualSelector members below;
        /// StartClosing also calls ResetVisualSelect.
        /// </summary>
        void VisualSelect(UIElement controlForSelecting)
        {
            ShadeEffect.ApplyShade(controlForSelecting);
        }

        void ResetVisualSelect()
        {
            ShadeEffect.RemoveShade();
        }

        void IControlVisualSelector.VisualSelect(UIElement controlsForSelecting)
        {
            VisualSelect(controlsForSelecting);
        }

        void IControlVisualSelector.ResetVisualSelect()
        {
            ResetVisualSelect();
        }

        #endregion
    }
}
