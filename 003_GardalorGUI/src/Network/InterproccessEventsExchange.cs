using System;
using System.IO;
using System.Threading;
using Gardalor.GUI;

namespace Gardalor.Network
{
    public class InterproccessEventsExchange
    {
        private const int Attempts = 10;
        private const int AttemptDelayMs = 50;

        private readonly string _filePath;
        private readonly Guid _id = Guid.NewGuid();
        private readonly object _readLocker = new object();
        private FileSystemWatcher _watcher;
        private DateTime _lastReadWriteTimeUtc;

        public EventHandler<EventArg<InterprocessEventBase>> EventReceived;

        public InterproccessEventsExchange(IpcExchangePathProvider ipcExchangePathProvider, string fileName)
        {
            _filePath = ipcExchangePathProvider.GetExchangeFilePath(fileName);
        }

        public void SendEvent(InterprocessEventBase interprocessEvent)
        {
            interprocessEvent.Id = _id;
            using (var stream = new MemoryStream())
            {
                BinarySerializer.Serialize(stream, interprocessEvent);
                var data = stream.ToArray();
                Retry(() =>
                {
                    using (var file = new FileStream(_filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        file.Write(data, 0, data.Length);
                    }
                });
            }
        }

        public void StartListen(InterprocessEventsListenOption option)
        {
            if (_watcher != null)
                return;

            _watcher = new FileSystemWatcher(Path.GetDirectoryName(_filePath), Path.GetFileName(_filePath))
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName
            };
            _watcher.Changed += (sender, args) => ThreadPool.QueueUserWorkItem(state => ReadLastEvent());
            _watcher.Created += (sender, args) => ThreadPool.QueueUserWorkItem(state => ReadLastEvent());
            _watcher.EnableRaisingEvents = true;
        }

        private void ReadLastEvent()
        {
            InterprocessEventBase interprocessEvent = null;
            lock (_readLocker)
            {
                var writeTimeUtc = File.GetLastWriteTimeUtc(_filePath);
                if (writeTimeUtc == _lastReadWriteTimeUtc)
                    return;

                Retry(() =>
                {
                    using (var file = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        interprocessEvent = BinarySerializer.Deserialize<InterprocessEventBase>(file);
                    }
                });
                _lastReadWriteTimeUtc = writeTimeUtc;
            }

            if (interprocessEvent != null && interprocessEvent.Id != _id)
            {
                EventReceived?.Invoke(this, new EventArg<InterprocessEventBase>(interprocessEvent));
            }
        }

        private static void Retry(Action action)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex) when (ex is IOException || ex is System.Runtime.Serialization.SerializationException)
                {
                    if (attempt == Attempts)
                    {
                        ex.LogAsWarn("Interprocess exchange failed.");
                        return;
                    }
                    Thread.Sleep(AttemptDelayMs);
                }
            }
        }
    }
}
