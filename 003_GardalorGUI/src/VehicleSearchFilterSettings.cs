/*
 * Stateless vehicle settings: always active and ready, and equal to any other instance of this
 * type.
 */
using Gardalor.Search;

namespace Gardalor.GUI
{
	class VehicleSearchFilterSettings : SearchFilterSettingsBase
	{
		public override bool NotEquals(SearchFilterSettingsBase otherSettings) => !(otherSettings is VehicleSearchFilterSettings);

		public override bool IsActive => true;
		public override bool IsReady => true;
	}
}
