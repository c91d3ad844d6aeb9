/*
 * Menu action behavior that asks its place finder for the place index on each call and holds no
 * index itself.
 */
using System;

namespace Gardalor.GUI
{
	public class GridMenuActionBehavior : IMenuActionBehavior
	{
		private readonly IPlaceFinder _placeFinder;

		public int GetPlaceIndex()
		{
			return _placeFinder.GetPlaceIndex();
		}

		public GridMenuActionBehavior(IPlaceFinder placeFinder)
		{
			_placeFinder = placeFinder;

			// The field is set first, but a null still throws, so no instance exists without a
			// finder.
			if (_placeFinder == null)
			{
				throw new ArgumentNullException("placeFinder");
			}
		}
	}
}
