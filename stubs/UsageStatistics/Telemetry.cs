// Stand-in for the telemetry sent to the maker: nothing is sent; each event is written to the
// client's log (the trace listeners the client's logger writes to).

namespace Gardalor
{
    public static class Telemetry
    {
        public static void Event(string eventName)
        {
            UsageLog.Write("Telemetry", eventName);
        }

        public static void TrackEvent(string eventName)
        {
            Event(eventName);
        }

        public static void TrackEvent(string eventName, string value)
        {
            Event($"{eventName}: {value}");
        }

        public static class Events
        {
            public static class Slides
            {
                public const string NextButton = "Slides.NextButton";
                public const string PreviuosButton = "Slides.PreviousButton";
                public const string LastSlide = "Slides.LastSlide";
                public const string CloseSlidewindow = "Slides.CloseSlideWindow";
                public const string SlideDisableYes = "Slides.SlideDisableYes";
            }
        }
    }
}
