/*
 * Lets the panel logo open the About window.
 */
namespace Gardalor.GUI
{
    public interface IPanelLogoExternalData
    {
        void ShowAboutWindow();
    }
}
