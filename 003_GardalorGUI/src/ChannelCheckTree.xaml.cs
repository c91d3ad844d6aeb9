/*
 * Shows a WPF tree of SecObject groups and SecChannel channels, each with a checkbox. Initialize
 * builds the tree breadth-first from ChannelsConfig.RootSecObject, adds only allowed channels, and
 * removes groups with no allowed channel anywhere below them. Each group's checkbox state is then
 * derived from its children as checked, unchecked or indeterminate. Channel and group checkbox
 * clicks push state down to descendants or up to ancestors and raise ChannelStateChanged, partly
 * through the dispatcher. Selection fields follow SelectedItemChanged and the click handlers, and
 * the search box hides channels whose name does not match and groups left with no visible child.
 */
using Gardalor.Config;
using GUISDK.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BoolToVisibilityConverter = System.Windows.Controls.BooleanToVisibilityConverter;

namespace Gardalor.GUI
{
	/// <summary>
	/// Логика взаимодействия для ChannelCheckTree.xaml
	/// </summary>
	public partial class ChannelCheckTree : UserControl
	{
		/// <summary>
		/// Null while nothing is selected, true when the selected item holds a SecChannel, and
		/// false for any other selected item.
		/// </summary>
		private bool? isSecChannelSelected = null;
		/// <summary>
		/// Возвращает значение, указывающее, выбран ли объект SecChannel (из Gardalor.Config)
		/// </summary>
		public bool? IsSecChannelSelected
		{
			get { return isSecChannelSelected; }
		}

		/// <summary>
		/// Holds the selected item's checkbox state as GetItemChecked reads it, so a disabled
		/// checkbox reads as false; both click handlers and RefreshAllCheckBoxes keep it in step.
		/// </summary>
		private bool? currentItemIsChecked = null;
		/// <summary>
		/// Возвращает значение, указывающее, отмечен ли выбранный объект (CheckBox)
		/// </summary>
		public bool? CurrentItemIsChecked
		{
			get { return currentItemIsChecked; }
		}

		private TreeViewItem currentItem = null;
		/// <summary>
		/// Возвращает значение, указывающее, какой объект элемента в списке treeview выбран.
		/// </summary>
		public TreeViewItem CurrentItem
		{
			get { return currentItem; }
		}
		
		/// <summary>
		/// Guid.Empty while nothing is selected; otherwise the Id of the selected SecChannel or
		/// SecObject.
		/// </summary>
		private Guid currentItemId = Guid.Empty;
		/// <summary>
		/// Возвращает идентификатор объекта, выбранного в списке treeview. 
		/// </summary>
		public Guid CurrentItemId
		{
			get { return currentItemId; }
		}

		/// <summary>
		/// Событие возникает, когда какой-то элемент в списке объектов SecObjects выбран
		/// </summary>
		public event EventHandler CurrentItemChanged;

		/// <summary>
		/// Copies the delegate first so an unsubscribe between the null check and the call cannot
		/// leave a null handler; raised on selection changes and group checkbox clicks, but not on
		/// channel clicks.
		/// </summary>
		public void OnCurrentItemChanged()
		{
			EventHandler handler = CurrentItemChanged;
			if (handler != null)
				handler(this, new EventArgs());
		}

		private bool _singleSelectionMode;
		/// <summary>
		/// Every set reruns OnSingleSelectionModeChanged, even when the value is unchanged.
		/// </summary>
		public bool SingleSelectionMode
		{
			get { return _singleSelectionMode; }
			set
			{
				_singleSelectionMode = value;
				OnSingleSelectionModeChanged();
			}
		}

		/// <summary>
		/// The channel drawn ticked and locked; default(Guid) means there is none. Refresh and
		/// enable passes leave this channel's state untouched.
		/// </summary>
		private Guid _currentChannelId;

		/// <summary>
		/// Item under the pointer at the last mouse press, used by the context menu expand and
		/// collapse handlers.
		/// </summary>
		private ItemsControl curClickedItem;

