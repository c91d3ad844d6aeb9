/*
 * Hosts three views supplied from outside (a video viewer, an archive manipulator and a timeline
 * panel) in content slots for a full-screen archive layout. The constructor calls
 * InitializeComponent, which loads the XAML once; while loading, the framework calls Connect,
 * which hooks the grid's mouse handler and fills the three container fields. After that,
 * SetElements places the views in their slots and Dispose empties them again. A mouse press on
 * that grid clears the timeline's selected track.
 */
namespace Gardalor.GUI
{
    using Action_;
    using Timeline;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    public class FullScreenArchiveContainers : FullScreenArchiveContainersMarkup, IComponentConnector, IDisposable
    {
        #region Fields

        /// <summary>
        /// These start as default! and are assigned only by Connect during InitializeComponent, so
        /// any use before the constructor finishes would dereference null.
        /// </summary>
        private ContentControl ViewerContainer = default!;
        private ContentControl TimelinePanelContainer = default!;
        private ContentControl ManipulatorContainer = default!;
        private bool _contentLoaded;

        #endregion

        #region Constructors and Destructors

        public FullScreenArchiveContainers()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Methods and Operators

        public void Dispose()
        {
            // Only detaches the hosted views from their containers; nothing here is called on the
            // views themselves.
            this.ViewerContainer.Content = null;
            this.ManipulatorContainer.Content = null;
            this.TimelinePanelContainer.Content = null;
        }

        #endregion

        #region Methods

        internal void SetElements(VideoViewer videoViewer, ArchiveManipulatorView archiveManipulator, TimelinePanel timelinePanel)
        {
            this.ViewerContainer.Content = videoViewer;
            this.ManipulatorContainer.Content = archiveManipulator;
            this.TimelinePanelContainer.Content = timelinePanel;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click is ignored when the timeline slot is empty, holds a non-FrameworkElement,
            // or its DataContext is not a TimelinePanelVm.
            if ((this.TimelinePanelContainer.Content as FrameworkElement)?.DataContext is not TimelinePanelVm panelVm)
                return;

            panelVm.SelectedTrack = null;
        }

        #endregion

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }

            this._contentLoaded = true;
            var resourceLocater = new Uri("/GUI;component/fullscreencontroller/fullscreenarchivecontainers.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((Grid)target).MouseDown += this.OnMouseDown;
                    break;
                case 2:
                    this.ViewerContainer = (ContentControl)target;
                    break;
                case 3:
                    this.TimelinePanelContainer = (ContentControl)target;
                    break;
                case 4:
                    this.ManipulatorContainer = (ContentControl)target;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
