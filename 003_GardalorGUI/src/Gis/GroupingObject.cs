using System;
using Gardalor.GUI.Gis.UIObjects;

namespace Gardalor.Gis
{
    [Serializable]
    public class GroupingObject : GisObject
    {
        public GroupObjectModel ToOverlayModel()
        {
            return new GroupObjectModel(this);
        }
    }
}