		/// <summary>
		/// Unticks every channel, which raises ChannelStateChanged for each one. Group checkboxes
		/// are hidden only when AddSecObject creates them, so set the mode before Initialize for
		/// groups to follow it. Hidden, unlike Collapsed, keeps the buttons' layout space.
		/// </summary>
		private void OnSingleSelectionModeChanged()
		{
			RefreshAllCheckBoxes(g => false);

			if (_singleSelectionMode)
			{
				FillAll.Visibility = Visibility.Hidden;
				ClearAll.Visibility = Visibility.Hidden;
			}
			else
			{
				FillAll.Visibility = Visibility.Visible;
				ClearAll.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// True once the tree holds at least one top-level item; Clear empties it again.
		/// </summary>
		public bool IsInitialized
		{
			get
			{
				return this.tvChannels.Items.Count > 0;
			}
		}

		#region События

		public delegate void ChannelStateChangedEventHandler(object sender, ChannelStateChangedEventArgs e);
		public event ChannelStateChangedEventHandler ChannelStateChanged;
		/// <summary>
		/// Raised for each channel whose tick changes through a click, and for every channel on a
		/// full refresh.
		/// </summary>
		void OnChannelStateChanged(Guid channelId, bool isChecked)
		{
			ChannelStateChangedEventHandler handler = ChannelStateChanged;
			if (handler != null)
				handler(this, new ChannelStateChangedEventArgs(channelId, isChecked));
		}
		
		#endregion события 

		#region Методы

		public ChannelCheckTree()
		{
			InitializeComponent();
			this.VerticalAlignment = VerticalAlignment.Stretch;
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			// NaN size means auto sizing, so together with Stretch the control fills its
			// container.
			this.Height = double.NaN;
			this.Width = double.NaN;

			sbChannelSearch.DefaultText = Localization.Strings.GUI.ChannelCheckTree.SearchBoxDefaultText;
		}

		/// <summary>
		/// Removes only the items; selection fields and _currentChannelId keep their values.
		/// </summary>
		public void Clear()
		{
			tvChannels.Items.Clear();
		}

		/// <summary>
		/// Заполняет дерево элементами,
		/// в процессе чего проставляет чекбоксы в соответствии с переданными в метод
		/// предикатом получения состояния камер по идентификатору 
		/// </summary>
		public void Initialize(ChannelsConfig channelsConfig, Func<Guid, bool> isAllowed, Func<Guid, bool> isChecked, Guid currentChannelId = default(Guid))
		{
			// A null config does nothing and leaves the current tree in place.
			if (channelsConfig != null)
			{
				_currentChannelId = currentChannelId;

				tvChannels.Items.Clear();
				// objectsQueue and tvItemsQueue advance in lockstep, so each dequeued SecObject
				// pairs with the ItemsControl its children and channels go into. The root object
				// pairs with tvChannels itself, so the root has no node of its own.
				Queue<SecObject> objectsQueue = new Queue<SecObject>();
				Queue<ItemsControl> tvItemsQueue = new Queue<ItemsControl>();
				// Receives containers in breadth-first order; popping it later visits descendants
				// before ancestors.
				Stack<ItemsControl> tvItemsStack = new Stack<ItemsControl>();
				objectsQueue.Enqueue(channelsConfig.RootSecObject);
				tvItemsQueue.Enqueue(tvChannels);

				SecObject rootSecObject = channelsConfig.RootSecObject;
				bool isRootAdded = true;
				// Per object: whether it has an allowed channel of its own or an allowed one in
				// some child group. objectsMap finds the tree item that was built for each object.
				Dictionary<SecObject, bool> hasAllowedChildOrChannel = new Dictionary<SecObject, bool>();
				Dictionary<SecObject, ItemsControl> objectsMap = new Dictionary<SecObject, ItemsControl>();


				while (objectsQueue.Count > 0)
				{
					// очередной узел дерева
					SecObject secObject = objectsQueue.Dequeue();
					ItemsControl curItem = tvItemsQueue.Dequeue();

					foreach (SecObject child in secObject.childObjects)
					{
						objectsQueue.Enqueue(child);
						ItemsControl childTreeViewItem = AddSecObject(curItem, child);
						tvItemsQueue.Enqueue(childTreeViewItem);
						// Pushes tvChannels once, at the bottom of the stack, and only when the
						// root has at least one child.
						if (isRootAdded)
						{
							tvItemsStack.Push(curItem);
							isRootAdded = false;
						}
						tvItemsStack.Push(childTreeViewItem);
					}

					hasAllowedChildOrChannel[secObject] = false;
					objectsMap[secObject] = curItem;
					foreach (SecChannel channel in secObject.channels)
					{
						if (isAllowed(channel.Id))
						{
							// The current channel is added ticked and disabled, whatever isChecked
							// returns.
							AddChannel(curItem, channel, isChecked(channel.Id),
								currentChannelId != default(Guid) && currentChannelId == channel.Id);
							hasAllowedChildOrChannel[secObject] = true;
						}
					}
				}

				// Stops above the bottom entry, which is tvChannels. Children are popped before
				// parents, so their flags are final when read. Example: root→A→B, and only B has
				// an allowed channel; B is popped first and stays true, A becomes true through B,
				// then the root keeps A. Had B none, A would remove B and stay false, and the root
				// would remove A.
				while (tvItemsStack.Count > 1)
				{
					ItemsControl curItem = tvItemsStack.Pop();
					SecObject curObj = curItem.DataContext as SecObject;
					foreach (SecObject childObj in curObj.childObjects)
					{
						if (hasAllowedChildOrChannel[childObj])
						{
							hasAllowedChildOrChannel[curObj] = true;
						}
						else
						{
							curItem.Items.Remove(objectsMap[childObj]);
						}
					}
					// Runs after pruning, so the parent's state only counts children that remain.
					DetermineAndSetCheckState(curItem, true);
				}
				// tvChannels has no SecObject DataContext to read, so rootSecObject is used
				// directly, and no check state is computed for the TreeView itself.
				if (tvItemsStack.Count > 0)
				{
					ItemsControl curItem = tvItemsStack.Pop();
					SecObject curObj = rootSecObject;
					foreach (SecObject childObj in curObj.childObjects)
					{
						if (hasAllowedChildOrChannel[childObj])
						{
							hasAllowedChildOrChannel[curObj] = true;
						}
						else
						{
							curItem.Items.Remove(objectsMap[childObj]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Проверка/снятие отметок всех элементов в дереве по переданному в метод предикату.
		/// Каждый элемент проверяется на соответствие переданному методу условию для получения состояния (отмечен или нет)
		/// </summary>
		/// <param name="isChecked">Предикат, который возвращает значение, указывающее, должен ли элемент быть отмечен</param>
		public void RefreshAllCheckBoxes(Func<Guid, bool> isChecked)
		{
			// Groups go onto the stack in breadth-first order so that the final loop recomputes
			// them bottom-up.
			Queue<ItemsControl> itemsQueue = new Queue<ItemsControl>();
			Stack<ItemsControl> itemsStack = new Stack<ItemsControl>();
			itemsQueue.Enqueue(tvChannels);
			while (itemsQueue.Count > 0)
			{
				foreach (ItemsControl currentItem in itemsQueue.Dequeue().Items)
				{
					if (currentItem.DataContext is SecObject)
					{
						itemsQueue.Enqueue(currentItem);
						itemsStack.Push(currentItem);
					}
					// With a null predicate, channels are left alone and only group states are
					// recomputed.
					if (currentItem.DataContext is SecChannel && isChecked != null)
					{
						SecChannel ch = currentItem.DataContext as SecChannel;
						// The current channel keeps its locked tick but is still reported as
						// checked.
						if (_currentChannelId != default(Guid) && ch.Id == _currentChannelId)
						{
							OnChannelStateChanged(ch.Id, true);
						}
						else
						{
							// SetItemChecked skips disabled checkboxes, so disabled channels keep
							// their tick and are reported as false.
							SetItemChecked(currentItem, isChecked(ch.Id));
							if (currentItemId == ch.Id)
							{
								currentItemIsChecked = GetItemChecked(currentItem);
							}
							OnChannelStateChanged(ch.Id, GetItemChecked(currentItem) == true);
						}
					}
				}
			}
			// Deepest groups come first, so each parent sees its child groups' new states;
			// autoExpand also collapses groups that end up fully unchecked.
			while (itemsStack.Count > 0)
			{
				ItemsControl crItem = itemsStack.Pop();
				DetermineAndSetCheckState(crItem, true);
			}
		}

		/// <summary>
		/// Задает состояния активности для всех элементов в дереве по переданному в метод предикату.
		/// Каждый элемент проверяется на соответствие переданному методу условию для получения состояния (неактивен или активен)
		/// </summary>
		public void SetEnabledState(Func<Guid, bool> isEnabled)
		{
			// Same traversal as RefreshAllCheckBoxes, but it raises no ChannelStateChanged.
			Queue<ItemsControl> itemsQueue = new Queue<ItemsControl>();
			Stack<ItemsControl> itemsStack = new Stack<ItemsControl>();
			itemsQueue.Enqueue(tvChannels);
			while (itemsQueue.Count > 0)
			{
				foreach (ItemsControl currentItem in itemsQueue.Dequeue().Items)
				{
					if (currentItem.DataContext is SecObject)
					{
						itemsQueue.Enqueue(currentItem);
						itemsStack.Push(currentItem);
					}
					SecChannel ch = currentItem.DataContext as SecChannel;
					if (ch != null && isEnabled != null)
					{
						// The current channel is neither enabled nor disabled here.
						if (_currentChannelId != default(Guid) && ch.Id == _currentChannelId)
						{
							SetItemChecked(currentItem, true);
						}
						else
						{
							// The enabled state is set before the tick is cleared, so a channel
							// that is enabled here also gets its tick cleared; a disabled one
							// keeps its tick, but it reads as false.
							SetItemEnabled(currentItem, isEnabled(ch.Id));
							SetItemChecked(currentItem, false);
						}
					}
				}
			}
			while (itemsStack.Count > 0)
			{
				ItemsControl curItem = itemsStack.Pop();
				DetermineAndSetCheckState(curItem, true);
			}
		}

		/// <summary>
		/// Возвращает список идентификаторов, каждый из которых соответствует отмеченному элемента
		/// </summary>
		/// <returns>Список идентификаторов, каждый из которых соответствует отмеченному элемента</returns>
		public List<Guid> GetCheckedSecChannelGuids()
		{
			// Collects every channel item, including ones the search filter has collapsed, then
			// keeps those that read as checked.
			List<Guid> checkedList = new List<Guid>();
			Queue<ItemsControl> itemsQueue = new Queue<ItemsControl>();
			Queue<ItemsControl> resultItems = new Queue<ItemsControl>();
			itemsQueue.Enqueue(tvChannels);
			while (itemsQueue.Count > 0)
			{
				foreach (ItemsControl currentItem in itemsQueue.Dequeue().Items)
				{
					if (currentItem.DataContext is SecObject)
					{
						itemsQueue.Enqueue(currentItem);
					}
					if (currentItem.DataContext is SecChannel)
					{
						resultItems.Enqueue(currentItem);
					}
				}
			}
			foreach (ItemsControl curTreeViewItem in resultItems)
			{
				// A disabled checkbox reads as false, so its channel is left out even if ticked.
				if (GetItemChecked(curTreeViewItem) == true)
				{
					checkedList.Add((curTreeViewItem.DataContext as SecChannel).Id);
				}
			}
			
			return checkedList;
		}
		#endregion методы

		#region Поля
		
		/// <summary>
		/// определяет состояние отмечен чекбокс элемента или нет и сворачивает-разворачивает элемент.
		/// </summary>
		private void DetermineAndSetCheckState(ItemsControl ic, bool autoExpand)
		{
			// A group with no items is collapsed instead of being given a state.
			if (ic.Items.Count > 0)
			{
				ic.Visibility = Visibility.Visible;

				bool allChecked = true;
				bool allDisabled = true;
				bool allUnchecked = true;
				bool wasChecked = true;

				// A child with no checkbox reads as null, so it clears both allChecked and
				// allUnchecked, just like an indeterminate child.
				foreach (ItemsControl item in ic.Items)
				{
					bool? isItemChecked = GetItemChecked(item);
					if (isItemChecked == true || isItemChecked == null)
					{
						allUnchecked = false;
					}
					if (isItemChecked == false || isItemChecked == null)
					{
						allChecked = false;
					}

					if (GetItemEnabled(item))
					{
						allDisabled = false;
					}
				}

				// The group is enabled before its state is set and disabled only afterwards,
				// because SetItemChecked ignores a disabled checkbox; a group that was disabled
				// while some child is enabled would otherwise keep its stale state.
				if (!allDisabled)
				{
					SetItemEnabled(ic, true);
				}

				// Example: children checked, unchecked and checked give neither allChecked nor
				// allUnchecked, so the group becomes null (indeterminate).
				if (allChecked)
				{
					SetItemChecked(ic, true);
				}
				else if (allUnchecked)
				{
					SetItemChecked(ic, false);
					wasChecked = false;
				}
				else
				{
					SetItemChecked(ic, null);
				}

				if (allDisabled)
				{
					SetItemEnabled(ic, false);
				}

				// Expands groups that end checked or indeterminate and collapses fully unchecked
				// ones; ic must be a TreeViewItem when autoExpand is true.
				if (autoExpand) { (ic as TreeViewItem).IsExpanded = wasChecked; }
			}
			else
			{
				// Empty groups take no layout space.
				ic.Visibility = Visibility.Collapsed;
			}
		}

		private void AddChannel(ItemsControl parItem, SecChannel channel, bool isChecked, bool isCurrentChannel = false)
		{
			// The header is a horizontal StackPanel: checkbox, camera icon, name, capability icons
			// and IP text. The checkbox is the first CheckBox in the item's logical tree, which is
			// the one GetCheckBox finds.
			TreeViewItem curItem = new TreeViewItem();
			StackPanel header = new StackPanel();
			header.Orientation = Orientation.Horizontal;
			CheckBox chBox = new CheckBox();
			chBox.DataContext = channel;
			chBox.Click += chBchannel_Click;
			// The current channel is always shown ticked, and it is disabled so the user cannot
			// change it.
			chBox.IsChecked = isChecked || isCurrentChannel;
			chBox.IsEnabled = !isCurrentChannel;
			chBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			Image img = new Image();
			img.Margin = new Thickness(5, 0, 5, 0);
			img.Width = 16;
			img.Height = 16;

			img.Stretch = Stretch.Fill;
			// Pack URIs load images compiled as resources into the GUI assembly.
			img.Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/camera.png"));

			TextBlock chName = new TextBlock();
			chName.Margin = new Thickness(0, 0, 10, 0);
			// Each capability icon is bound below through BooleanToVisibilityConverter, so it is
			// collapsed whenever the channel's flag is false.
			var soundImage = new Image() { Margin = new Thickness(0, 0, 2, 0), Width = 12, Height = 12, Stretch = Stretch.Fill, Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/Skin/sound_16.png")), ToolTip = Localization.Strings.GUI.ChannelCheckTree.SoundModule };
			var ptzImage = new Image() { Margin = new Thickness(0, 0, 2, 0), Width = 12, Height = 12, Stretch = Stretch.Fill, Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/Skin/ptz_16.png")), ToolTip = Localization.Strings.GUI.ChannelCheckTree.PTZModule };
			var faceImage = new Image() { Margin = new Thickness(0, 0, 2, 0), Width = 12, Height = 12, Stretch = Stretch.Fill, Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/Skin/face_16.png")), ToolTip = Localization.Strings.GUI.ChannelCheckTree.FaceDetectionModule };
			var interSearchImage = new Image() { Margin = new Thickness(0, 0, 2, 0), Width = 12, Height = 12, Stretch = Stretch.Fill, Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/Skin/search_16.png")), ToolTip = Localization.Strings.GUI.ChannelCheckTree.InteractiveSearchModule };
			var microphoneImage = new Image() { Margin = new Thickness(0, 0, 2, 0), Width = 12, Height = 12, Stretch = Stretch.Fill, Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/Skin/microphone.ico")), ToolTip = Localization.Strings.GUI.ChannelCheckTree.TransmitSound };

			header.Children.Add(chBox);
			header.Children.Add(img);
			header.Children.Add(chName);
			header.Children.Add(soundImage);
			header.Children.Add(microphoneImage);
			header.Children.Add(ptzImage);
			header.Children.Add(faceImage);
			header.Children.Add(interSearchImage);
			TextBlock ip = new TextBlock() {Style = StyleDictionary.DarkSmallTextBlockStyle, Foreground = Brushes.DarkGreen, Margin = new Thickness(5, 0, 2, 0), Text = channel.Ip };
			header.Children.Add(ip);
			curItem.Header = header;
			curItem.DataContext = channel;

			// The name follows later changes on the channel but is never written back.
			Binding chNameBind = new Binding { Source = channel, Mode = BindingMode.OneWay, Path = new PropertyPath("Name") };
			chName.SetBinding(TextBlock.TextProperty, chNameBind);

			var soundBind = new Binding { Source = channel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsSoundOn"), Converter = new BoolToVisibilityConverter() };
			soundImage.SetBinding(Image.VisibilityProperty, soundBind);

			var microphoneBind = new Binding { Source = channel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsTransmitSoundOn"), Converter = new BoolToVisibilityConverter() };
			microphoneImage.SetBinding(Image.VisibilityProperty, microphoneBind);

			var ptzBind = new Binding { Source = channel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsPTZ"), Converter = new BoolToVisibilityConverter() };
			ptzImage.SetBinding(Image.VisibilityProperty, ptzBind);

			var faceBind = new Binding { Source = channel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsFaceDetectorEnabled"), Converter = new BoolToVisibilityConverter() };
			faceImage.SetBinding(Image.VisibilityProperty, faceBind);

			var interSearchBind = new Binding { Source = channel, Mode = BindingMode.TwoWay, Path = new PropertyPath("IsInteractiveSearchEnabled"), Converter = new BoolToVisibilityConverter() };
			interSearchImage.SetBinding(Image.VisibilityProperty, interSearchBind);

			// Added last, after the header and bindings are complete.
			parItem.Items.Add(curItem);
		}

		private void chBchannel_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The channel's header checkbox sits in a StackPanel inside its TreeViewItem;
			// GetItemsControl returns that item, and its Parent is the containing group or
			// tvChannels.
			SecChannel ch = (sender as CheckBox).DataContext as SecChannel;
			ItemsControl parentItem = GetItemsControl(sender as CheckBox);
			parentItem = parentItem.Parent as ItemsControl;

			// Recomputes each ancestor group up to tvChannels, without changing expansion.
			while (parentItem != tvChannels)
			{
				DetermineAndSetCheckState(parentItem, false);
				parentItem = parentItem.Parent as ItemsControl;
			}

			if (ch != null && currentItemId == ch.Id)
			{
				currentItemIsChecked = (sender as CheckBox).IsChecked;
			}

			// Queued on the application dispatcher, so it runs after this click handler has
			// returned.
			Application.Current.Dispatcher.BeginInvoke((Action)(() =>
			{
				if (_singleSelectionMode && (sender as CheckBox).IsChecked == true)
				{
					// In single-selection mode, ticking one channel unticks all others, and the
					// refresh raises ChannelStateChanged for every channel before the clicked one
					// is reported.
					RefreshAllCheckBoxes(g => g == ch.Id);
				}
				OnChannelStateChanged(ch.Id, (sender as CheckBox).IsChecked == true);
			}), Gardalor.SDKCommon.DefaultPluginDispatcherPriority);
		}

		/// <summary>
		/// Builds a group node whose checkbox is the first one in its header, ahead of any child
		/// item's checkbox, and returns it so its children can be added to it.
		/// </summary>
		private ItemsControl AddSecObject(ItemsControl parItem, SecObject childSobj)
		{
			TreeViewItem curItem = new TreeViewItem();
			StackPanel header = new StackPanel();
			header.Orientation = Orientation.Horizontal;
			CheckBox chBox = new CheckBox();
			chBox.DataContext = childSobj;

			// In single-selection mode the group checkbox is hidden and never wired, so group
			// clicks cannot tick whole branches.
			if (!_singleSelectionMode)
			{
				chBox.Click += chBsobj_Click;
			}
			else
			{
				chBox.Visibility = Visibility.Hidden;
			}

			Image img = new Image();
			img.Margin = new Thickness(5, 0, 5, 0);
			img.Width = 16;
			img.Height = 16;
			img.Stretch = Stretch.Fill;
			img.Source = new BitmapImage(new Uri(@"pack://application:,,,/GUI;component/Images/building.png"));
			TextBlock chName = new TextBlock();
			chName.Margin = new Thickness(0, 0, 2, 0);
			header.Children.Add(chBox);
			header.Children.Add(img);
			header.Children.Add(chName);
			curItem.Header = header;
			curItem.DataContext = childSobj;

			// Every group shares the SobjMenu context menu from the tree's resources; its expand
			// and collapse items act on curClickedItem.
			curItem.ContextMenu = tvChannels.FindResource("SobjMenu") as ContextMenu;

			Binding chNameBind = new Binding();
			chNameBind.Source = childSobj;
			chNameBind.Mode = BindingMode.TwoWay;
			chNameBind.Path = new PropertyPath("Name");
			chName.SetBinding(TextBlock.TextProperty, chNameBind);

			parItem.Items.Add(curItem);
			// Adding a child expands the parent; a later DetermineAndSetCheckState with autoExpand
			// may collapse it again.
			if (parItem is TreeViewItem)
			{
				(parItem as TreeViewItem).IsExpanded = true;
			}

			return curItem;
		}

		private void tvChannels_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Recorded on preview, before the context menu opens, so the menu handlers know which
			// item was pressed.
			curClickedItem = GUIcommon.GetItemAtLocation<ItemsControl>(e.GetPosition(this.tvChannels), this.tvChannels);
		}

		private void chBsobj_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CheckBox chB = (CheckBox)sender;
			SecObject so = chB.DataContext as SecObject;
			ItemsControl parentItem = GetItemsControl(sender as CheckBox);

			// An indeterminate state after the click counts as unchecked for every descendant.
			bool isChecked = chB.IsChecked == true;
			Queue<ItemsControl> itemsChQueue = new Queue<ItemsControl>();
			itemsChQueue.Enqueue(parentItem);
			while (itemsChQueue.Count > 0)
			{
				// Breadth-first through every descendant, setting both group and channel
				// checkboxes to the group's new state; disabled ones are skipped by
				// SetItemChecked.
				foreach (ItemsControl currentItem in itemsChQueue.Dequeue().Items)
				{
					if (currentItem.DataContext is SecObject)
					{
						itemsChQueue.Enqueue(currentItem);
					}
					else
					{
						SecChannel ch = currentItem.DataContext as SecChannel;
						if (ch != null && currentItemId == ch.Id)
						{
							currentItemIsChecked = chB.IsChecked;
						}
						// Each channel's notification is queued separately, so listeners receive
						// one event per channel after this handler returns, including for disabled
						// channels whose tick did not change.
						Application.Current.Dispatcher.BeginInvoke((Action)(() => OnChannelStateChanged(ch.Id, isChecked)), Gardalor.SDKCommon.DefaultPluginDispatcherPriority);
					}
					SetItemChecked(currentItem, isChecked);
				}
			}
			// Descendants are set first, then ancestors above the clicked group are recomputed
			// from them.
			parentItem = parentItem.Parent as ItemsControl;

			while (parentItem != tvChannels)
			{
				DetermineAndSetCheckState(parentItem, false);
				parentItem = parentItem.Parent as ItemsControl;
			}
			
			if (so != null && currentItemId == so.Id)
			{
				currentItemIsChecked = chB.IsChecked;
			}

			// Raised even when the clicked group is not the selected item.
			OnCurrentItemChanged();
		}

		/// <summary>
		/// Breadth-first over the logical tree, so the header checkbox, two levels down, is found
		/// before any child item's checkbox, which sits deeper. Returns null when there is none.
		/// </summary>
		private CheckBox GetCheckBox(ItemsControl ic)
		{
			Queue<DependencyObject> itemsQueue = new Queue<DependencyObject>();
			itemsQueue.Enqueue(ic);
			while (itemsQueue.Count > 0)
			{
				foreach (DependencyObject curObject in LogicalTreeHelper.GetChildren(itemsQueue.Dequeue()))
				{
					if (curObject is CheckBox)
					{
						return curObject as CheckBox;
					}
					itemsQueue.Enqueue(curObject);
				}
			}
			return null;
		}

		/// <summary>
		/// Climbs Parent links from the checkbox until it reaches the enclosing ItemsControl,
		/// normally the TreeViewItem that owns the header.
		/// </summary>
		private ItemsControl GetItemsControl(CheckBox chB)
		{
			DependencyObject curObject = chB.Parent;
			while (!(curObject is ItemsControl))
			{
				curObject = (curObject as FrameworkElement).Parent;
			}
			return curObject as ItemsControl;
		}

		/// <summary>
		/// A disabled checkbox keeps its value, which keeps the current channel's locked tick
		/// intact.
		/// </summary>
		private void SetItemChecked(ItemsControl ic, bool? isChecked)
		{
			CheckBox chB = GetCheckBox(ic);
			if (chB.IsEnabled)
			{
				chB.IsChecked = isChecked;
			}
		}

		private void SetItemEnabled(ItemsControl ic, bool isEnabled)
		{
			CheckBox chB = GetCheckBox(ic);
			chB.IsEnabled = isEnabled;
		}

		/// <summary>
		/// Null when there is no checkbox; a disabled checkbox reads as false regardless of its
		/// tick.
		/// </summary>
		private bool? GetItemChecked(ItemsControl ic)
		{
			CheckBox chB = GetCheckBox(ic);
			if (chB == null)
			{
				return null;
			}
			return chB.IsEnabled ? chB.IsChecked : false;
		}

		/// <summary>
		/// An item without a checkbox counts as disabled.
		/// </summary>
		private bool GetItemEnabled(ItemsControl ic)
		{
			CheckBox chB = GetCheckBox(ic);
			if (chB == null)
			{
				return false;
			}
			return chB.IsEnabled;
		}

		#endregion поля

		/// <summary>
		/// These go through RefreshAllCheckBoxes, so the current channel stays ticked and
		/// ChannelStateChanged is raised for every channel.
		/// </summary>
		private void ClearAll_Click(object sender, RoutedEventArgs e)
		{
			RefreshAllCheckBoxes(g => false);
		}

		private void FillAll_Click(object sender, RoutedEventArgs e)
		{
			RefreshAllCheckBoxes(g => true);
		}

		/// <summary>
		/// Updates the selection fields and raises CurrentItemChanged.
		/// </summary>
		private void tvChannels_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			// Clearing the selection resets all four fields without raising CurrentItemChanged.
			if (e.NewValue == null)
			{
				isSecChannelSelected = null;
				currentItemIsChecked = null;
				currentItemId = Guid.Empty;
				currentItem = null;
			}
			else
			{
				TreeViewItem tvItem = (TreeViewItem)e.NewValue;
				currentItem = tvItem;
				// An item whose DataContext is neither type sets the flag to false but keeps the
				// previous id and checked state.
				if (tvItem.DataContext is SecChannel)
				{
					isSecChannelSelected = true;
					currentItemIsChecked = GetItemChecked(tvItem);
					currentItemId = (tvItem.DataContext as SecChannel).Id;
				}
				else
				{
					isSecChannelSelected = false;
				}

				if (tvItem.DataContext is SecObject)
				{
					currentItemIsChecked = GetItemChecked(tvItem);
					currentItemId = (tvItem.DataContext as SecObject).Id;
				}

				OnCurrentItemChanged();
			}
		}

		private void ExpandAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (TreeViewItem item in tvChannels.Items)
			{
				GUIcommon.ApplyActionToAllTreeHierarchy(item, (itm) => itm.IsExpanded = true);
			}
		}

		private void CollapseAll_Click(object sender, RoutedEventArgs e)
		{
			foreach (TreeViewItem item in tvChannels.Items)
			{
				GUIcommon.ApplyActionToAllTreeHierarchy(item, (itm) => itm.IsExpanded = false);
			}
		}

		/// <summary>
		/// Act only on the branch under the item last pressed, which PreviewMouseDown recorded.
		/// </summary>
		private void miCollapseAll_Click(object sender, RoutedEventArgs e)
		{
			GUIcommon.ApplyActionToAllTreeHierarchy(curClickedItem as TreeViewItem, (itm) => itm.IsExpanded = false);
		}

		private void miExpandAll_Click(object sender, RoutedEventArgs e)
		{
			GUIcommon.ApplyActionToAllTreeHierarchy(curClickedItem as TreeViewItem, (itm) => itm.IsExpanded = true);
		}

		private void sbChannelSearch_TextChangedDelayed(object sender, EventArgs e)
		{
			// Matching ignores case because both the filter and the names are lowercased; groups
			// are stacked for a bottom-up visibility pass.
			string filterString = sbChannelSearch.Text.ToLower();
			Queue<ItemsControl> itemsQueue = new Queue<ItemsControl>();
			Stack<ItemsControl> itemsStack = new Stack<ItemsControl>();
			itemsQueue.Enqueue(tvChannels);
			while (itemsQueue.Count > 0)
			{
				foreach (ItemsControl currentItem in itemsQueue.Dequeue().Items)
				{
					if (currentItem.DataContext is SecObject)
					{
						itemsQueue.Enqueue(currentItem);
						itemsStack.Push(currentItem);
					}
					else if (currentItem.DataContext is SecChannel)
					{
						SecChannel ch = currentItem.DataContext as SecChannel;
						// An empty filter shows every channel; otherwise the name must contain the
						// filter, e.g. "gate" matches "Gate 1" but not "Lobby".
						bool isMatched = string.IsNullOrEmpty(filterString) || ch.Name.ToLower().Contains(filterString);
						currentItem.Visibility = isMatched ? Visibility.Visible : Visibility.Collapsed;
					}
				}
			}
			// Deepest groups are popped first, so a parent sees its child groups' final
			// visibility. A group stays visible if any child is visible; example: a group holding
			// only "Lobby" is collapsed under "gate", while its parent stays visible if it holds
			// "Gate 1".
			while (itemsStack.Count > 0)
			{
				ItemsControl crItem = itemsStack.Pop();
				bool foundChild = false;
				// With an empty filter every group is shown again, overriding earlier filtering.
				if (string.IsNullOrEmpty(filterString))
				{
					foundChild = true;
				}
				else
				{
					foreach (ItemsControl child in crItem.Items)
					{
						if (child.Visibility == Visibility.Visible)
						{
							foundChild = true;
							break;
						}
					}
				}
				crItem.Visibility = foundChild ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		/// <summary>
		/// Clears keyboard focus from any element inside the control, for example the search box.
		/// </summary>
		private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Keyboard.ClearFocus();
		}
	}
}
