using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Gardalor.GUI.Authentication
{
    public class AuthHistoryController
    {
        private const string HistoryFileName = "AuthHistory.txt";

        private readonly object _locker = new object();
        private readonly List<KeyValuePair<string, string>> _servers = new List<KeyValuePair<string, string>>();
        private readonly string _historyFilePath;

        public AuthHistoryController()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SurveillanceClient", HistoryFileName))
        {
        }

        public AuthHistoryController(string historyFilePath)
        {
            _historyFilePath = historyFilePath ?? throw new ArgumentNullException(nameof(historyFilePath));
        }

        public IReadOnlyList<KeyValuePair<string, string>> Servers
        {
            get
            {
                lock (_locker)
                {
                    return _servers.ToList();
                }
            }
        }

        public void Initialize()
        {
            lock (_locker)
            {
                _servers.Clear();
                if (!File.Exists(_historyFilePath))
                    return;

                try
                {
                    foreach (var line in File.ReadAllLines(_historyFilePath))
                    {
                        var parts = line.Split(new[] { '\t' }, 2);
                        if (parts.Length == 0 || string.IsNullOrWhiteSpace(parts[0]))
                            continue;

                        AddServer(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to read the authorization history.");
                }
            }
        }

        public void ClearServersHistory()
        {
            lock (_locker)
            {
                _servers.Clear();
            }
        }

        public void AddServerToHistory(string serverUrl, string serverName)
        {
            if (string.IsNullOrWhiteSpace(serverUrl))
                return;

            lock (_locker)
            {
                AddServer(serverUrl, serverName);
            }
        }

        public void SaveServersHistory()
        {
            lock (_locker)
            {
                try
                {
                    var directory = Path.GetDirectoryName(_historyFilePath);
                    if (!string.IsNullOrEmpty(directory))
                        Directory.CreateDirectory(directory);

                    File.WriteAllLines(_historyFilePath, _servers.Select(server => $"{server.Key}\t{server.Value}"));
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to save the authorization history.");
                }
            }
        }

        private void AddServer(string serverUrl, string serverName)
        {
            var url = serverUrl.Trim();
            if (_servers.Any(server => string.Equals(server.Key, url, StringComparison.OrdinalIgnoreCase)))
                return;

            _servers.Add(new KeyValuePair<string, string>(url, (serverName ?? string.Empty).Replace('\t', ' ').Replace('\n', ' ')));
        }
    }
}
