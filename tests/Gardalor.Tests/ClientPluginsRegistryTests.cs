using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.GUI;
using Xunit;

namespace Gardalor.Tests
{
    public class ClientPluginsRegistryTests
    {
        [System.Runtime.InteropServices.Guid("6f1d7a52-3b8e-4c0a-9d51-2e7b0c4a9f11")]
        public class TestMenuItem : IClientPluginMenuItem
        {
            public static readonly Guid AttachedAnalyst = Guid.Parse("b5f0f7d2-8d3c-4c55-a8b0-5d1c7f0e2a64");

            public string Name => "Test";

            public IEnumerable<Guid> AttachedPluginIds => new[] { AttachedAnalyst };

            public bool HasActivePlugins(IPluginClientToolSet pluginClientToolSet) => true;

            public void ShowWindow(IPluginClientToolSet pluginClientToolSet)
            {
            }
        }

        [Fact]
        public void MenuItemsAreLoadedFromThePluginsFolderOnly()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Empty(new ClientPluginsRegistry(folder).MenuItems);

                File.Copy(typeof(TestMenuItem).Assembly.Location, Path.Combine(folder, "TestPlugin.dll"));
                var item = new ClientPluginsRegistry(folder).MenuItems.Single();

                Assert.Equal(typeof(TestMenuItem).GUID, item.Key);
                Assert.Equal(typeof(TestMenuItem).FullName, item.Value.MenuItemType.FullName);
                Assert.Equal(new[] { TestMenuItem.AttachedAnalyst }, item.Value.AttachedPluginIds);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }
    }
}
