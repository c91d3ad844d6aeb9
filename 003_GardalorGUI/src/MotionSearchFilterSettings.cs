/*
 * Stateless motion settings: always active and ready, and equal to any other instance of this
 * type.
 */
using Gardalor.Search;

namespace Gardalor.GUI
{
	class MotionSearchFilterSettings : SearchFilterSettingsBase
	{
		public override bool NotEquals(SearchFilterSettingsBase otherSettings) => !(otherSettings is MotionSearchFilterSettings);

		public override bool IsActive => true;
		public override bool IsReady => true;
	}
}
