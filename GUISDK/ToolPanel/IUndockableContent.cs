using System;
using System.Windows;
using GUISDK;

namespace Gardalor.GUI
{
    public interface IUndockableContent : ICloseableContent, IDisposable
    {
        event Action Undocked;

        bool IsUndockable { get; }

        void Undock(Window owner);
    }
}
