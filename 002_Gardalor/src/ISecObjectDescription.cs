using System;
using System.Collections.Generic;

namespace Gardalor
{
    public interface ISecObjectDescription
    {
        Guid Id { get; }

        string Name { get; }

        IEnumerable<ISecObjectDescription> ChildObjects { get; }

        IEnumerable<ISecObjectDescription> Channels { get; }
    }
}
