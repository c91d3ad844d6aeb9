/*
 * Turns one channel's record fragments into WPF rectangles laid out across a pixel width that
 * spans minTime to maxTime. MakeFragmentRectangles groups the fragments by type and passes each
 * group to GetFragmentRectangles, which clips, scales and merges nearby fragments. Reduced types
 * get hatch brushes held in a static cache that every call shares, and each non-regular group gets
 * a black border line.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Gardalor.NewArchive;
using Orientation = System.Windows.Controls.Orientation;
using GUISDK.Themes;

namespace Gardalor.GUI
{
	public class UiElementConstructor
	{
		/// <summary>
		/// The merge threshold is width * 0.007 * 0.4 = width * 0.0028 pixels, capped at 7; a
		/// 1000-pixel timeline gives 2.8.
		/// </summary>
		private const double FragmetsUnionParametr = 0.4;
        private const double FragmetsUnionNormKoef = 0.007;

        /// <summary>
        /// Keyed by fill brush plus hatch scale, so repeat requests reuse the stored VisualBrush.
        /// </summary>
        private static readonly ConcurrentDictionary<HatchBrushParameters, VisualBrush> CachedHatchBrushes = new ConcurrentDictionary<HatchBrushParameters, VisualBrush>();

		internal static IList<Rectangle> MakeFragmentRectangles(DateTime minTime, DateTime maxTime, int placeIndex, FragmentChannel fragmentChannel, double width, IList<int> selectedPlaceIndexes, bool isAdditionalFragments = false)
		{
			List<Rectangle> rectangles = new List<Rectangle>();
			var fragmentsByType = fragmentChannel.FragmentsList.GroupBy(fragment => fragment.FragmentType).ToList();
			// Negating CompareTo puts the groups in descending FragmentType order.
			fragmentsByType.Sort((firstGroup, secondGroup) => -firstGroup.Key.CompareTo(secondGroup.Key));
			List<Rectangle> borderRectangles = new List<Rectangle>();
			foreach (var fragmentsGroup in fragmentsByType)
			{
				var fragmentsGroupRectangles = GetFragmentRectangles(minTime, maxTime, placeIndex, fragmentChannel, width, selectedPlaceIndexes, fragmentsGroup, isAdditionalFragments);
				// Non-empty groups other than regular records get a 1-pixel line at their last
				// rectangle's right edge. Border lines are appended after every fill.
				if (fragmentsGroupRectangles.Any() && fragmentsGroup.Key != FragmentTypes.RegularRecords)
				{
					var lastGroupRectangle = fragmentsGroupRectangles.Last();
					var borderRectangle = ConstructVerticalRectangle(new Thickness(lastGroupRectangle.Margin.Left + lastGroupRectangle.Width, lastGroupRectangle.Margin.Top,
																				   lastGroupRectangle.Margin.Right, lastGroupRectangle.Margin.Bottom));
                    borderRectangles.Add(borderRectangle);
                }
				rectangles.AddRange(fragmentsGroupRectangles);
			}
			rectangles.AddRange(borderRectangles);
			return rectangles;
		}

		private static IList<Rectangle> GetFragmentRectangles(DateTime minTime, DateTime maxTime, int placeIndex, FragmentChannel fragmentChannel, double width, IList<int> selectedPlaceIndexes, IEnumerable<RecordFragment> fragments, bool isBackgroundTransparent)
		{
			var fragmentArray = fragments.ToList();
			fragmentArray.Sort();
			var rectangles = new List<Rectangle>();
			Rectangle previousRect = null;

			// A selected place uses the channel fill; otherwise the fill is gray, or transparent
			// for additional fragments.
			var fragmentBrush = selectedPlaceIndexes.Contains(placeIndex) ? fragmentChannel.Fill : (!isBackgroundTransparent ? StyleDictionary.GrayBrush : Brushes.Transparent);

			var unionParametr = Math.Min(7, width * FragmetsUnionNormKoef * FragmetsUnionParametr);

			foreach (var fragment in fragmentArray)
			{
				var fragmentMinTime = fragment.FromTimeUtc;
				var fragmentMaxTime = fragment.ToTimeUtc;
				// Skips fragments wholly outside the window or with start after end; the rest are
				// clipped to the window below.
				if (fragmentMinTime > maxTime || fragmentMaxTime < minTime || fragmentMinTime > fragmentMaxTime ||
					fragmentMaxTime < minTime || fragmentMinTime > maxTime || fragmentMinTime > fragmentMaxTime) continue;

				var t1 = fragmentMinTime;
				var t2 = fragmentMaxTime;

				if (t1 < minTime) t1 = minTime;
				if (t2 > maxTime) t2 = maxTime;

				if (rectangles.Count > 0) previousRect = rectangles[rectangles.Count - 1];
				// Each fragment's share of the window is scaled to the pixel width. For width 1000
				// over 10 days, days 2 to 4.5 give left 200 and width 250, and a one-minute
				// fragment rounds up to 1.
				var elementWidth = Math.Ceiling(width * ((t2 - t1).TotalDays / (maxTime - minTime).TotalDays));
				elementWidth = Math.Max(elementWidth, 1);
				double elementLeft = width * (t1 - minTime).TotalDays / (maxTime - minTime).TotalDays;

				if (elementLeft < 0) continue;

				// With previous left 100, width 50 and threshold 2.8, a new left of 152 merges
				// because 152 <= 152.8. The width becomes 152 + 10 - 100 = 62 when the new width
				// is 10, and Math.Max stops it from shrinking.
				if (previousRect != null && previousRect.Margin.Left + previousRect.Width + unionParametr >= elementLeft &&
					previousRect.Margin.Left <= elementLeft)
				{
					double newWidth = elementLeft + elementWidth - previousRect.Margin.Left;
					previousRect.Width = Math.Max(newWidth, previousRect.Width);
					continue;
				}

				var brush = GetBrushForFragmentType(fragment.FragmentType, fragmentBrush);

				var element = ConstructFragmentRectangle(elementWidth, elementLeft, brush);

				rectangles.Add(element);

			}
			return rectangles;
		}

		private static Rectangle ConstructVerticalRectangle(Thickness margin)
		{
			return new Rectangle
			{
				Width = 1,
				Margin = margin,
				Fill = Brushes.Black,
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Left,
				IsHitTestVisible = false,
				Opacity = 1,
				SnapsToDevicePixels = true
			};
		}

		/// <summary>
		/// Reduced records get 15-pixel hatch tiles and extra-reduced get 30-pixel tiles; every
		/// other type keeps the plain brush.
		/// </summary>
		private static Brush GetBrushForFragmentType(FragmentTypes fragmentType, Brush fragmentBrush)
		{
			switch (fragmentType)
			{
				case FragmentTypes.RegularRecords:
					return fragmentBrush;
				case FragmentTypes.ReducedRecords:
					return GetOrCreateHatchBrush(fragmentBrush, 1.0);
				case FragmentTypes.ExtraReducedRecords:
					return GetOrCreateHatchBrush(fragmentBrush, 2.0);
			}
			return fragmentBrush;
		}


		private static Rectangle ConstructFragmentRectangle(double width, double left, Brush fragmentBrush)
		{
			return new Rectangle
			{
				Width = width,
				Margin = new Thickness(left, 0, 0, 0),
				Fill = fragmentBrush,
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Left,
				IsHitTestVisible = false,
				Opacity = 1
			};
		}
		private static VisualBrush GetOrCreateHatchBrush(Brush solidColorBrush, double hatchScale)
		{
			var brushParameters = new HatchBrushParameters(solidColorBrush, hatchScale);
			VisualBrush brush;
			if (CachedHatchBrushes.TryGetValue(brushParameters, out brush))
			{
				return brush;
			}

			brush = CreateHatchBrush(solidColorBrush, hatchScale);

			// If another caller stored this key first, TryAdd keeps that entry and this call
			// returns its own new brush.
			CachedHatchBrushes.TryAdd(brushParameters, brush);

			return brush;
		}

		private static VisualBrush CreateHatchBrush(Brush solidColorBrush, double hatchScale)
		{
			var tileWidth = (int)(15 * hatchScale);
			var tileHeight = (int)(15 * hatchScale);

			var hatch = new Canvas();

			hatch.Children.Add(new Rectangle
			{
				Fill = solidColorBrush,
				Width = tileWidth,
				Height = tileHeight
			});

			var hatchLine = new Path { Stroke = Brushes.Black, StrokeThickness = 0.5 };

			// A 15-pixel tile gives "M 0 15l 15-15", a diagonal from the bottom-left corner to the
			// top-right.
			var geomPathStr = string.Format("M 0 {0}l {0}-{0}", tileWidth);
			var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry));
			hatchLine.Data = (Geometry)converter.ConvertFrom(geomPathStr);

			hatch.Children.Add(hatchLine);

			// Viewport and Viewbox are both the tile size in absolute units, so tiles are drawn
			// unscaled and the diagonals join into stripes.
			return new VisualBrush
			{
				TileMode = TileMode.Tile,
				Viewport = new Rect(0, 0, tileWidth, tileHeight),
				ViewportUnits = BrushMappingMode.Absolute,
				Viewbox = new Rect(0, 0, tileWidth, tileHeight),
				ViewboxUnits = BrushMappingMode.Absolute,
				Visual = hatch
			};
		}
	}
}
