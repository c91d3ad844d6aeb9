using Gardalor.Search;

namespace Gardalor.GUI
{
    class MiscSearchFilterSettings : SearchFilterSettingsBase
    {
        public bool SearchDanger { get; set; }

        public bool SearchBags { get; set; }

        public bool SearchAnimals { get; set; }

        public override bool NotEquals(SearchFilterSettingsBase otherSettings)
        {
            var other = otherSettings as MiscSearchFilterSettings;
            return other == null || other.SearchDanger != SearchDanger || other.SearchBags != SearchBags || other.SearchAnimals != SearchAnimals;
        }

        public override bool IsActive => SearchDanger || SearchBags || SearchAnimals;

        public override bool IsReady => IsActive;
    }
}
