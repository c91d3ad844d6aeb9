/*
 * Tool panel button that offers a panel of plugin module buttons. It is visible only when at least
 * one plugin menu item is tied to an analyst or event processor attached to a configured channel.
 * Initialize matches the menu items against the channel configuration, creates and initializes
 * each matching ClientMenuItem, and builds the panel. TryGetContentInternal hands out that panel
 * and retries initialization from the stored menu items when no panel exists. A module button
 * click raises ModuleSelected and then calls the module's own click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

using GUISDK;
using GUISDK.SidePanel;
using GUISDK.Themes;
using GUIcommon.PluginDLL;

namespace Gardalor.GUI
{
    internal class ModulesPanelButton : ToolPanelButton
    {
        /// <summary>
        /// Menu items from the last Initialize, kept so that a content request can rebuild the
        /// panel.
        /// </summary>
        private Dictionary<Guid, PluginLoader.MenuItemInfo> _data;

        private ClientConfigsProvider _clientConfigsProvider;

        private ModulesPanel _modulesPanel;
        private readonly List<ClientMenuItem> _modules;

        public event Action ModuleSelected;

        public override bool CanUnselect
        {
            get { return true; }
        }

        protected override bool PlaceContentAboutButton
        {
            get { return true; }
        }

        public ModulesPanelButton(ClientConfigsProvider clientConfigsProvider)
            : base(Localization.Strings.GUI.ToolPanel.Modules, PathIconDictionary.GetTemplateByName("Plugins32Px"))
        {
            _clientConfigsProvider = clientConfigsProvider;
            _modules = new List<ClientMenuItem>();
        }

        public override void Dispose()
        {
            _clientConfigsProvider = null;
            ModuleSelected = null;
            // Each module is disposed in its own try block, so a failing module is logged and the
            // rest are still disposed before the base.
            foreach (var item in _modules)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception e)
                {
                    Logger.LogError(e, string.Format("ошибка при диспоузе модуля {0}", item.Name));
                }
            }
            base.Dispose();
        }

        internal void Initialize(Dictionary<Guid, PluginLoader.MenuItemInfo> menuItems)
        {
            // The button starts hidden and becomes visible only once at least one module button
            // was built. With none, _modulesPanel stays null.
            Visibility = Visibility.Collapsed;
            _data = menuItems;
            var moduleButtons = GetModuleButtons(menuItems);

            if (moduleButtons.Length < 1)
            {
                return;
            }
            Visibility = Visibility.Visible;
            // NaN width and height mean automatic sizing in WPF, so the panel takes its size from
            // its buttons.
            _modulesPanel = new ModulesPanel(moduleButtons)
            {
                VerticalAlignment = VerticalAlignment.Top,
                Width = Double.NaN,
                Height = Double.NaN,
            };
        }

        protected override IUndockableContent TryGetContentInternal()
        {
            if (ContentInstance != null)
            {
                return ContentInstance;
            }

            // With no panel yet, initialization is rerun from the stored menu items. If nothing
            // matches, null is returned and there is no content.
            if (_modulesPanel == null)
            {
                Initialize(_data);
            }
            return _modulesPanel;
        }

        private ISidePanelButton[] GetModuleButtons(Dictionary<Guid, PluginLoader.MenuItemInfo> menuItems)
        {
            var items = new List<ISidePanelButton>();
            var attachedModulesIds = new List<Guid>();

            // The first pass collects the ids of analysts and event processors attached to any
            // channel; the Contains checks keep each id only once.
            var secChannels = _clientConfigsProvider.GetSecChannels();

            foreach (var secChannel in secChannels)
            {
                foreach (var analystId in secChannel.AttachedAnalysts)
                {
                    if (!attachedModulesIds.Contains(analystId))
                    {
                        attachedModulesIds.Add(analystId);
                    }
                }

                foreach (var processorId in secChannel.AttachedEventProcessors)
                {
                    if (!attachedModulesIds.Contains(processorId))
                    {
                        attachedModulesIds.Add(processorId);
                    }
                }
            }

            foreach (var menuItem in menuItems.Values)
            {
                try
                {
                    var needCreate = false;
                    // A menu item is created only if at least one of its attached module ids is in
                    // that set, and items with a null or empty list are skipped. For example, with
                    // channels attaching analyst A and processor B, an item listing C and B is
                    // created, while one listing only C is not.
                    if (menuItem.AttachedModuleIds != null && menuItem.AttachedModuleIds.Count != 0)
                    {
                        foreach (var channelGuid in menuItem.AttachedModuleIds)
                        {
                            if (attachedModulesIds.Contains(channelGuid))
                            {
                                needCreate = true;
                                break;
                            }
                        }
                    }
                    if (needCreate)
                    {
                        // The module is recorded for disposal before its button is built, so it is
                        // still disposed later even if wiring its button fails.
                        var menuItemInst = Activator.CreateInstance(menuItem.MenuItemType) as ClientMenuItem;
                        menuItemInst.Initialize(PluginToolSet.Instance);
                        _modules.Add(menuItemInst);

                        var buttonInstance = new ToolPanelButton(menuItemInst.Name);
                        // The button's enabled state follows the module's IsEnabled one way.
                        var enabledBind = new Binding
                        {
                            Source = menuItemInst,
                            Mode = BindingMode.OneWay,
                            Path = new PropertyPath("IsEnabled")
                        };
                        buttonInstance.SetBinding(IsEnabledProperty, enabledBind);
                        
                        // ModuleSelected is raised before the module handles the click.
                        buttonInstance.SelectedByUser += () =>
                        {
                            RaiseModuleSelected();
                            menuItemInst.OnClicked();
                        };
                        items.Add(buttonInstance);
                    }
                }
                catch (Exception e)
                {
                    // A failure while creating or wiring one item is logged, and only that item is
                    // left out.
                    Logger.LogError(e, string.Empty);
                }
            }
            return items.ToArray();
        }

        private void RaiseModuleSelected()
        {
            var modSelHandler = ModuleSelected;
            if (modSelHandler != null)

            {
                modSelHandler();
            }
        }
    }
}
