/*
 * Carries user actions on map items to whoever subscribes. Code in the same assembly calls the
 * internal On… methods, and each one raises the matching public event with the proxy as sender and
 * the given value as argument. Raising an event with no subscribers does nothing. The proxy holds
 * no state beyond its subscriber lists, so raisers and listeners must share one instance for
 * events to arrive.
 */
using System;
using Gardalor.GUI.Gis.MainView;
using Gardalor.GUI.Gis.UIObjects;


namespace Gardalor.GUI.Gis.UIServices.Factory
{
    public sealed class UiEventsProxy
    {
        /// <summary>
        /// The sender is always this proxy, never the originating item, so subscribers identify the
        /// object from the argument alone.
        /// </summary>
        public event EventHandler<CameraObjectModel> ShowVideo;
        public event EventHandler<ShowArchiveVideoEventArgs> ShowArchiveVideo;
        public event EventHandler<CameraObjectModel> NeedCreateIo;
        public event EventHandler<BaseObjectModel> NeedRelocate;
        public event EventHandler<IoObjectModel> NeedEditIo;
        public event EventHandler<BaseObjectModel> NeedDeleteObject;
        public event EventHandler<TargetAngleLineParameters> MoveTargetAngleLineTo;
        public event EventHandler<BaseObjectModel> SelectionChanged;
        public event EventHandler<AlarmStateModel> NeedAcceptAlarm;
        public event EventHandler<IoObjectModel> NeedChangeState;
        public event EventHandler<GroupObjectModel> DoubleClicked;
        public event EventHandler<CameraObjectModel> StartRotateAzimuth;
        public event EventHandler<bool> OpenSelectedCamerasInGrid;

        internal void OnShowVideo(CameraObjectModel e)
        {
            // Copying the delegate to a local before the null check stops a handler that is
            // removed between the check and the call from causing a null reference.
            var handler = ShowVideo;
            handler?.Invoke(this, e);
        }
        internal void OnShowArchiveVideo(ShowArchiveVideoEventArgs e)
        {
            var handler = ShowArchiveVideo;
            handler?.Invoke(this, e);
        }

        internal void OnNeedCreateIo(CameraObjectModel e)
        {
            var handler = NeedCreateIo;
            handler?.Invoke(this, e);
        }
        internal void OnNeedEditIo(IoObjectModel e)
        {
            var handler = NeedEditIo;
            handler?.Invoke(this, e);
        }

        internal void OnNeedDeleteObject(BaseObjectModel e)
        {
            var handler = NeedDeleteObject;
            handler?.Invoke(this, e);
        }

        internal void OnMoveTargetAngleLineTo(TargetAngleLineParameters e)
        {
            // The ?. operator reads the field only once, which gives the same protection as the
            // local copies above.
            MoveTargetAngleLineTo?.Invoke(this, e);
        }

        internal void OnSelectionChanged(BaseObjectModel e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        internal void OnNeedAcceptAlarm(AlarmStateModel e)
        {
            NeedAcceptAlarm?.Invoke(this, e);
        }

        internal void OnNeedRelocate(BaseObjectModel e)
        {
            NeedRelocate?.Invoke(this, e);
        }

        internal void OnNeedChangeState(IoObjectModel e)
        {
            NeedChangeState?.Invoke(this, e);
        }

        internal void OnDoubleClicked(GroupObjectModel e)
        {
            DoubleClicked?.Invoke(this, e);
        }

        internal void OnStartRotateAzimuth(CameraObjectModel e)
        {
            StartRotateAzimuth?.Invoke(this, e);
        }

        internal void OnOpenSelectedCamerasInGrid(bool e)
        {
            OpenSelectedCamerasInGrid?.Invoke(this, e);
        }
    }
}
