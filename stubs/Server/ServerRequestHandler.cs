// Stand-in for the video-surveillance server: answers the client's requests from the
// configuration, in-process.
using System;
using System.Linq;
using System.Text;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI.AutoUpdate;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using Localization;

namespace Server
{
    internal class ServerRequestHandler : IServerRequestHandler
    {
        private readonly ServerConfiguration _configuration;
        private readonly InteractiveSearchIndex _interactiveSearchIndex;

        public ServerRequestHandler(ServerConfiguration configuration, InteractiveSearchIndex interactiveSearchIndex)
        {
            _configuration = configuration;
            _interactiveSearchIndex = interactiveSearchIndex;
        }

        public object Execute(ServerRequest request)
        {
            SecServer server = _configuration.FindServer(request.ServerUrls)
                ?? throw new ServerConnectionException($"No server answers at {request.ServerUrls}.");
            SslCertificateServer.CheckAccepted(server, request.ServerUrls, message => new SslServerConnectionException(message));

            switch (request)
            {
                case ServerInfoRequest _:
                    return _configuration.GetServerInfo(server.Id, request.ServerUrls.Urls.Select(ServerConfiguration.ParseUrl).First(uri => uri != null).Host.Trim('[', ']'));
                case NetworkAdaptersRequester adaptersRequest:
                    Authenticate(adaptersRequest.AuthInfo);
                    return NetworkAdapters.GetAll();
                case AutoUpdateStatusRequest autoUpdateRequest:
                    Authenticate(autoUpdateRequest.Credentials.GetAuthenticationToken());
                    // The client then downloads the patch level's update packet for its platform.
                    return new AutoUpdateStatusResponse { Status = _configuration.UpdateVersion > typeof(AutoUpdateStatusRequest).Assembly.GetName().Version
                        && _configuration.HoldsUpdatePacket(AutoUpdateLevels.Patch.ToString(), autoUpdateRequest.Is64BitProcess, AutoUpdateType.Update.ToString())
                        ? AutoUpdateStatus.DownloadRequired : AutoUpdateStatus.UpToDate };
                case SAUAddressRequest _:
                    throw new ServerRequestErrorException($"The server {server.Name} names no update server.");
                case ChangeUserPasswordRequest passwordRequest:
                    return ChangeUserPassword(passwordRequest);
                case GetOutputSoundCodecRequest soundCodecRequest:
                    Authenticate(soundCodecRequest.AuthInfo);
                    return GetOutputSoundCodec(soundCodecRequest.ChannelId);
                case InteractiveSearchRequest searchRequest:
                    return _interactiveSearchIndex.Find(searchRequest);
                case ExecutePluginCommandRequest pluginRequest:
                    Authenticate(pluginRequest.AuthInfo);
                    throw new ServerRequestErrorException($"The server {server.Name} runs no plug-in {pluginRequest.Command.PluginId}.");
                default:
                    throw new ServerRequestErrorException($"The server does not serve {request.GetType().Name}.");
            }
        }

        /// <summary>
        /// The server asks the channel's device for the codec it plays, through the device's driver.
        /// </summary>
        private object GetOutputSoundCodec(Guid channelId)
        {
            SecChannel channel = _configuration.CommonConfig.ChannelsConfig.SecChannels.FirstOrDefault(c => c.Id == channelId)
                ?? throw new ServerRequestErrorException($"No channel {channelId} in the configuration.");
            return channel.GetOutputSoundCodec(channel.ExtractConnectionParameters());
        }

        private User Authenticate(AuthInfo authInfo)
        {
            return _configuration.FindUser(authInfo) ?? throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);
        }

        private void Authenticate(string authenticationToken)
        {
            string token = Encoding.UTF8.GetString(Convert.FromBase64String(authenticationToken ?? string.Empty));
            int colon = token.IndexOf(':');
            if (colon < 0 || _configuration.FindUser(token.Substring(0, colon), token.Substring(colon + 1)) == null)
                throw new ServerNotAuthentificatedException(Strings.Common.MsgWrongAuthentificate);
        }

        /// <summary>
        /// The callers send the old and the new password in clear; the requester may change only
        /// its own password, and only when the old one matches the stored hash.
        /// </summary>
        private bool ChangeUserPassword(ChangeUserPasswordRequest request)
        {
            User requester = _configuration.FindUser(request.RequesterAuthInfo);
            if (requester == null || !string.Equals(requester.Name, request.UserAuthInfo?.UserName, StringComparison.OrdinalIgnoreCase))
                return false;

            return _configuration.ChangePasswordHash(requester,
                MD5Helper.MD5HashWithCheckEmpty(request.UserAuthInfo.Password),
                MD5Helper.MD5HashWithCheckEmpty(request.NewPassword));
        }
    }
}
