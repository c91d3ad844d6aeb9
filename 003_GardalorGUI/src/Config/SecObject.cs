using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]
    [GardalorSerializable]
    public class SecObject : ISecObjectDescription
    {
        public List<SecObject> childObjects = new List<SecObject>();

        public List<SecChannel> channels = new List<SecChannel>();

        public Guid Id { get; set; }

        public string Name { get; set; }

        IEnumerable<ISecObjectDescription> ISecObjectDescription.ChildObjects
        {
            get { return childObjects; }
        }

        IEnumerable<ISecObjectDescription> ISecObjectDescription.Channels
        {
            get { return channels; }
        }
    }
}
