/*
 * Keeps the set of channel ids under guard, saves it as a serialized List<Guid> in the provider's
 * guard config file, and switches it on a time schedule. The provider asks for loading and saving
 * through its LoadGuardRequest and SaveGuardRequest events. These are wired in the constructor and
 * unwired in Dispose. Each change made through the add, remove and set methods calls
 * SaveCurrentSession(true) and then raises GuardStateChanged. A 30-second timer applies
 * LocalConfig's schedule through the same add and remove methods.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Gardalor.GUI
{
    using System.Windows.Threading;
    using Gardalor.Config;

    public class GuardController : IDisposable
    {
        #region Fields

        /// <summary>
        /// The single list behind GuardChannels; loading from disk refills it in place rather than
        /// replacing it, so callers holding the reference see the loaded contents.
        /// </summary>
        private readonly List<Guid> _guardChannels;
        private readonly ClientConfigsProvider _clientConfigsProvider;
        /// <summary>
        /// Shared by the file read and write so the two never run at the same time; it does not
        /// cover the add, remove and set methods.
        /// </summary>
        private readonly object _saveCurrentSessionOnDiskLocker;

        #endregion

        #region Properties

        public event Action GuardStateChanged;

        private readonly DispatcherTimer _guardTimer;

        public ClientConfigsProvider ClientConfigsProvider
        {
            get
            {
                return this._clientConfigsProvider;
            }
        }

        #endregion

        public bool GuardShedulerEnabled { get; set; } = false;

        /// <summary>
        /// Read from LocalConfig on each access; the scheduler check tests the same flag before
        /// touching any channel.
        /// </summary>
        public bool IsUseGuardShedulerEnadle => _clientConfigsProvider.LocalConfig.IsUseGuardShedulerEnadle;


        public List<Guid> GuardChannels
        {
            get
            {
                return _guardChannels;
            }
        }


        public GuardController(ClientConfigsProvider clientConfigsProvider)
        {
            this._clientConfigsProvider = clientConfigsProvider;
            this._clientConfigsProvider.LoadGuardRequest += ReadGuardConfigFromDrive;
            this._clientConfigsProvider.SaveGuardRequest += WriteGuardConfigOnDrive;

            _saveCurrentSessionOnDiskLocker = new object();

            this._guardChannels = new List<Guid>();

            // Dispatcher.CurrentDispatcher binds ticks to the thread that builds the controller,
            // so that thread needs a running dispatcher; with the immediate Start, the first check
            // comes 30 seconds after construction.
            _guardTimer = new DispatcherTimer(new TimeSpan(0, 0, 30), SDKCommon.DefaultPluginDispatcherPriority, GuardTimerTick, Dispatcher.CurrentDispatcher);
            _guardTimer.Start();
        }

        public void Dispose()
        {
            _guardTimer.Stop();

            this.GuardStateChanged = null;

            if (_clientConfigsProvider != null)
            {
                this._clientConfigsProvider.LoadGuardRequest -= ReadGuardConfigFromDrive;
                this._clientConfigsProvider.SaveGuardRequest -= WriteGuardConfigOnDrive;
            }
        }

        public void StopGuardTimer()
        {
            _guardTimer.Stop();
        }

        public bool IsGuardChannel(Guid channelId)
        {
            return _guardChannels.Contains(channelId);
        }

        public void AddGuardChannel(Guid channelId)
        {
            // Adding an id that is already present does nothing: no save and no event.
            if (!_guardChannels.Contains(channelId))
            {
                _guardChannels.Add(channelId);
                _clientConfigsProvider.SaveCurrentSession(true);
                this.RaiseGuardChannelsChanged();
            }
        }

        public void RemoveGuardChannel(Guid channelId)
        {
            // Removing an absent id likewise causes no save and no event.
            if (_guardChannels.Contains(channelId))
            {
                _guardChannels.Remove(channelId);
                _clientConfigsProvider.SaveCurrentSession(true);
                this.RaiseGuardChannelsChanged();
            }
        }

        public void SetGuardChannels(List<Guid> channels)
        {
            // Replaces the contents wholesale and keeps any duplicates in the input; it saves and
            // raises the event even when nothing changed.
            _guardChannels.Clear();
            _guardChannels.AddRange(channels);
            _clientConfigsProvider.SaveCurrentSession(true);
            this.RaiseGuardChannelsChanged();
        }

        internal void UpdateChannelsBySheduler()
        {
            GuardCheckChannelsBySheduler(_clientConfigsProvider.LocalConfig, DateTime.Now);
        }

        internal void ReadGuardConfigFromDrive()
        {
            lock (this._saveCurrentSessionOnDiskLocker)
            {
                var path = this._clientConfigsProvider.GuardConfigFilePath;

                // A missing file, or an empty one, leaves the current list as it is.
                if (!File.Exists(path))
                {
                    return;
                }

                try
                {
                    using (var ms = new MemoryStream(File.ReadAllBytes(path)))
                    {
                        if (ms.Length != 0)
                        {
                            // The list is cleared only after deserialization succeeds, so a failed
                            // read keeps the previous channels; a successful load raises no
                            // GuardStateChanged.
                            var list = Extensions.DeserializeFromStream<List<Guid>>(ms);
                            this.GuardChannels.Clear();
                            this.GuardChannels.AddRange(list);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.LogAsWarn("Failed to load a list of alarm cameras.");
                }
            }
        }

        internal void WriteGuardConfigOnDrive()
        {
            lock (this._saveCurrentSessionOnDiskLocker)
            {
                try
                {
                    using (var ms = new MemoryStream())
                    {
                        ms.SerializeToStream(_guardChannels);
                        // Serializing into memory first means nothing is written unless
                        // serialization completes.
                        FileUtils.WriteAllBinaryData(this._clientConfigsProvider.GuardConfigFilePath, ms.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    ex.LogAsWarn("Failed to save the alarm file.");
                }
            }
        }






        private void GuardTimerTick(object sender, EventArgs e)
        {
            GuardCheckChannelsBySheduler(_clientConfigsProvider.LocalConfig, DateTime.Now);
        }

        private void GuardCheckChannelsBySheduler(LocalConfig conf, DateTime localTime)
        {
            try
            {
                // Channels absent from GuardSheduledChannels are never touched here, so manually
                // added channels stay guarded.
                if (conf != null && conf.IsUseGuardShedulerEnadle && conf.GuardSheduledChannels != null)
                {
                    foreach (var w in conf.GuardSheduledChannels)
                    {
                        // Example: an entry whose schedule marks 14:00 as On is added at a 14:00
                        // tick and removed at the first tick outside its On intervals; each add or
                        // remove saves the session and raises the event separately.
                        if (w.Value.IsInside(localTime, SelectedStatus.On))
                        {
                            if (!IsGuardChannel(w.Key))
                            {
                                this.AddGuardChannel(w.Key);
                            }
                        }
                        else
                        {
                            if (IsGuardChannel(w.Key))
                            {
                                this.RemoveGuardChannel(w.Key);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so the remaining entries wait for the next tick.
                ex.LogAsWarn("");
            }
        }

        private void RaiseGuardChannelsChanged()
        {
            // Copying the delegate first avoids a null call if the last handler unsubscribes
            // between the check and the invocation.
            Action handler = this.GuardStateChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
