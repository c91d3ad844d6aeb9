using System;
using System.IO;
using System.Linq;
using GUIcommon.PluginDLL;
using Xunit;

[assembly: System.Runtime.InteropServices.Guid("3c2e9a41-7d0b-4f6e-a1c8-95b2d7e04f36")]

namespace Gardalor.Tests
{
    public class PluginLoaderTests
    {
        public class TestModuleMenuItem : ClientMenuItem
        {
            public override string Name => "Test module";

            public override void Initialize(IPluginToolSet toolSet)
            {
            }

            public override void OnClicked()
            {
            }

            public override void Dispose()
            {
            }
        }

        [Fact]
        public void ModuleMenuItemsAreLoadedFromThePluginFolderAttachedToTheirLibrarysModule()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Empty(new PluginLoader(folder).MenuItems);

                File.Copy(typeof(TestModuleMenuItem).Assembly.Location, Path.Combine(folder, "TestModule.dll"));
                var item = new PluginLoader(folder).MenuItems.Single();

                Assert.Equal(typeof(TestModuleMenuItem).FullName, item.Value.MenuItemType.FullName);
                Assert.Equal(new[] { new Guid("3c2e9a41-7d0b-4f6e-a1c8-95b2d7e04f36") }, item.Value.AttachedModuleIds);
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }
    }
}
