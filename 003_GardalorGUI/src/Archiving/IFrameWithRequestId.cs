using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// Кадр архива с идентификатором запроса, по которому он получен.
    /// </summary>
    public interface IFrameWithRequestId : IDisposable
    {
        Guid RequestId { get; }

        IFrameWithRequestId Clone();
    }
}
