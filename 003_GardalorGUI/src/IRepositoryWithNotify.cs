/*
 * Repository that raises an event with each element added or removed.
 */
using System;

namespace Gardalor.GUI
{
    internal interface IRepositoryWithNotify<T> : IRepository<T>
    {
        event Action<T> ElementAdded;

        event Action<T> ElementRemoved;
    }
}
