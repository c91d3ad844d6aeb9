using System.Windows;
using Xunit;

namespace Gardalor.Tests
{
    public class RectExtensionsTests
    {
        [Fact]
        public void OverlappingRectsBecomeTheirBounds()
        {
            var rects = new[]
            {
                new Rect(0, 0, 0.2, 0.2),
                new Rect(0.6, 0.6, 0.1, 0.1),
                new Rect(0.1, 0.1, 0.2, 0.2),
                new Rect(0.25, 0.25, 0.1, 0.1)
            };

            Assert.Equal(new[] { new Rect(0, 0, 0.35, 0.35), new Rect(0.6, 0.6, 0.1, 0.1) }, rects.CombineOverlaped());
        }

        [Fact]
        public void SeparateRectsStayAndNoneGivesNone()
        {
            var rects = new[] { new Rect(0, 0, 0.1, 0.1), new Rect(0.5, 0.5, 0.1, 0.1) };

            Assert.Equal(rects, rects.CombineOverlaped());
            Assert.Empty(new Rect[0].CombineOverlaped());
            Assert.Null(((Rect[])null).CombineOverlaped());
        }
    }
}
