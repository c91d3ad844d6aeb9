using System;

namespace Gardalor.InputControllers
{
    public interface IInputController
    {
        Guid Id { get; }

        string Name { get; }

        Guid ServiceId { get; }
    }
}
