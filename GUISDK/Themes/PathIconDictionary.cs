using System.Windows;
using System.Windows.Media;

namespace GUISDK.Themes
{
    public static class PathIconDictionary
    {
        public static DataTemplate GetTemplateByName(string name)
        {
            return Application.Current?.TryFindResource(name) as DataTemplate;
        }

        public static PathGeometry GetGeometryByName(string name)
        {
            return Application.Current?.TryFindResource(name) as PathGeometry;
        }
    }
}
