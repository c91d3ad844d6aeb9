/*
 * Picks the WPF render mode for the whole process from video card driver checks. If any card is
 * reported with an unsupported driver version, rendering falls back to software; otherwise the
 * default hardware-capable mode is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;

namespace Gardalor.GUI
{
    public class RenderModeSwitcher
    {
        private readonly IVideoCardsInfoProvider _videoCardsInfoProvider;

        public RenderModeSwitcher(IVideoCardsInfoProvider videoCardsInfoProvider)
        {
            _videoCardsInfoProvider = videoCardsInfoProvider; 
        }
        
        /// <summary>
        /// Each read calls the provider again, so the list is never cached here.
        /// </summary>
        protected List<String> VideoCardsNamesWithIncorrectVersionDriver => _videoCardsInfoProvider.GetVideoCardsNamesWithIncorrectVersionDriver();

        public virtual void ChangeRenderModeIfNeeded()
        {
            // Even one listed card forces software rendering, and an empty list keeps the default.
            ChangeProcessRenderMode(VideoCardsNamesWithIncorrectVersionDriver.Any());
        }

        protected void ChangeProcessRenderMode(bool isRenderModeSoftware)
        {
            if (isRenderModeSoftware)
            {
                Logger.GetLogger().LogInfo($"Render mode is {nameof(RenderMode.SoftwareOnly)}");
                // ProcessRenderMode is process-wide, so this affects every window in the
                // application.
                RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                return;
            }

            Logger.GetLogger().LogInfo($"Render mode is {nameof(RenderMode.Default)}");
            RenderOptions.ProcessRenderMode = RenderMode.Default;
        }
    }
}
