using System;

namespace Gardalor.ClientServer
{
    public abstract class CommandRequest
    {
        public static ICommandRequestExecutor Executor { get; set; }

        protected CommandRequest(ClientServerAddress address, AuthInfo authInfo)
        {
            Address = address ?? throw new ArgumentNullException(nameof(address));
            AuthInfo = authInfo;
        }

        public ClientServerAddress Address { get; }

        public AuthInfo AuthInfo { get; }

        public Exception SendAndWaitCompletion(out object result)
        {
            result = null;
            var executor = Executor;
            if (executor == null)
                return new InvalidOperationException("There is no connection to the server " + Address + ".");

            try
            {
                result = executor.Execute(this);
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }
    }
}
