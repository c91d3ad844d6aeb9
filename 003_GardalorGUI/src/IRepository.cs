/*
 * Minimal element store: list, add and remove elements.
 */
using System.Collections.Generic;

namespace Gardalor.GUI
{
    public interface IRepository<T>
    {
        IList<T> GetElements();

        void AddElement(T element);

        void RemoveElement(T element);
    }
}
