// Stand-in for the server side of the client's command requests. The stand-in server runs no
// plug-ins, so a plug-in command is refused with the plug-in's id.
using System;
using Gardalor.ClientServer;

namespace Server
{
    public class CommandRequestExecutor : ICommandRequestExecutor
    {
        public object Execute(CommandRequest request)
        {
            if (request is PluginCommandRequest pluginRequest)
                throw new NotSupportedException("The server " + request.Address + " runs no plug-in " + pluginRequest.Command.PluginId + ".");

            throw new NotSupportedException("The server " + request.Address + " does not execute " + request.GetType().Name + ".");
        }
    }
}
