/*
 * Holds drawn plan visuals as children of one WPF element and decodes stored image bytes into
 * bitmaps for plans. Visuals added to the holder go both into its list and into the visual tree.
 * The count and index overrides expose that list to WPF for rendering.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;


using System.IO;

namespace Gardalor.GUI
{
    public class PlanViewVisualsHolder : UIElement
    {
        private readonly List<Visual> _visuals = new List<Visual>();

        /// <summary>
        /// WPF reads this count and GetVisualChild to enumerate children, so both must stay
        /// consistent with the list.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }
        public void AddVisual(Visual visual)
        {
            _visuals.Add(visual);

            AddVisualChild(visual);
        }

        public void ClearVisuals()
        {
            // Each visual is detached from the visual tree before the list is emptied; otherwise
            // it would stay parented to this element.
            foreach (Visual visual in _visuals)
            {
                RemoveVisualChild(visual);
            }
            _visuals.Clear();
        }
    }

    public class PlansGUIProcessor
    {
        public static BitmapImage ArrayToImage(byte[] binaryImage)
        {
            var image = new BitmapImage();
            image.BeginInit();
            // The decoder reads the bytes through a memory stream and picks the image format from
            // the data itself.
            image.StreamSource = new MemoryStream(binaryImage);
            image.EndInit();
            return image;
        }
    }
}
