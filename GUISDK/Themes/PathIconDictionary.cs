using System.Windows;

namespace GUISDK.Themes
{
    public static class PathIconDictionary
    {
        public static DataTemplate GetTemplateByName(string name)
        {
            return Application.Current?.TryFindResource(name) as DataTemplate;
        }
    }
}
