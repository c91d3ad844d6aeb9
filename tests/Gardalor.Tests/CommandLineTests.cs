using System.Collections.Generic;
using System.IO;
using System.Text;
using Gardalor.GUI;
using Gardalor.Network;
using Xunit;

namespace Gardalor.Tests
{
    [Collection(ServerStandInTests.Collection)]
    public class CommandLineTests
    {
        [Fact]
        public void UnencryptedConnectionComesBackTheSame()
        {
            var args = new CommandLineArgs { ServerIp = "srv", ServerPort = 80, UserConnectionProtocol = NetworkProtocol.Http, UserName = "admin", PassHash = "hash" };

            var again = Reload(args);

            AssertSameConnection(args, again);
            Assert.Equal(80, again.ServerPort);
            Assert.Equal("admin", again.UserName);
            Assert.Equal("hash", again.PassHash);
            Assert.Equal(UserType.Standard, again.UserType);
            Assert.Equal(-1, again.MonitorNumber);
            Assert.False(again.NoSplash);
        }

        [Fact]
        public void EncryptedConnectionAndQuotedNameComeBackTheSame()
        {
            var args = new CommandLineArgs
            {
                ServerIp = "10.0.0.5", ServerSslPort = 443, UserConnectionProtocol = NetworkProtocol.Encrypted,
                UserName = "night \"shift\" operator", PassHash = "4b583376b2767b923c3e1da60d10de59", UserType = UserType.External
            };

            var again = Reload(args);

            AssertSameConnection(args, again);
            Assert.Equal(443, again.ServerSslPort);
            Assert.Equal(args.UserName, again.UserName);
            Assert.Equal(args.PassHash, again.PassHash);
            Assert.Equal(UserType.External, again.UserType);
            Assert.True(again.IsExternalUser);
        }

        [Fact]
        public void CloudStartComesBackAsCloud()
        {
            var again = Reload(CommandLineArgs.Parse(new[] { "-s", "srv", "-port", "80", "-u", "admin", "-cloud" }));

            Assert.True(again.IsCloud);
            Assert.Equal(UserType.Cloud, again.UserType);
        }

        private static void AssertSameConnection(CommandLineArgs expected, CommandLineArgs actual)
        {
            var expectedInfo = new StartupInfo(expected);
            var actualInfo = new StartupInfo(actual);
            Assert.Equal(expectedInfo.Host, actualInfo.Host);
            Assert.Equal(expectedInfo.Port, actualInfo.Port);
            Assert.Equal(expectedInfo.Protocol, actualInfo.Protocol);
        }

        private static CommandLineArgs Reload(CommandLineArgs commandLineArgs)
        {
            ClientContext.StartupInfo = new StartupInfo(commandLineArgs);
            var provider = GuardControllerTests.Start(new ClientConfigFilesProvider(new ClientConfigRootPathProvider(Path.GetTempPath())), out _);

            return CommandLineArgs.Parse(SplitCommandLine(new ClientReloader(provider).BuildCommandLine(false)));
        }

        // The rules by which a Windows program splits its command line into arguments.
        internal static string[] SplitCommandLine(string commandLine)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            var inQuotes = false;
            var hasArgument = false;
            for (var i = 0; i < commandLine.Length; i++)
            {
                var c = commandLine[i];
                if (c == '\\')
                {
                    var slashes = 0;
                    while (i < commandLine.Length && commandLine[i] == '\\')
                    {
                        slashes++;
                        i++;
                    }
                    if (i < commandLine.Length && commandLine[i] == '"')
                    {
                        current.Append('\\', slashes / 2);
                        if (slashes % 2 == 1)
                            current.Append('"');
                        else
                            inQuotes = !inQuotes;
                    }
                    else
                    {
                        current.Append('\\', slashes);
                        i--;
                    }
                    hasArgument = true;
                }
                else if (c == '"')
                {
                    inQuotes = !inQuotes;
                    hasArgument = true;
                }
                else if (char.IsWhiteSpace(c) && !inQuotes)
                {
                    if (hasArgument)
                        result.Add(current.ToString());
                    current.Clear();
                    hasArgument = false;
                }
                else
                {
                    current.Append(c);
                    hasArgument = true;
                }
            }
            if (hasArgument)
                result.Add(current.ToString());
            return result.ToArray();
        }
    }
}
