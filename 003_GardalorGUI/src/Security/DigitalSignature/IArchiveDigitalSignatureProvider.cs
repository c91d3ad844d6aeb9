/*
 * Finds digital signature info for a channel, given the camera's Guid.
 */
using System;

namespace Gardalor.GUI.Security.DigitalSignature
{
    public interface IArchiveDigitalSignatureProvider
    {
        DigitalSignatureInfo FindSignatureForChannel(Guid cameraId);
    }
}
