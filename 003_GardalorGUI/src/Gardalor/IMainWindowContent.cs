namespace Gardalor
{
  using System.Windows;

  [ System.Flags ]
  public enum ClientCloseOptions
  {
    None = 0,
    /// <summary>
    /// Close client whitout warnings, ignore errors
    /// </summary>
    ForceNoChecks = 1,
    /// <summary>
    /// Don't show MultimonitorForm
    /// </summary>
    Multimonitor  = 2,
    /// <summary>
    /// Call GarbageCollection and conditionally call Application.Exit()
    /// </summary>
    GarbageCollectionAndExit = 8,
    /// <summary>
    /// Save current session (open windows)
    /// Used during application restarting.
    /// </summary>
    SaveSession = 4
  }

  public enum ClientCloseReason
  {
    None,
    UserWanted,
    LimitExceed,
    Shutdown,
    Error,
    CloseCorrect,
    ConfigChanged,
    Relogin
  }

  public delegate void ClientWindowCloseDelegate( object sender, bool isRelogin );

  public interface IMainWindowContent
  {
    event ClientWindowCloseDelegate CloseEvent;

    void ConnectEventHadlers( Window hostWindow );
    void ReleaseEventHandlers( Window hostWindow );
  }
}
