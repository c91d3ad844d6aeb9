/*
 * Runs a WaitDialogAction on a background thread and shows this modal window only if the work
 * outlasts a short wait. Run starts the thread and waits up to _waitTimeMs on _waitEvent. If the
 * work is not done by then, a DispatcherTimer polls the event and closes the window once it is
 * set, while base.ShowDialog keeps the UI thread pumping. Run then joins the thread and rethrows
 * any exception the action raised. The action receives this dialog as its host, and Show and
 * ShowDialog throw, so Run is the way in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Gardalor.GUI;
using GUISDK;
using GUISDK.Helpers;
using System.Threading;

// ReSharper disable once CheckNamespace
namespace Gardalor.GUI
{
    /// <summary>
    /// Interaction logic for WaitDialog.xaml
    /// </summary>
    public partial class WaitDialog : Window, IDisposable, WaitDialogHost
    {
        /// <summary>
        /// Parameterless form: no owner, no action and progress shown; like the other short forms
        /// it ends up with a 100 ms wait.
        /// </summary>
        public WaitDialog()
            : this(null, "", null, true, WaitDialogStyle.White)
        {
        }

        public WaitDialog(Visual owner, string statusText, WaitDialogAction action)
            : this(owner, statusText, action, false, WaitDialogStyle.Black, 100)
        {
        }

        public WaitDialog(Visual owner, string statusText, WaitDialogAction action, bool showProgress)
            : this(owner, statusText, action, showProgress, WaitDialogStyle.Black, 100)
        {

        }

        public WaitDialog(Visual owner, string statusText, WaitDialogAction action, bool showProgress, WaitDialogStyle style)
            : this(owner, statusText, action, showProgress, style, 100)
        {
        }

        public event Action UserInterrupted;

        public ICommand WaitDialogInterruptCommand
        {
            get { return (ICommand)GetValue(WaitDialogInterruptCommandProperty); }
            set { SetValue(WaitDialogInterruptCommandProperty, value); }
        }

        public bool IsWiatDialogInterruptDisabled
        {
            get { return (bool)GetValue(IsWiatDialogInterruptDisabledProperty); }
            set { SetValue(IsWiatDialogInterruptDisabledProperty, value); }
        }

        private static readonly DependencyProperty WaitDialogInterruptCommandProperty =
            DependencyProperty.Register("WaitDialogInterruptCommand", typeof(ICommand), typeof(WaitDialog), new PropertyMetadata(null));
        public static readonly DependencyProperty IsWiatDialogInterruptDisabledProperty =
            DependencyProperty.Register("IsWiatDialogInterruptDisabled", typeof(bool), typeof(WaitDialog), new PropertyMetadata(true));

        private readonly int _waitTimeMs;

        /// <summary>
        /// Written by the worker thread and read in Run only after the event is set or the thread
        /// is joined.
        /// </summary>
        private object _result;
        private Thread _backgroundThread;
        /// <summary>
        /// Starts unset; WorkFunc sets it when the action ends by any path, and Run resets it
        /// before each start.
        /// </summary>
        private readonly ManualResetEvent _waitEvent = new ManualResetEvent(false);
        private WaitDialogAction _actionToDo;
        public delegate object WaitDialogAction(WaitDialogHost host);
        private DispatcherTimer _checkTimer;
        private Exception _actionException;

        public WaitDialog(Visual owner, string statusText, WaitDialogAction action, bool showProgress, WaitDialogStyle style, int waitTimeMs)
        {
            InitializeComponent();
            _waitTimeMs = waitTimeMs;

            _actionToDo = action;

            if (!showProgress)
            {
                tbProgress.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbProgress.Text = "0%";
            }

            lbStatus.Text = statusText;
            InitializeOwner(owner);
            // The interrupt command only raises UserInterrupted; stopping the action is left to
            // its subscribers.
            WaitDialogInterruptCommand = new RelayCommand(UserInterruptWaitDialog);
        }

        public virtual void UserInterruptWaitDialog(object obj)
        {
            RaiseUserInterrupted();
        }

        /// <summary>
        /// With an owner, uses its enclosing window only if that window is visible. Without one, it
        /// takes the first visible, active window of the application. Failures leave Owner unset
        /// and go to ProcessException.
        /// </summary>
        private void InitializeOwner(Visual owner)
        {
            try
            {
                if (owner != null)
                {
                    var ownerWindow = owner.FindAncestor<Window>();
                    if (ownerWindow != null && ownerWindow.IsVisible)
                    {
                        Owner = ownerWindow;
                    }
                }
                else if (Application.Current != null)
                {
                    foreach (Window curWindow in Application.Current.Windows)
                    {
                        if (curWindow.IsVisible && curWindow.IsActive)
                        {
                            Owner = curWindow;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ProcessException("WaitDialog:InitializeOwner");
            }
        }

        /// <summary>
        /// Stops polling and sets the event so nothing keeps waiting on it. The event is disposed
        /// only when no worker thread is recorded, since a running WorkFunc still sets it in its
        /// finally block.
        /// </summary>
        public void Dispose()
        {
            if (_checkTimer != null)
            {
                _checkTimer.Stop();
            }
            if (!_waitEvent.SafeWaitHandle.IsClosed)
            {
                _waitEvent.Set();
                if (_backgroundThread == null)
                {
                    _waitEvent.Dispose();
                }
            }
            LoadingIndicator.Stop();
            _actionToDo = null;
            Owner = null;
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.ProcessException("WaiDialog->Exception");
            }
        }

        public void SetStatusText(string statusText)
        {
            // The action calls this from its worker thread; the label change goes through
            // BeginInvokeIfRequired rather than touching the control directly.
            GUIcommon.BeginInvokeIfRequired(() => lbStatus.Text = statusText);
        }

        public void SetProgress(int progressValue)
        {
            GUIcommon.BeginInvokeIfRequired(() => tbProgress.Text = string.Format("{0}%", progressValue));
        }

        /// <summary>
        /// Thread body: stores the action's return value and keeps any exception other than a
        /// thread abort or interrupt for Run to rethrow. Every exception is also passed to
        /// ProcessException.
        /// </summary>
        private void WorkFunc()
        {
            try
            {
                if (_actionToDo != null)
                {
                    _result = _actionToDo(this);
                }
            }
            catch (Exception ex)
            {
                if (!(ex is ThreadAbortException))
                {
                    if (!(ex is ThreadInterruptedException))
                    {
                        _actionException = ex;
                    }
                }
                ex.ProcessException(string.Empty);
            }
            finally
            {
                // Set in finally so that Run and the close timer see the end even when the action
                // throws.
                _waitEvent.Set();
            }
        }

        public object Result
        {
            get { return _result; }
        }

        [Obsolete("Не использовать явно")]
        public new void Show()
        {
            throw new Exception("Use Run instead");
        }

        [Obsolete("Не использовать явно")]
        public new bool? ShowDialog()
        {
            throw new Exception("Use Run instead");
        }

        private void OnActivated(object sender, EventArgs arg)
        {
            GUIcommon.BringWindowToForeground(this);
        }

        /// <summary>
        /// Blocks the caller until the action finishes. If it finishes within _waitTimeMs, no
        /// window appears; if Application.Current is null, the wait falls through to Join without
        /// showing anything.
        /// </summary>
        public void Run()
        {
            // A thread left from an earlier Run is aborted before a new one starts.
            if (_backgroundThread != null)
            {
                _backgroundThread.Abort();
                _backgroundThread = null;
            }
            _result = null;
            _actionException = null;
            if (Owner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            // Cleared because a previous run left it set, which would end the wait at once.
            _waitEvent.Reset();
            _backgroundThread = new Thread(WorkFunc)
                               {
                                   IsBackground = true,
                                   Name = "WaitDialogThread"
                               };
            _backgroundThread.Start();
            if (!_waitEvent.WaitOne(_waitTimeMs) && Application.Current != null)
            {
                // Ticks every 4 ms and closes the window only once it is visible and the event is
                // set, so Close is not reached before ShowDialog has shown it.
                _checkTimer = new DispatcherTimer(
                    TimeSpan.FromMilliseconds(4),
                    SDKCommon.DefaultPluginDispatcherPriority,
                    delegate(object s, EventArgs a)
                        {
                            try
                            {
                                if (Visibility == Visibility.Visible && _waitEvent.WaitOne(1))
                                {
                                    ((DispatcherTimer)s).Stop();
                                    Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                ex.ProcessException(string.Empty);
                            }
                        },
                    Application.Current.Dispatcher
                );
                base.ShowDialog();
            }

            // Join also covers the dialog closing another way, such as through Dispose, while the
            // action is still running.
            if (_backgroundThread.IsAlive)
            {
                _backgroundThread.Join();
            }
            _backgroundThread = null;
            if (_actionException != null)
            {
                // Rethrown here so the caller sees the action's failure; an aborted or interrupted
                // action is not rethrown.
                throw _actionException;
            }
        }

        protected virtual void RaiseUserInterrupted()
        {
            var handler = UserInterrupted;
            if (handler != null)
                handler();
        }
    }
}
