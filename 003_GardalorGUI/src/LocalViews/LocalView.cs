using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.GUI.LocalViews
{
    [Serializable]
    [GardalorSerializable]
    public class LocalView
    {
        private readonly Guid _id;
        private readonly string _name;
        private readonly GridTypes _gridType;
        private readonly List<ViewCellConfig> _cells;
        private readonly ViewType _viewType;

        public LocalView(Guid id, string name, GridTypes gridType, List<ViewCellConfig> cells, ViewType viewType)
        {
            _id = id;
            _name = name;
            _gridType = gridType;
            _cells = cells;
            _viewType = viewType;
        }

        public Guid Id => _id;

        public string Name => _name;

        public GridTypes GridType => _gridType;

        public List<ViewCellConfig> Cells => _cells;

        public ViewType ViewType => _viewType;
    }
}
