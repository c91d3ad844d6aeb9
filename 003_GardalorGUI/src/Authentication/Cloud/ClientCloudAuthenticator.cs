/*
 * Signs a client in through a cloud or union common-config request and installs the resulting
 * configuration. TryAuthorize fetches the config inside a wait dialog and stops early when no work
 * is needed. On a failed config it shows a warning-based message; on success it applies the
 * credentials' password step, stores the config in the controller and initializes
 * ClientSessionInfo, in that order. Known exception types show their own message, while any other
 * exception is logged and replaced by a mode-specific error text. Every failure path returns
 * Failed.
 */
using System;
using System.Windows.Media;
using Gardalor.CloudIntegration.Common;
using Gardalor.ClientServer;
using Gardalor.Config;
using GUISDK;
using GUISDK.Controls;
using static Localization.Strings;

namespace Gardalor.GUI.Authentication.Cloud
{
  public class ClientCloudAuthenticator : IService, IClientCloudAuthenticator
  {
    private readonly ICommonConfigController _commonConfigController;
    private readonly CloudSingleUserCommonConfigProvider _cloudSingleUserCommonConfigProvider;
    private readonly IUserInteractiveService _userInteractiveService;

    public ClientCloudAuthenticator(ICommonConfigController commonConfigController,
      CloudSingleUserCommonConfigProvider cloudSingleUserCommonConfigProvider,
      IUserInteractiveService userInteractiveService)
    {
      _commonConfigController = commonConfigController;
      _cloudSingleUserCommonConfigProvider = cloudSingleUserCommonConfigProvider;
      _userInteractiveService = userInteractiveService;
    }

    /// <inheritdoc />
    public ClientCloudAuthenticationResult TryAuthorize(ClientConnectionCredentialsBase credentials)
    {
      try
      {
        // Only the Cloud mode gets the cloud-specific wait text; every other mode shows the
        // server-connection text.
        var textWaitDialog = credentials.AuthenticationMode == AuthenticationMode.Cloud
          ? ClientLib.ConnectingToCloud
          : Configurator.ConfigStorage.ConnectingToServer;

        // The provider call runs as the wait dialog's work, and its return value comes back
        // through the dialog's Result.
        var configRequestResult = ReceiveWithWaitDialog(textWaitDialog, () => _cloudSingleUserCommonConfigProvider.GetCommonConfig(credentials));

        // The Skipped result comes back before any warning is shown or any configuration is
        // changed.
        if (configRequestResult.IsNotNeedWork)
          return ClientCloudAuthenticationResult.Skipped;

        var isCloudMode = credentials.AuthenticationMode == AuthenticationMode.Cloud;

        // The obsoleted-systems notice is shown before the success check, so it appears on both
        // success and failure; GetInfoMessage clears that flag so the later message does not
        // repeat it.
        if (configRequestResult.Warning.HasFlag(CloudConfigReceivingWarnings.ObsoletedSystemsFound))
          _userInteractiveService.ShowInfo(configRequestResult.GetObsoletedSystemsInfoText());

        // When the config was not created, nothing is stored and the message text comes from
        // GetInfoMessage.
        if (!configRequestResult.IsSuccessCloudCommonConfigСreation)
        {
          ShowInfoMessage(configRequestResult, isCloudMode);

          return ClientCloudAuthenticationResult.Failed;
        }

        // The password step runs before the config is stored, and the session is initialized from
        // the same config object that was stored.
        CloudAuthInfoProvider.PasswordForCloudData(credentials);

        _commonConfigController.SetCommonConfig(configRequestResult.CommonConfig);

        ClientSessionInfo.Initialize(configRequestResult.CommonConfig);

        // After a successful sign-in, only these three warnings lead to a follow-up message; any
        // other warning leaves the result Ok without one.
        if (configRequestResult.Warning.HasFlag(CloudConfigReceivingWarnings.OnlyCloudCameras)
            || configRequestResult.Warning.HasFlag(CloudConfigReceivingWarnings.CantMergeFaceRecognitionSettigns)
            || configRequestResult.Warning.HasFlag(CloudConfigReceivingWarnings.CantMergePlateRecognitionSettigns))
        {
          ShowInfoMessage(configRequestResult, isCloudMode);
        }

        return ClientCloudAuthenticationResult.Ok;
      }
      catch (ConfigProviderException ex)
      {
        _userInteractiveService.ShowInfo(ex.Message);
      }
      catch (ServerNotAuthentificatedException ex)
      {
        _userInteractiveService.ShowInfo(ex.Message);
      }
      catch (AdAuthenticationFailedException ex)
      {
        _userInteractiveService.ShowInfo(ex.Message);
      }
      catch (ObsoletedServerException ex)
      {
        _userInteractiveService.ShowInfo(ex.Message);
      }
      catch (Exception ex)
      {
        // Unexpected exceptions are logged with their details, while the user sees only a generic
        // error chosen by authentication mode.
        Logger.WriteLogUi(ex, "Error on connect to Brirarel Cloud");

        var errorText = credentials.AuthenticationMode == AuthenticationMode.Cloud
          ? ClientLib.CloudConnectionError
          : ClientLib.UnionConnectionError;

        _userInteractiveService.ShowInfo(errorText);
      }

      return ClientCloudAuthenticationResult.Failed;
    }

