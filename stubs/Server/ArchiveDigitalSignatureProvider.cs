// Stand-in for the server's archive signatures: the server stand-in does not sign the archive it
// records, so no channel's archive has a signature to show.
using System;
using Gardalor.GUI.Security.DigitalSignature;

namespace Server
{
    public class ArchiveDigitalSignatureProvider : IArchiveDigitalSignatureProvider
    {
        public DigitalSignatureInfo FindSignatureForChannel(Guid cameraId)
        {
            return null;
        }
    }
}
