using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GUISDK
{
    public static class VisualExtensions
    {
        public static T FindAncestor<T>(this DependencyObject current) where T : DependencyObject
        {
            while (current != null)
            {
                if (current is T found)
                    return found;

                current = current is Visual || current is Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// Все потомки элемента в визуальном дереве, имеющие тип <typeparamref name="T"/>.
        /// </summary>
        public static IEnumerable<T> FindChildrenOfType<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null || !(parent is Visual || parent is Visual3D))
                yield break;

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                    yield return found;

                foreach (T descendant in child.FindChildrenOfType<T>())
                    yield return descendant;
            }
        }

        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            return parent.FindChildrenOfType<T>().FirstOrDefault();
        }
    }
}
