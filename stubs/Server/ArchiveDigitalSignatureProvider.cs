// Stand-in for the server's archive signatures: a channel's archive carries a signature where one of its
// <Archive> records names a signature file (signature="...", beside the configuration, made with the client's
// FileSigner over the channel's file of frames); each query verifies that signature against the file of frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Gardalor.GUI.Security.DigitalSignature;

namespace Server
{
    public class ArchiveDigitalSignatureProvider : IArchiveDigitalSignatureProvider
    {
        private readonly ServerConfiguration _configuration;

        private readonly Dictionary<Guid, string> _signatureFiles;

        public ArchiveDigitalSignatureProvider(string configurationFilePath, ServerConfiguration configuration)
        {
            _configuration = configuration;
            string folder = Path.GetDirectoryName(Path.GetFullPath(configurationFilePath));
            _signatureFiles = (XDocument.Load(configurationFilePath).Root.Element("Archive")?.Elements("Record") ?? Enumerable.Empty<XElement>())
                .Where(r => r.Attribute("signature") != null)
                .GroupBy(r => (Guid)r.Attribute("channel"))
                .ToDictionary(g => g.Key, g => Path.Combine(folder, (string)g.First().Attribute("signature")));
        }

        public DigitalSignatureInfo FindSignatureForChannel(Guid cameraId)
        {
            if (!_signatureFiles.TryGetValue(cameraId, out string signatureFilePath))
            {
                return null;
            }

            _configuration.FramesFiles.TryGetValue(cameraId, out string dataFilePath);
            return new SignatureVerifier().Verify(signatureFilePath, dataFilePath);
        }
    }
}
