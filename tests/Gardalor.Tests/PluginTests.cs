using System.IO;
using Gardalor.Config;
using Xunit;

namespace Gardalor.Tests
{
    public class PluginTests
    {
        [Fact]
        public void PluginDependenceIsReadFromItsFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<PluginDependence><DependenceFilename>native.dll</DependenceFilename></PluginDependence>");
                Assert.Equal("native.dll", PluginDependence.Deserialize(file).DependenceFilename);

                File.WriteAllText(file, "<Other />");
                Assert.Null(PluginDependence.Deserialize(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
