using System;

namespace Gardalor.NewArchive
{
    public class RecordFragment
    {
        public RecordFragment(DateTime fromTimeUtc, DateTime toTimeUtc, FragmentTypes fragmentType)
        {
            FromTimeUtc = fromTimeUtc;
            ToTimeUtc = toTimeUtc;
            FragmentType = fragmentType;
        }

        public DateTime FromTimeUtc { get; }

        public DateTime ToTimeUtc { get; }

        public FragmentTypes FragmentType { get; }
    }
}
