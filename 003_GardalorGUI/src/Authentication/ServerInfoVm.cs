/*
 * Keeps one ordered list of server entries for a login combo box: history entries, servers
 * announced by a network locator, and adapter addresses fetched from a chosen server. The list
 * holds them as headers and items in a fixed order. AddItem decides each entry's visibility from
 * the constructor flags and its position from the entries already present. A collection-changed
 * handler then rebuilds the history and searched views and their visible counts. The typed address
 * in ServerUrlText, the secure-connection flag, CurrentServerUrl and the validity flags update one
 * another through property setters. ServerUrl is always rebuilt from the typed text, the protocol
 * and a default port.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GUISDK.Helpers;
using Gardalor.ClientServer;
using Gardalor.Network;
using Gardalor.Upnp;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;

using Exception = System.Exception;

namespace Gardalor.GUI.Authentication
{
	public class ServerInfoVm : BaseViewModel, IDisposable
	{
		#region Поля классов

		// Список найденных и историчных серверов
		private readonly ObservableCollection<ComboboxServerItem> _servers;

		// Заблокировать список серверов
		private readonly object _serversLocker = new object();

		// Контроллер истории авторизации
		private readonly AuthHistoryController _authHistoryController;

		// Список найденных ранее серверов
		private readonly List<string> _existedServers = new List<string>();

		// Признак инициализации
		private bool _isInit;

		// Локатор usage-серверов
		private UsageServerLocator _usageServerLocator;

		#endregion

		#region Конструкторы и деструкторы

		/// <summary>
		/// The flags are assigned before ServerUrlText because its setter runs
		/// SetIsCorrectServerUrl, which reads LocalHostDisabled. Adapters are hidden unless
		/// adaptersDisabled is passed as false.
		/// </summary>
		public ServerInfoVm(
			AuthHistoryController authHistoryController,
			List<string> existedServers,
			bool localHostDisabled = false,
			bool historyDisabled = false,
			bool findingServersDisabled = false,
			bool adaptersDisabled = true)
		{
			_authHistoryController = authHistoryController;
			LocalHostDisabled = localHostDisabled;
			HistoryDisabled = historyDisabled;
			FindingServersDisabled = findingServersDisabled;
			AdaptersDisabled = adaptersDisabled;

			ServerUrlText = "127.0.0.1";
			IsServerUrlValid = true;
            
            HideFindingServersCommand = new RelayCommand(SetSelectedServer);

			_servers = new ObservableCollection<ComboboxServerItem>();
			// Every insert or removal rebuilds both views from scratch, so their order always
			// follows the order in _servers, and the counts include only visible entries.
			_servers.CollectionChanged += (a, b) =>
			{
				HistoryServers = _servers
					.Where(s => s.Type == ComboboxType.HistoryServerUrl || s.Type == ComboboxType.HistoryHeader)
					.ToList();
				HistoryCollectionCount = HistoryServers.Count(c => c.Visibility == Visibility.Visible);
				SearchedServers = _servers
					.Where(s => s.Type == ComboboxType.AutoSearchServerUrl
								|| s.Type == ComboboxType.AutoSearchServersHeader
								|| s.Type == ComboboxType.AdapterIp
								|| s.Type == ComboboxType.AdaptersHeader)
					.ToList();
				SearchedCollectionCount = SearchedServers.Count(d => d.Visibility == Visibility.Visible);
			};

			UpdateServersEndPoint();

			// Servers listed here are ignored when the locator reports them (see OnServerFound).
			if (existedServers != null)
			{
				// ReSharper disable once LoopCanBeConvertedToQuery
				foreach (var server in existedServers)
				{
					_existedServers.Add(server);
				}
			}

			// Clearing the collection raises a reset, so the handler fills HistoryServers,
			// SearchedServers and both counts before any item exists.
			_servers.Clear();
			LoadServersHistory();
			// Auto-search starts in the background; found and lost servers arrive later through
			// OnServerFound and OnServerDisconnected.
			TaskLauncher.RunLongRunningTaskAsync(RunAutoSearchServers, "Exception during task execution");
		}

		#endregion

		#region Открытые свойства

		public ICommand HideFindingServersCommand { get; }

		public bool LocalHostDisabled { get; }

		public bool HistoryDisabled { get; }

		public bool FindingServersDisabled { get; }

		public bool AdaptersDisabled { get; }

		public int SearchedCollectionCount
		{
			get => NotifyPropertyGet(() => SearchedCollectionCount);

			private set => NotifyPropertySet(() => SearchedCollectionCount, value);
		}

		/// <summary>
		/// Every assignment revalidates the address, and that also refreshes CurrentServerUrl from
		/// the rebuilt ServerUrl.
		/// </summary>
		public string ServerUrlText
		{
			get => NotifyPropertyGet(() => ServerUrlText);

			set
			{
				NotifyPropertySet(() => ServerUrlText, value);
				SetIsCorrectServerUrl();
			}
		}

		public bool IsDisabled
		{
			get => NotifyPropertyGet(() => IsDisabled);

			set
			{
				NotifyPropertySet(() => IsDisabled, value);
				// The endpoint is recomputed even though the flag itself does not take part in
				// building ServerUrl.
				UpdateServersEndPoint();
			}
		}

		public int HistoryCollectionCount
		{
			get => NotifyPropertyGet(() => HistoryCollectionCount);

			private set => NotifyPropertySet(() => HistoryCollectionCount, value);
		}

		public bool IsLocalServerUrl
		{
			get => NotifyPropertyGet(() => IsLocalServerUrl);

			private set => NotifyPropertySet(() => IsLocalServerUrl, value);
		}

		public bool HistoryServersAreShown
		{
			get => NotifyPropertyGet(() => HistoryServersAreShown);

			set => NotifyPropertySet(() => HistoryServersAreShown, value);
		}

		public bool SearchedServersAreShowed
		{
			get => NotifyPropertyGet(() => SearchedServersAreShowed);

			set => NotifyPropertySet(() => SearchedServersAreShowed, value);
		}

		/// <summary>
		/// The setter then pulls the host, or the host and port, back into ServerUrlText. When the
		/// value already equals ServerUrl, as it does when UpdateServersEndPoint sets it,
		/// CutOnlyServerUrlFromString returns at once, so the two setters do not loop.
		/// </summary>
		public string CurrentServerUrl
		{
			get => NotifyPropertyGet(() => CurrentServerUrl);

			set
			{
				NotifyPropertySet(() => CurrentServerUrl, value);
				CutOnlyServerUrlFromString(CurrentServerUrl);
			}
		}

		public bool IsServerUrlValid
		{
			get => NotifyPropertyGet(() => IsServerUrlValid);

			private set => NotifyPropertySet(() => IsServerUrlValid, value);
		}

		public List<ComboboxServerItem> SearchedServers
		{
			get => NotifyPropertyGet(() => SearchedServers);

			private set => NotifyPropertySet(() => SearchedServers, value);
		}

		public List<ComboboxServerItem> HistoryServers
		{
			get => NotifyPropertyGet(() => HistoryServers);

			private set => NotifyPropertySet(() => HistoryServers, value);
		}

		public bool UseSafeConnection
		{
			get => NotifyPropertyGet(() => UseSafeConnection);

			set
			{
				// Switching the flag changes both the protocol and the default port in ServerUrl,
				// so CurrentServerUrl is refreshed.
				NotifyPropertySet(() => UseSafeConnection, value);
				UpdateServersEndPoint();
			}
		}

		/// <summary>
		/// Host and port are taken from the full ServerUrl, which always carries a port, so the
		/// 8080 fallback applies only if parsing finds none.
		/// </summary>
		public string ServerHost => UrlHelper.GetHostFromUrl(ServerUrl);

		public int ServerPort => UrlHelper.GetPortFromUrl(ServerUrl, 8080);

		public string ServerUrl => GetServerUrl();

		#endregion

		#region Открытые методы

		/// <summary>
		/// Detaches the handlers from the locator and disposes it, so no more found or disconnected
		/// events reach this view model.
		/// </summary>
		public void Dispose()
		{
			DisposeUsageServerLocator();
		}

		/// <summary>
		/// Adapters are fetched on a long-running task and come back as null on any failure.
		/// Nothing is added when the result is null or empty, but the first visible adapter address
		/// is still selected if one is already present. All adapter items share one selection
		/// command.
		/// </summary>
		public async Task FillAdaptersListAsync(string serverUrl, NetworkProtocol connectionProtocol, AuthInfo authInfo)
		{
			var networkAdapters = await GetNetworkAdaptersAsync(serverUrl, authInfo);
			if (networkAdapters != null && networkAdapters.Any())
			{
				var ipAddresses = NetworkAdapterAddressProcessor.GetSortedAddresses(networkAdapters);

				var adaptersItem = new ComboboxServerItem(ComboboxType.AdaptersHeader, Localization.Strings.Configurator.ConfigStorage.IpAddressesAdapters);
				AddItem(adaptersItem);

				var adapterCommad = new RelayCommand(SetSelectedServer);

				foreach (var ipAddress in ipAddresses)
				{
					var networkAdapterItem = new ComboboxServerItem(ComboboxType.AdapterIp, ipAddress, connectionProtocol, adapterCommad);
					AddItem(networkAdapterItem);
				}
			}

			// Adapter entries are collapsed while AdaptersDisabled is set, so this selects nothing
			// in that case.
			SetFirstServer(ComboboxType.AdapterIp);
		}

		/// <summary>
		/// Latches through _isInit. The first auto-found server is selected only once, and only
		/// after at least one auto-search entry exists; earlier calls leave the latch open.
		/// </summary>
		public void SetFirstAutoSearchElem()
		{
			if (_isInit || _servers.All(a => a.Type != ComboboxType.AutoSearchServerUrl))
				return;

			_isInit = true;
			SetFirstServer(ComboboxType.AutoSearchServerUrl);
		}

		/// <summary>
		/// Rewrites the stored history so the given element comes first, followed by the older
		/// entries in their old order.
		/// </summary>
		public void AddToHistory(ServerUrlWithInfo element)
		{
			//копируем коллекцию серверов
			var oldServersHistory = _authHistoryController.Servers.ToList();

			//чтобы перезаписать значения 
			_authHistoryController.ClearServersHistory();

			//в истории может быть несколько адресов с одним названием. поэтому нужно проверить, 
			//если элемент имеет пустое название, то подбираем ему известное название
			element = GetElementWithoutEmptyServerName(element, oldServersHistory);

			_authHistoryController.AddServerToHistory(element.ServerUrl, element.ServerName);

			//перебираем историю и вносим в перезаписывемый объект хостов недостающие элементы
			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var server in oldServersHistory)
			{
				if (element.ServerUrl?.Contains(server.Key) == true)
					continue;
				_authHistoryController.AddServerToHistory(server.Key, server.Value);
			}

			_authHistoryController.SaveServersHistory();
		}

		/// <summary>
		/// Picks the first visible entry of the given type and loads it into the address box. Its
		/// protocol sets UseSafeConnection, which also refreshes the endpoint.
		/// </summary>
		public void SetFirstServer(ComboboxType type)
        {
			var firstServer = _servers
				.Where(a => a.Type == type)
				.FirstOrDefault(a => a.Visibility == Visibility.Visible);
			if (firstServer == null)
				return;
            
			UseSafeConnection = firstServer.ConnectionProtocol == NetworkProtocol.SSH;
			var currentServerUrl = firstServer.ServerUrl;
            
			// An address without a colon carries neither scheme nor port, so it is normalised
			// through GetHostAndPortFromUrl. Otherwise the default port is stripped by
			// CutOnlyServerUrlFromString.
			if (!currentServerUrl.Contains(":"))
			{
				var serverHostAndPort = UrlHelper.GetHostAndPortFromUrl(currentServerUrl);
				ServerUrlText = serverHostAndPort;
			}
			else
			{
				CutOnlyServerUrlFromString(currentServerUrl);
			}
			SetIsCorrectServerUrl();
		}

		#endregion

		#region Закрытые методы

		/// <summary>
		/// When the element has no name, the name of the first history entry whose key appears
		/// inside the element's URL and whose name is not empty is used. If none qualifies, the
		/// element is returned unchanged.
		/// </summary>
		private static ServerUrlWithInfo GetElementWithoutEmptyServerName(ServerUrlWithInfo element, List<KeyValuePair<string, string>> servers)
		{
			if (string.IsNullOrEmpty(element.ServerName))
			{
				var element1 = element;
				var elements = servers.Where(pair => element1.ServerUrl?.Contains(pair.Key) == true && !string.IsNullOrEmpty(pair.Value))
					.ToList();
				if (elements.Any())
				{
					element = new ServerUrlWithInfo(element.ServerUrl, elements[0].Value);
				}
			}

			return element;
		}
        
		/// <summary>
		/// Only assigns when the value differs, which avoids a redundant change notification and
		/// another pass through CutOnlyServerUrlFromString.
		/// </summary>
		private void UpdateServersEndPoint()
        {
			if (CurrentServerUrl != ServerUrl)
			{
				CurrentServerUrl = ServerUrl;
            }
        }

		/// <summary>
		/// Any earlier locator is released before a new one is created, so handlers are never
		/// attached to two locators. A failure at any step is logged and leaves auto-search off.
		/// </summary>
		private void RunAutoSearchServers()
		{
			try
			{
				DisposeUsageServerLocator();
				_usageServerLocator = UsageServerLocator.Create();
				_usageServerLocator.ServerFound += OnServerFound;
				_usageServerLocator.ServerDisconnected += OnServerDisconnected;
				_usageServerLocator.Run();
			}
			catch (Exception e)
			{
				Logger.LogError(e, "Could not fill out information about the found servers.");
			}
		}

		private void DisposeUsageServerLocator()
		{
			if (_usageServerLocator == null)
				return;
			_usageServerLocator.ServerFound -= OnServerFound;
			_usageServerLocator.ServerDisconnected -= OnServerDisconnected;
			_usageServerLocator.Dispose();
		}

		/// <summary>
		/// Removes the clicked history entry, then rewrites the stored history from the remaining
		/// history items in their on-screen order and saves it.
		/// </summary>
		private void RemoveServerFromHistory(object o)
		{
			var server = o as ComboboxServerItem;
		    if (server == null)
		        return;
			var position = _servers.IndexOf(server);
			_servers.RemoveAt(position);

			var history = _servers.Where(a => a.Type == ComboboxType.HistoryServerUrl).ToList();
			_authHistoryController.ClearServersHistory();

			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var element in history)
			{
				_authHistoryController.AddServerToHistory(element.ServerUrl, element.ServerName);
			}

			_authHistoryController.SaveServersHistory();
			SetIsCorrectServerUrl();
		}

		/// <summary>
		/// A server is matched by URL, product type version and OS type; only the first match is
		/// removed. Afterwards the auto-search header is dropped if no visible auto-search entry
		/// remains.
		/// </summary>
		private void OnServerDisconnected(UiServerModel uiServerModel)
		{
			Invoking.BeginInvokeIfRequired(() =>
			{
				var disconnectServerElements = _servers.Where(a => a.Type == ComboboxType.AutoSearchServerUrl)
					.FirstOrDefault(b => b.ServerUrl == uiServerModel.GetServerUrl()
							&& b.ProductTypeVersion == uiServerModel.GetProductTypeVersion()
							&& b.OsType == uiServerModel.GetOsType());

				if (disconnectServerElements != null)
				{
					var position = _servers.IndexOf(disconnectServerElements);
					_servers.RemoveAt(position);
				}

				RemoveSearchListHeader();
			});
		}

		/// <summary>
		/// Collapsed entries are not counted. With FindingServersDisabled this is always 0, so the
		/// auto-search header is never created.
		/// </summary>
		private int GetAutoSearchServersCount()
		{
			var count = _servers.Count(a => a.Type == ComboboxType.AutoSearchServerUrl && a.Visibility == Visibility.Visible);
			return count;
		}

		/// <summary>
		/// The check against servers already known happens on the locator's calling thread.
		/// Creating and inserting the item is handed to Invoking.BeginInvokeIfRequired.
		/// </summary>
		private void OnServerFound(UiServerModel uiServerModel)
		{
			var serverUrl = uiServerModel.GetServerUrl();

			if (_existedServers.Contains(serverUrl))
				return;

			Invoking.BeginInvokeIfRequired(() =>
			{
				var serverCommand = new RelayCommand(SetSelectedServer);
				var serverItem = new ComboboxServerItem(ComboboxType.AutoSearchServerUrl, serverUrl, NetworkProtocol.HTTP,
					serverCommand, uiServerModel.GetProductTypeVersion(), uiServerModel.GetOsType());
				AddItem(serverItem);
			});
		}

		private void LoadServersHistory()
		{
			var serversHistory = _authHistoryController.Servers;
			var serverCommand = new RelayCommand(SetSelectedServer);
			var commandClose = new RelayCommand(RemoveServerFromHistory);

			foreach (var server in serversHistory)
			{
				try
				{
					var port = UrlHelper.GetPortFromUrl(server.Key, 8080);
					var host = UrlHelper.GetHostFromUrl(server.Key);
					var fullServerUrl = $"{host}:{port}";
					var protocol = UrlHelper.GetNetworkProtocolFromUrl(server.Key);
					var serverItem = new ComboboxServerItem(ComboboxType.HistoryServerUrl, fullServerUrl, protocol, serverCommand, commandClose,
						server.Value);
					AddItem(serverItem);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Failed to add a server from history.");
				}
			}

			if (!serversHistory.Any())
				return;

			// Added after the items, yet AddItem always puts the history header at index 0, so it
			// still ends up above them. No header is added for an empty history.
			var searchListHeader = new ComboboxServerItem(ComboboxType.HistoryHeader, Localization.Strings.Configurator.ConfigStorage.SearchHeader);
			AddItem(searchListHeader);
		}

		/// <summary>
		/// The address counts as valid when GetHostAndPortFromUrl does not throw GardalorException;
		/// other exception types are not caught here. IsLocalServerUrl is only updated when
		/// LocalHostDisabled is set.
		/// </summary>
		private void SetIsCorrectServerUrl()
		{
			try
			{
				UpdateServersEndPoint();
				var result = UrlHelper.GetHostAndPortFromUrl(ServerUrlText);
				IsServerUrlValid = true;
			}
			catch (GardalorException)
			{
				IsServerUrlValid = false;
			}

			if (LocalHostDisabled)
			{
				IsLocalServerUrl = !string.IsNullOrEmpty(ServerUrlText) && NetworkAddressHelper.IsLocalHost(ServerUrlText);
			}
		}

		/// <summary>
		/// Used by all item commands: it copies the item's address and protocol into the editor,
		/// then closes both drop-down lists.
		/// </summary>
		private void SetSelectedServer(object o)
		{
			var server = o as ComboboxServerItem;
		    if (server == null)
		        return;

			var currentServerUrl = server.ServerUrl;
			CutOnlyServerUrlFromString(currentServerUrl);
			UseSafeConnection = server.ConnectionProtocol == NetworkProtocol.SSH;

			HistoryServersAreShown = false;
			SearchedServersAreShowed = false;
		}

		private void CutOnlyServerUrlFromString(string currentServerUrl)
		{
			if (ServerUrl == currentServerUrl)
				return;

			var port = UrlHelper.GetPortFromUrl(currentServerUrl, 8080);
			var host = port.Equals(8080) || port.Equals(NetworkAddressHelper.DefaultSecurePort)
				? UrlHelper.GetHostFromUrl(currentServerUrl)
				: UrlHelper.GetHostAndPortFromUrl(currentServerUrl);

			if (ServerUrl != host)
			{
				ServerUrlText = host;
			}
		}

		/// <summary>
		/// Inserts directly after the last entry of the given type, then lets
		/// InsertSearchListHeader add the auto-search header if it is now needed. That call can
		/// re-enter AddItem on the same thread while its lock is held.
		/// </summary>
		private void InsertAfterItemsWithSameType(ComboboxServerItem newItem, ComboboxType type)
		{
			var historyItem = _servers.Last(b => b.Type == type);
			var position = _servers.IndexOf(historyItem);
			_servers.Insert(position + 1, newItem);
			InsertSearchListHeader();
		}

		/// <summary>
		/// The new item goes one slot above the first entry of the type. If that entry sits at
		/// index 3, the item is inserted at 2, ahead of the entry that was at 2. An entry at index
		/// 0 is clamped so the item lands at index 0.
		/// </summary>
		private void InsertBeforeItemsWithSameType(ComboboxServerItem newItem, ComboboxType type)
		{
			var historyItem = _servers.First(b => b.Type == type);
			var position = _servers.IndexOf(historyItem);

			const int defaultModeItemPosition = 0;
			const int previousItemStep = 1;

			if (position - previousItemStep < defaultModeItemPosition)
			{
				position = defaultModeItemPosition + previousItemStep;
			}

			_servers.Insert(position - previousItemStep, newItem);
			InsertSearchListHeader();
		}

		/// <summary>
		/// The header is created only when at least one visible auto-search entry exists and no
		/// header is present yet.
		/// </summary>
		private void InsertSearchListHeader()
		{
			var autoSearchServersCount = GetAutoSearchServersCount();
			if (autoSearchServersCount <= 0)
				return;
			if (_servers.Any(a => a.Type == ComboboxType.AutoSearchServersHeader))
				return;
			var searchListHeader = new ComboboxServerItem(ComboboxType.AutoSearchServersHeader, Localization.Strings.Configurator.ConfigStorage.AutoSearchHeader);
			AddItem(searchListHeader);
		}

		/// <summary>
		/// The header is removed only when no visible auto-search entry is left.
		/// </summary>
		private void RemoveSearchListHeader()
		{
			var autoSearchServersCount = GetAutoSearchServersCount();

			if (autoSearchServersCount != 0)
				return;

			if (_servers.All(a => a.Type != ComboboxType.AutoSearchServersHeader))
				return;

			var searchListHeader = _servers.First(a => a.Type == ComboboxType.AutoSearchServersHeader);
			_servers.Remove(searchListHeader);
		}

		/// <summary>
		/// Visibility is decided first: localhost addresses, history, auto-search and adapter
		/// entries are collapsed according to the flags. The entry stays in the list, so later
		/// lookups by type still see it.
		/// </summary>
		private void AddItem(ComboboxServerItem item)
		{
			if (LocalHostDisabled
				&& !string.IsNullOrEmpty(item.ServerUrl)
				&& NetworkAddressHelper.IsLocalHost(item.ServerUrl))
			{
				item.Visibility = Visibility.Collapsed;
			}

			if (HistoryDisabled)
			{
				if (item.Type == ComboboxType.HistoryHeader || item.Type == ComboboxType.HistoryServerUrl)
				{
					item.Visibility = Visibility.Collapsed;
				}
			}

			if (FindingServersDisabled)
			{
				if (item.Type == ComboboxType.AutoSearchServerUrl
					|| item.Type == ComboboxType.AutoSearchServersHeader)
				{
					item.Visibility = Visibility.Collapsed;
				}
			}

			if (AdaptersDisabled)
			{
				if (item.Type == ComboboxType.AdaptersHeader
					|| item.Type == ComboboxType.AdapterIp)
				{
					item.Visibility = Visibility.Collapsed;
				}
			}

			lock (_serversLocker)
			{
				// The target order is history header, history items, auto-search header,
				// auto-search items, adapters header, adapter addresses. Each case falls back
				// through that order to the nearest neighbour that exists, and appends when the
				// list has none.
				switch (item.Type)
				{
					case ComboboxType.HistoryHeader:
						if (_servers.Any(a => a.Type == ComboboxType.HistoryHeader))
							return;
						// The history header is always placed first, and a second one is ignored.
						_servers.Insert(0, item);
						break;

					case ComboboxType.AutoSearchServersHeader:
						if (_servers.Any(a => a.Type == ComboboxType.AutoSearchServersHeader))
							return;
						if (_servers.Any(b => b.Type == ComboboxType.HistoryServerUrl))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServerUrl))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AutoSearchServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdaptersHeader))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdaptersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdapterIp))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdapterIp);
						}
						else
						{
							_servers.Add(item);
						}
						break;

					case ComboboxType.AdaptersHeader:
						if (_servers.Any(a => a.Type == ComboboxType.AdaptersHeader))
							return;
						if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServerUrl))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.AutoSearchServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServersHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.AutoSearchServersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryServerUrl))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdapterIp))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdapterIp);
						}
						else
						{
							_servers.Add(item);
						}
						break;

					case ComboboxType.HistoryServerUrl:
						if (_servers.Any(b => b.Type == ComboboxType.HistoryServerUrl))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServersHeader))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AutoSearchServersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServerUrl))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AutoSearchServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdaptersHeader))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdaptersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdapterIp))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdapterIp);
						}
						else
						{
							_servers.Add(item);
						}
						break;

					case ComboboxType.AutoSearchServerUrl:
						// A server already listed under the same URL is not added again, so
						// repeated announcements do not create duplicates.
						if (_servers.Any(a => a.Type == ComboboxType.AutoSearchServerUrl && a.ServerUrl == item.ServerUrl))
							return;
						if (_servers.Any(b => b.Type == ComboboxType.AutoSearchServersHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.AutoSearchServersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryServerUrl))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryServerUrl);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.HistoryHeader))
						{
							InsertAfterItemsWithSameType(item, ComboboxType.HistoryHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdaptersHeader))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdaptersHeader);
						}
						else if (_servers.Any(b => b.Type == ComboboxType.AdapterIp))
						{
							InsertBeforeItemsWithSameType(item, ComboboxType.AdapterIp);
						}
						else
						{
							_servers.Add(item);
						}

						break;

					case ComboboxType.AdapterIp:
						// Adapter addresses are always appended, so they stay at the end below
						// their header.
						_servers.Add(item);
						break;
				}
			}
		}

		/// <summary>
		/// The request runs on a dedicated long-running task rather than the caller's thread. It is
		/// started explicitly because it is created with the constructor.
		/// </summary>
		private async Task<List<NetworkAdapterInfo>> GetNetworkAdaptersAsync(string serverUrl, AuthInfo authInfo)
		{
			var task = new Task<List<NetworkAdapterInfo>>(() => GetNetworkAdaptersOrDefault(serverUrl, authInfo), TaskCreationOptions.LongRunning);
			task.Start();
			return await task;
		}

		/// <summary>
		/// Any failure while building the URLs or querying the adapters is logged, and null is
		/// returned instead of an exception.
		/// </summary>
		private List<NetworkAdapterInfo> GetNetworkAdaptersOrDefault(string serverUrl, AuthInfo authInfo)
		{
			try
			{
			    var urls = new ServerUrls(serverUrl);
				return new NetworkAdaptersRequester(urls, authInfo).GetNetworkAdapters();
			}
			catch (Exception ex)
			{
				Logger.LogError(ex, Localization.Strings.ConfigStorage.Errors.ErrorWhileReceivingNetoworkAdapters);
			}

			return null;
		}

		private string GetServerUrl()
		{
			var secure = UseSafeConnection; // чекбокс безопасности подключения. проверял по нему, потому что он обновляет ServerUrlText.
			var url = string.IsNullOrEmpty(ServerUrlText) ? "127.0.0.1" : ServerUrlText;
			url = url.Replace(" ", string.Empty);

			if (url.Contains("("))
			{
				var index = url.IndexOf("(", StringComparison.Ordinal);
				url = url.Substring(0, index);
			}

			// The port is read before the URL is reformatted. For example, "srv:9000" parses as a
			// port and is returned as is.
			var port = UrlHelper.GetAddrPointPart(url, AddrPointPart.Port, string.Empty);
			var protocol = secure ? NetworkProtocol.SSH : NetworkProtocol.HTTP;
			url = UrlHelper.CreateWellFormedUrl(url, protocol);

			int portResult;
			var portPresent = !string.IsNullOrEmpty(port) && int.TryParse(port, out portResult);

			if (portPresent)
				return url;

			return !secure ? $"{url}:{8080}" : $"{url}:{NetworkAddressHelper.DefaultSecurePort}";
		}

		#endregion
	}
}
