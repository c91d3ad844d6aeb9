using System.Windows.Controls;

namespace GUISDK
{
    /// <summary>
    /// Горизонтальная лента, листаемая кнопками на ширину видимой части.
    /// </summary>
    public class SlideableScrollViewer : ScrollViewer
    {
        public SlideableScrollViewer()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        public void ScrollToHorizontal(bool toRight)
        {
            var offset = HorizontalOffset + (toRight ? ViewportWidth : -ViewportWidth);
            ScrollToHorizontalOffset(offset < 0 ? 0 : offset);
        }

        public void ScrollToLeftEnd()
        {
            ScrollToHorizontalOffset(0);
        }
    }
}
