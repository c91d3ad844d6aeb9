/*
 * Tool-panel button that builds one ExitPanel from its external data in the constructor. It offers
 * that panel as its content, counts its visible buttons, and passes tool-panel size changes on to
 * it.
 */
using Gardalor.GUI.Common;

namespace Gardalor.GUI
{
    class ExitPanelButton : ToolPanelButton
    {
        private IToolPanelExternalData _externalData;
        
        public ExitPanelButton(IToolPanelExternalData externalData)
            : base(Localization.Strings.GUI.ToolPanel.Exit, "Exit")
        {
            _externalData = externalData;
            Panel = new ExitPanel(_externalData);

            ToolPanelSizeChanged += OnToolPanelSizeChanged;
            PlaceContentAboutButton = true;
        }

        public override bool CanUnselect
        {
            get { return true; }
        }

        public ExitPanel Panel { get; private set; }

        public override void Dispose()
        {
            _externalData = null;
            base.Dispose();
        }

        protected override int GetSidePanelButtonsCount()
        {
            // Counts only visible buttons, so buttons collapsed by the external data flags are
            // left out.
            return Panel.Panel.GetVisibleButtonsCount();
        }

        protected override IUndockableContent TryGetContentInternal()
        {
            // The base call runs first; the ContentInstance it leaves is returned when set,
            // otherwise the panel made in the constructor.
            base.TryGetContentInternal();
            if (ContentInstance != null)
                return ContentInstance;
            return Panel;
        }

        private void OnToolPanelSizeChanged(object o, ToolPanelSizeChangedEventArgs toolPanelSizeChangedEventArgs)
        {
            var minimized = toolPanelSizeChangedEventArgs.IsMinimized;
            // Passes the minimized state straight to every button in the panel.
            Panel.UpdateSize(minimized);
        }
    }
}
