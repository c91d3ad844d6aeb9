using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.UIObjects
{
    public class GroupObjectModel : BaseObjectModel
    {
        private readonly List<BaseObjectModel> _cameras = new List<BaseObjectModel>();

        public GroupObjectModel(GroupingObject groupingObject)
            : base(groupingObject)
        {
        }

        public override ObjectType ObjectType => ObjectType.GroupingObject;

        public override Guid Id => GetOverlayItemGuid();

        public override bool CanDelete => false;

        public IReadOnlyList<BaseObjectModel> Cameras => _cameras;

        public void Add(BaseObjectModel baseObjectModel)
        {
            if (!_cameras.Contains(baseObjectModel))
            {
                _cameras.Add(baseObjectModel);
            }
        }

        public override List<Guid> GetObjectGuidList()
        {
            return _cameras.Select(c => c.GisBaseObjectGuid).ToList();
        }

        public override Guid GetOverlayItemGuid()
        {
            if (_cameras.Count == 0)
            {
                return GisBaseObjectGuid;
            }

            var bytes = GetObjectGuidList().OrderBy(g => g).SelectMany(g => g.ToByteArray()).ToArray();
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(bytes));
            }
        }

        public override string GetObjectText()
        {
            return $"Group of {_cameras.Count} objects at {GetWorldPoint()}";
        }
    }
}
