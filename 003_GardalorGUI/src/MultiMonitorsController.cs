/*
 * Coordinates one application process per configured monitor, using named system mutexes keyed by
 * the config Id and monitor index so that each process can claim a monitor and see which monitors
 * are already taken. InitializeOnMonitors is the entry point. It either honours a monitor number
 * given on the command line or claims the first free configured monitor, and the first process on
 * an empty system also launches extra processes for the remaining configured monitors. After a
 * claim, an inter-process exchange is opened: incoming events are re-raised through
 * MonitorEventReceived, and SendEvent and ScrollMonitorsSelection push events to the other
 * processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.Util;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    /// <summary>
    /// Provides handling of logic for launching several system clients at different monitors 
    /// </summary>
    public class MultiMonitorsController : IDisposable, IMonitorsEventSender
    {
        /// <summary>
        /// Set from IsMainMonitor once a monitor is claimed; while true it also blocks the
        /// command-line branch of InitializeOnMonitors.
        /// </summary>
        private bool _isRunOnMainMonitor;
        /// <summary>
        /// Starts true only in the process that launches other clients, and is cleared when
        /// ScrollMonitorsSelection hands input to another monitor.
        /// </summary>
        private bool _isInputControllerActiveOnCurrentMonitor = false;
        /// <summary>
        /// Created only after a monitor is claimed; while it is null, SendEvent does nothing.
        /// </summary>
        private InterproccessEventsExchange _interClientEventsExchange;

        private readonly IpcExchangePathProvider _ipcExchangePathProvider;
        private readonly ClientConfigsProvider _clientConfigsProvider;
        private readonly CommandLineArgs _commandLineArgs;

        /// <summary>
        /// Kept open for the life of the process so that its name marks the monitor as occupied for
        /// CheckMutexes in other processes; it is closed in Dispose.
        /// </summary>
        private Mutex _mutex;
        /// <summary>
        /// Makes InitializeOnMonitors run its logic once; any later call returns true at once,
        /// whatever the first call returned.
        /// </summary>
        private bool _initialized;
        private bool _disposed;
      

        /// <summary> An event that notifies about the creation of the main window on the monitor with a given number </summary>
        public event Action<int> ClientCreatedOnMonitor;
        /// <summary> An event that notifies about receiving information about an event from another client of the application </summary>
        public event EventHandler<EventArg<InterprocessEventBase>> MonitorEventReceived;
        /// <summary> An event that notifies to move control over the keyboard of the window from one screen to another</summary>
        internal event Action ScrollMonitorSelectionChanged;
        

        /// <summary> Whether more than one monitor is used by the application </summary>
        public static bool IsMultiMonitoringMode { get; private set; } = false;

        /// <summary> Is it running on the main monitor </summary>
        public bool IsRunOnMainMonitor => _isRunOnMainMonitor;

        /// <summary> The monitor on which the application main window was initially created </summary>
        public static int CurrentClientCreatedOnMonitor { get; private set; } = -1;

        /// <summary> The flag that shows that control over the mouse and the keyboard belongs to the window on this monitor </summary>
        public bool IsInputControllerActiveOnCurrentMonitor
        {
            get => _isInputControllerActiveOnCurrentMonitor;
            internal set => _isInputControllerActiveOnCurrentMonitor = value;
        }

            
        /// <summary>
        /// Only stores the dependencies; no screen, mutex or process work happens until
        /// InitializeOnMonitors is called.
        /// </summary>
        public MultiMonitorsController(ClientConfigsProvider clientConfigsProvider, CommandLineArgs commandLineArgs, IpcExchangePathProvider ipcExchangePathProvider)
        {
            if (clientConfigsProvider == null) { throw new ArgumentNullException(nameof(clientConfigsProvider));}
            if (commandLineArgs == null) { throw new ArgumentNullException(nameof(commandLineArgs)); }
            if (ipcExchangePathProvider == null) { throw new ArgumentNullException(nameof(ipcExchangePathProvider)); }

            _clientConfigsProvider = clientConfigsProvider;
            _commandLineArgs = commandLineArgs;
            _ipcExchangePathProvider = ipcExchangePathProvider;
        }
            

        #region Public methods

        /// <summary> Release controller's resources</summary>
        public void Dispose()
        {
            try
            {
                // A second call returns immediately, so Dispose may be called more than once.
                if (_disposed) { return; }

                _disposed = true;

                // Dropping all subscribers means no callback reaches them after disposal,
                // including UI dispatches still queued by RaiseMonitorEventReceived.
                ClientCreatedOnMonitor = null;

                MonitorEventReceived = null;

                if (_interClientEventsExchange != null)
                {
                    // Detaches the handler so events arriving later no longer reach
                    // RaiseMonitorEventReceived.
                    _interClientEventsExchange.EventReceived = null;
                }

                if (_mutex != null)
                {
                    // Closes this process's handle; once no handle to the name remains,
                    // CheckMutexes in other processes stops reporting this monitor as running.
                    _mutex.Dispose();
                    _mutex = null;
                }
            }
            catch (Exception e)
            {
                // Disposal errors are logged and swallowed, so Dispose does not throw.
                Logger.GetLogger().LogExceptionAsError(e, " dispose monitors controller");
            }
        }

        /// <summary> Send Event </summary>
        /// <param name="interprocessEvent">Event args</param>
        public void SendEvent(InterprocessEventBase interprocessEvent)
        {
            // Events sent before a monitor is claimed are silently dropped.
            if (_interClientEventsExchange != null) {
                _interClientEventsExchange.SendEvent(interprocessEvent);
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Multimonitor mode initialization
        /// Is called from SplashScreen
        /// return false if the application should be closed
        /// </summary>
        internal bool InitializeOnMonitors()
        {
            if (_initialized) { return true; }
            _initialized = true;

            var monitorsCount = Screen.AllScreens.Length;
            
            // With no monitors configured, monitor 0 becomes the default and the alarm monitor is
            // switched off; this writes into the shared local config object.
            if (monitorsCount >= 1) {
             if (_clientConfigsProvider.LocalConfig.UsedMonitors.Count == 0) {
                 _clientConfigsProvider.LocalConfig.UsedMonitors.Add(0);
                 _clientConfigsProvider.LocalConfig.IsAlarmMonitorEnabled = false;
             }
            }
            
            // The mode follows the configured list, not the screen count: UsedMonitors {0, 2}
            // gives true even if only one screen is attached.
            IsMultiMonitoringMode = _clientConfigsProvider.LocalConfig.UsedMonitors.Count > 1;
           
   

            // Taken by processes started with a monitor number, as RunSlaveClients does; that
            // number is not checked against UsedMonitors, and a failed claim falls through to
            // return false.
            if (CurrentClientCreatedOnMonitor == -1 && _commandLineArgs.MonitorNumber != -1 && !_isRunOnMainMonitor)
            {
                var monitorNumber = _commandLineArgs.MonitorNumber;
                
                if (InitializeOnMonitor(monitorNumber))
                {
                    _isRunOnMainMonitor = IsMainMonitor(monitorNumber);
                    
                    CurrentClientCreatedOnMonitor = monitorNumber;
                    RaiseCreatedOnMonitor(monitorNumber);
                   
                    // Unlike the launching process, a client started this way only listens and
                    // sends no start event.
                    _interClientEventsExchange = new InterproccessEventsExchange(_ipcExchangePathProvider, "icexchange.bin");
                    _interClientEventsExchange.EventReceived += RaiseMonitorEventReceived;
                    _interClientEventsExchange.StartListen(InterprocessEventsListenOption.ReadLastEventAsync);

                    OnInitialized();

                    return true;
                }
            }
            else
            {
                Logger.GetLogger().LogInfo("Verification Mutex'ov.");

                // Ascending indices of monitors whose mutex already exists for this config Id.
                var runningOnMonitorsNumbers = CheckMutexes(_clientConfigsProvider.CommonConfig.Id);
                // No instance is running for this config, so this process is the first.
                if (runningOnMonitorsNumbers.Count == 0)
                {
                    var toRunOnOtherMonitors = new List<int>();

                    //Mutex'ы не найдены. Значит первый запуск *или* первый запуск вне среднего монитора (если mainWindow.InitializeOnMonitor(0) != true)
                    if (CurrentClientCreatedOnMonitor == -1)
                    {
                        //Запускаемся на одном из мониторов
                        for (var i = 0; i < monitorsCount; i++)
                        {
                            //Если монитор выбран в настройках, и запуская на нём нельзя - запустить на последующих
                            if (_clientConfigsProvider.LocalConfig.UsedMonitors.Contains(i))
                            {
                                // Example: UsedMonitors {0, 1, 2} with monitor 0 free claims 0,
                                // then queues 1 and 2 for launch because the current monitor is no
                                // longer -1; if claiming 0 fails, 0 itself is queued and 1 is
                                // tried next.
                                if (CurrentClientCreatedOnMonitor == -1 && InitializeOnMonitor(i))
                                {
                                    CurrentClientCreatedOnMonitor = i;
                                    RaiseCreatedOnMonitor(i);
                                    _isRunOnMainMonitor = IsMainMonitor(i);
                                }
                                else
                                {
                                    toRunOnOtherMonitors.Add(i);
                                }
                            }
                        }
                    }
                    else
                    {
                        //Первый запуск вне среднего монитора (т.к. mainWindow.InitializeOnMonitor(0) != true)
                        if (!_clientConfigsProvider.LocalConfig.UsedMonitors.Contains(CurrentClientCreatedOnMonitor))
                        {
                            // A monitor that was claimed earlier but is no longer configured is
                            // dropped, which leads to the exception below unless another monitor
                            // sets it.
                            CurrentClientCreatedOnMonitor = -1;
                        }

                        // Subscribers are notified with -1, meaning no monitor was created in this
                        // call.
                        RaiseCreatedOnMonitor(-1);

                        for (var i = 0; i < monitorsCount; i++)
                        {
                            if (_clientConfigsProvider.LocalConfig.UsedMonitors.Contains(i) && CurrentClientCreatedOnMonitor != i)
                            {
                                toRunOnOtherMonitors.Add(i);
                            }
                        }
                    }

                    if (toRunOnOtherMonitors.Count > 0)
                    {
                        // The launching process starts out owning keyboard and mouse input.
                        _isInputControllerActiveOnCurrentMonitor = true;

                        _interClientEventsExchange = new InterproccessEventsExchange(_ipcExchangePathProvider, "icexchange.bin");
                        // A start event is sent before subscribing and listening, and
                        // RunSlaveClients sends one more before launching.
                        _interClientEventsExchange.SendEvent(new InterClientEventStart());
                        _interClientEventsExchange.EventReceived += RaiseMonitorEventReceived;
                        _interClientEventsExchange.StartListen(InterprocessEventsListenOption.ReadLastEventAsync);

                        // Launching runs on the thread pool, so this method returns before the
                        // other clients exist.
                        RunSlaveClients(toRunOnOtherMonitors);
                    }

                    if (CurrentClientCreatedOnMonitor != -1)
                    {
                        _isRunOnMainMonitor = IsMainMonitor(CurrentClientCreatedOnMonitor);

                        OnInitialized();

                        return true;
                    }
                    else
                    {
                        // Reached when no configured monitor could be claimed on any screen.
                        throw new GardalorException(
                            "The monitor was not found for launching a session, most likely a session incorrect.");
                    }
                }
                else
                {
                    // Other instances are running: the first configured monitor without a live
                    // mutex is claimed. For example, UsedMonitors {0, 1, 2} with {0} running
                    // claims 1. A failed claim stops the scan, and if every monitor is occupied
                    // the method returns false.
                    for (var i = 0; i < monitorsCount; i++)
                    {
                        if (_clientConfigsProvider.LocalConfig.UsedMonitors.Contains(i) && !runningOnMonitorsNumbers.Contains(i))
                        {
                            //empty monitor found
                            if (!InitializeOnMonitor(i))
                            {
                                break;
                            }

                            _isRunOnMainMonitor = IsMainMonitor(i);

                            _interClientEventsExchange = new InterproccessEventsExchange(_ipcExchangePathProvider, "icexchange.bin");
                            _interClientEventsExchange.EventReceived += RaiseMonitorEventReceived;
                            _interClientEventsExchange.StartListen(InterprocessEventsListenOption.ReadLastEventAsync);

                            RaiseCreatedOnMonitor(i);

                            OnInitialized();

                            return true;
                        }
                    }
                }
            }

            // False tells the caller to close the application.
            return false;
        }

        /// <summary> Transfer control over the mouse and keyboard to the window on another monitor </summary>
        /// <param name="selectFirst">Select from the first monitor</param>
        internal bool ScrollMonitorsSelection(bool selectFirst)
        {
            // Needs multi-monitor mode and at least two running clients; otherwise nothing is sent
            // and false is returned.
            if (IsMultiMonitoringMode) {
            var runningMonitorNumbers = CheckMutexes(_clientConfigsProvider.CommonConfig.Id);
            if (runningMonitorNumbers.Count < 2) {
                return false;
         
            }
            
            // The position of this process's monitor in the ascending running list; -1 if its
            // mutex was not found, in which case nothing happens.
            var currentMonitorIndex = runningMonitorNumbers.IndexOf(CurrentClientCreatedOnMonitor);
            if (currentMonitorIndex != -1)
            {
                RaiseScrollMonitorSelectionChanged();
                
                // Input is released here before the target is told, so both windows never claim
                // input after the hand-off.
                _isInputControllerActiveOnCurrentMonitor = false;
                
                // Wraps around the list. With running {0, 1, 2} and current 1, selectFirst false
                // targets 0 with SelectLast and true targets 2 with SelectFirst; current 2 with
                // selectFirst true wraps to 0.
                var selectMonitorEvent = !selectFirst ? new InterClientEventSelectMonitor(currentMonitorIndex > 0 ? runningMonitorNumbers[--currentMonitorIndex] : runningMonitorNumbers.Last(), ViewerSelectType.SelectLast)
                                                                : new InterClientEventSelectMonitor(currentMonitorIndex < runningMonitorNumbers.Count - 1 ? runningMonitorNumbers[++currentMonitorIndex] : runningMonitorNumbers.First(), ViewerSelectType.SelectFirst);
                    
                // Sending happens on the thread pool so that the exchange write does not block the
                // caller.
                ThreadPool.QueueUserWorkItem(delegate(object evObj)
                {
                    try
                    {
                        var evInterruser = evObj as InterprocessEventBase;
                        SendEvent(evInterruser);

                    }
                    catch(Exception e)
                    {
                        // An exception left unhandled on a thread-pool thread would end the
                        // process, so it is logged instead.
                        Logger.GetLogger().LogExceptionAsError(e, string.Empty);
                    }
                }, selectMonitorEvent);
                    
                return true;
            }
            }

            return false;
        }
        #endregion

        #region Private methods

        private void OnInitialized()
        {
            // In multi-monitor mode the calendar limit is the claimed index plus one, so monitor 2
            // allows 3 calendars.
            if (_clientConfigsProvider.LocalConfig.UsedMonitors.Count > 1) { GUISDK.Services.GUIController.SetMaxCalendarsCount(CurrentClientCreatedOnMonitor + 1);
            }
        }
  

        #region common
        private void RaiseCreatedOnMonitor(int monitorNumber)
        {
            // Subscribers run synchronously on the calling thread.
            ClientCreatedOnMonitor?.Invoke(monitorNumber);
        }

        #endregion

        #region Work with multimonitor

        /// <summary> Launching on a monitor with a number </summary>
        /// <param name="monNum">Monitor number</param>
        /// <returns>True if successfully launched</returns>
        private bool InitializeOnMonitor(int monNum)
        {
            var logger = Logger.GetLogger();

            try
            {
                bool createdNew;
                
                // This must match the name built in CheckMutexes exactly; the "N" format gives 32
                // hex digits with no hyphens.
                var mutexName = $"MC_{_clientConfigsProvider.CommonConfig.Id.ToString("N")}_{monNum}";
                // The mutex is never acquired; only the existence of the named object marks the
                // monitor as busy.
                _mutex = new Mutex(false, mutexName, out createdNew);

                if (!createdNew)
                {
                    if (_mutex != null)
                    {
                        logger.LogInfo("Mutex is busy, we will expect.");
                        
                        try
                        {
                            //ждем
                            for (var i = 0; i < 40; i++)
                            {
                                // Waits up to 40 × 500 ms = 20 s for the previous holder to exit,
                                // closing this handle each round because an open handle of its own
                                // would keep the name alive and createdNew would never become
                                // true.
                                if (_mutex != null)
                                {
                                    _mutex.Dispose();
                                }
                                ThreadUtils.SleepSmart(500);
                                _mutex = new Mutex(false, mutexName, out createdNew);
                                if (_mutex != null && createdNew)
                                {
                                    break;
                                }
                            }
                            
                            // createdNew is still false here only if all 40 attempts found the
                            // name in use.
                            if (createdNew)
                            {
                                logger.LogInfo("Mutex was released, run the application.");
                            }
                            else
                            {
                                logger.LogInfo("Mutex was not free, complete the application.");

                                if (_mutex != null)
                                {
                                    _mutex.Dispose();
                                    _mutex = null;
                                }

                                // че-то пошло не так, не можем освободить мьютех, закрываемся
                                return false;
                            }
                        }
                        catch (AbandonedMutexException)
                        {
                            // An abandoned mutex is treated as released and the launch continues.
                            logger.LogInfo("Mutex was released (waiting ended due to the release of the semaphore), launch the application.");
                        }
                    }
                    else
                    {
                        logger.LogInfo("Mutex did not initialized, complete the application.");

                        // че-то пошло не так, не можем освободить мьютех, закрываемся
                        return false;
                    }
                }
                else
                {
                    logger.LogInfo("Mutex free, dropped application.");
                }
                
            }
            catch (Exception e)
            {
                // Any other mutex error is logged and the monitor is treated as claimed, so the
                // method returns true.
                logger.LogException(e, "Error checking Mutex, launch the application anyway.");
            }
            
            logger.LogInfo($"Run on the monitor with the number {monNum}");
            return true;
        }

        /// <summary> Is this main monitor </summary>
        /// <param name="monNum">Monitor number for test</param>
        /// <returns></returns>
        private bool IsMainMonitor(int monNum)
        {
            // True when only one monitor is configured, when monNum is the primary screen, or when
            // no configured monitor is primary and monNum is the lowest configured one; for
            // example UsedMonitors {1, 2} with primary screen 0 makes 1 the main monitor.
            return _clientConfigsProvider.LocalConfig.UsedMonitors.Count == 1
                            || (monNum >= 0 && monNum < Screen.AllScreens.Length && Screen.AllScreens[monNum].Primary)
                            || !_clientConfigsProvider.LocalConfig.UsedMonitors.Any(x => x >= 0 && x < Screen.AllScreens.Length && Screen.AllScreens[x].Primary)
                                    && monNum == _clientConfigsProvider.LocalConfig.UsedMonitors.Min();
        }

        /// <summary> Запуск slave-клиентов </summary>
        private void RunSlaveClients(IEnumerable<int> toRunOnOtherMonitors)
        {
            // The null check lets this run even when no exchange was created.
            _interClientEventsExchange?.SendEvent(new InterClientEventStart());

            ThreadPool.QueueUserWorkItem(delegate (object arg)
            {
                try
                {
                    // Every extra client runs the same executable as the current one.
                    var srFilePath = GardalorDirectorySystem.GetPathToClientExecutableFile();

                    foreach (var monitorNumber in toRunOnOtherMonitors)
                    {
                        var args = GetSlaveClientArgs(monitorNumber);

                        Process.Start(srFilePath, args);
                        // Clients start one second apart, in list order; an exception stops the
                        // remaining launches because the catch sits outside the loop.
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception e)
                {
                      Logger.GetLogger().LogExceptionAsError(e, string.Empty);
                }
            });
        }

        /// <summary>
        /// Builds the command line for a client on another monitor, with the current user's
        /// credentials and -mon so that the child takes the command-line branch of
        /// InitializeOnMonitors.
        /// </summary>
        internal string GetSlaveClientArgs(int monitorNumber)
        {
            var authInfo = AuthInfo.GetCurrent();

            var userType = CommandLineArgs.GetUserTypeString(authInfo);
            var password = CommandLineArgs.GetUserPasswordString(authInfo);

            // TLS uses -sslport and other protocols use -port, both with SecondaryPort.
            var nsslstr = (_clientConfigsProvider.CommonConfig.GetProtocolType() == NetworkProtocol.Tls)
                              ? $"-sslport {_clientConfigsProvider.CommonConfig.SecondaryPort}"
                              : $"-port {_clientConfigsProvider.CommonConfig.SecondaryPort}";

            // The user name is quote-escaped and wrapped in quotes; the password string is passed
            // as GetUserPasswordString returns it, without quotes.
            var args = $"-s {_clientConfigsProvider.CommonConfig.IP} {nsslstr} -login \"{ClientReloader.EscapeQuotes(authInfo.UserName)}\" -ph {password} -connectionprotocol {(int)_clientConfigsProvider.CommonConfig.GetProtocolType()} -mon {monitorNumber} -usertype {userType} -noautoupdate -nosplash";

            return args;
        }
        #endregion

        #region Work with mutexes
        /// <param name="commonConfigId">Unique config identifier</param>
        /// <returns>Monitors list, launched system</returns>
        public static List<int> CheckMutexes(Guid commonConfigId)
        {
            // Probes indices 0 to MonitorCount - 1 and disposes each opened handle at once,
            // because only its existence matters; the result is in ascending order.
            var mutexNames = new List<int>();
            for (int i = 0, count = SystemInformation.MonitorCount; i < count; i++)
            {
                try
                {
                    Mutex.OpenExisting($"MC_{commonConfigId.ToString("N")}_{i}").Dispose();
                    mutexNames.Add(i);
                }
                catch (WaitHandleCannotBeOpenedException) { }
                catch (Exception e)
                {
                    Logger.GetLogger().LogExceptionAsError(e, "Error opening Mutex.");
                }
            }
            return mutexNames;
        }

        /// <summary> Raise the event MonitorEventReceived in UI thread </summary>
        /// <param name="sender">Client</param>
        /// <param name="eventArgs">Event args</param>
        private void RaiseMonitorEventReceived(object sender, EventArg<InterprocessEventBase> eventArgs)
        {
            // The event field is read when the dispatched action runs, so after Dispose clears it,
            // queued dispatches do nothing.
            Invoking.BeginInvokeIfRequired(() =>
            {
                MonitorEventReceived?.Invoke(sender, eventArgs);
            });
        }
        #endregion

        private void RaiseScrollMonitorSelectionChanged()
        {
            // Raised synchronously, before the input flag is cleared in ScrollMonitorsSelection.
            ScrollMonitorSelectionChanged?.Invoke();
        }
        #endregion
    }
}
