/*
 * Builds authentication services that all share one lazily created and initialized history
 * controller.
 */
namespace Gardalor.GUI.Authentication
{
  using System;
  using System.Threading;

  public static class AuthenticationServiceFactory
  {
    /// <summary>
    /// PublicationOnly lets racing threads each run CreateHistoryController, but only the first
    /// result is kept and returned by every later Value.
    /// </summary>
    private static readonly Lazy<AuthHistoryController> AuthHistoryController = new Lazy<AuthHistoryController>(CreateHistoryController, LazyThreadSafetyMode.PublicationOnly);
    

    public static IAuthenticationService Create()
    {
      return new AuthenticationService(AuthHistoryController.Value);
    }

    private static AuthHistoryController CreateHistoryController()
    {
      var controller = new AuthHistoryController();
      controller.Initialize();
      return controller;
    }
  }
}