    /// <summary>
    /// Calls Run before reading Result, then casts Result to T, so receiveFunc must return a T. The
    /// using block disposes the dialog after the result is read. The dialog gets a null Visual.
    /// </summary>
    private T ReceiveWithWaitDialog<T>(string waitText, Func<T> receiveFunc)
    {
      using (var progressWaitDialog = new WaitDialog((Visual)null, waitText, host => receiveFunc()))
      {
        progressWaitDialog.Run();
        return (T)progressWaitDialog.Result;
      }
    }

    private void ShowInfoMessage(CloudConfigReceivingResult configRequestResult, bool isCloudMode)
    {
      var message = GetInfoMessage(configRequestResult, isCloudMode);

      _userInteractiveService.ShowInfo(message);
    }

    /// <summary>
    /// The switch clears the ObsoletedSystemsFound bit first, because that notice was already
    /// shown. For example, ObsoletedSystemsFound | EmptyPeerSystems reduces to EmptyPeerSystems,
    /// which gives the empty-connection text in cloud mode or the no-system text otherwise. Any
    /// combination that matches no case goes to the default.
    /// </summary>
    private string GetInfoMessage(CloudConfigReceivingResult configRequestResult, bool isCloudMode)
    {
      switch (configRequestResult.Warning & ~CloudConfigReceivingWarnings.ObsoletedSystemsFound)
      {
        case CloudConfigReceivingWarnings.EmptyPeerSystems:
          return isCloudMode ? ClientLib.EmptyCloudConnection : ClientLib.NoOneSystemException;
        case CloudConfigReceivingWarnings.OnlyCloudCameras:
          return $"{ClientLib.PeerToPeerError} {ClientLib.OnlyCloudCameras}";
        case CloudConfigReceivingWarnings.CantMergeFaceRecognitionSettigns:
          return $"{ClientLib.MergeBaseInfo}{Environment.NewLine}{ClientLib.MergeInfoFaceRecognition}";
        case CloudConfigReceivingWarnings.CantMergePlateRecognitionSettigns:
          return $"{ClientLib.MergeBaseInfo}{Environment.NewLine}{ClientLib.MergeInfoPlateRecognition}";
        case CloudConfigReceivingWarnings.CantMergeFaceAndPlateRecognitionSettigns:
          return $"{ClientLib.MergeBaseInfo}{Environment.NewLine}{ClientLib.MergeInfoFaceRecognition}{Environment.NewLine}{ClientLib.MergeInfoPlateRecognition}";
        case CloudConfigReceivingWarnings.ObsoletedSystemsFound:
          return configRequestResult.GetObsoletedSystemsInfoText();
        default:
          // The default gives an empty string when the config was created, and the generic cloud
          // connection error when it was not.
          return configRequestResult.IsSuccessCloudCommonConfigСreation ? string.Empty : ClientLib.CloudConnectionError;
      }
    }
  }
}
