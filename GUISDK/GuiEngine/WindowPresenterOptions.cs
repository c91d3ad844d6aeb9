namespace GUISDK.GuiEngine
{
    public class WindowPresenterOptions
    {
        public WindowPresenterOptions(bool isModeless, WindowBottomButtons bottomButtons,
            WindowPresenterColorScheme colorScheme, bool useSizingGripperCursor)
        {
            IsModeless = isModeless;
            BottomButtons = bottomButtons;
            ColorScheme = colorScheme;
            UseSizingGripperCursor = useSizingGripperCursor;
        }

        public bool IsModeless { get; }

        public WindowBottomButtons BottomButtons { get; }

        public WindowPresenterColorScheme ColorScheme { get; }

        public bool UseSizingGripperCursor { get; }
    }
}
