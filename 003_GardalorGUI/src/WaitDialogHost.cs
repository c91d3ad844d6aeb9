/*
 * Wait dialog colour styles and a host interface that takes status text and progress updates.
 */
namespace Gardalor.GUI
{
  public enum WaitDialogStyle
  {
    Black,
    White
  }


  public interface WaitDialogHost
  {
    void SetStatusText(string statusText);

    void SetProgress(int progressValue);
  }
}
