using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Gardalor.Config;
using Gardalor.Gis;
using Gardalor.Gis.States;

namespace Gardalor.GUI.Gis.UIObjects
{
    public abstract class BaseObjectModel : INotifyPropertyChanged
    {
        private bool _isSelected;
        private bool _isButtonClickedFlag;
        private double _localX;
        private double _localY;
        private DeviceState _deviceState = new DeviceState();

        protected BaseObjectModel(GisObject gisObject)
        {
            GisObject = gisObject ?? throw new ArgumentNullException(nameof(gisObject));
            Location = new GisLocation { WorldPoint = gisObject.WorldPosition };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public GisObject GisObject { get; }

        public abstract ObjectType ObjectType { get; }

        public virtual Guid Id => GisObject.Id;

        public Guid GisBaseObjectGuid => GisObject.Id;

        public GisLocation Location { get; }

        public virtual bool CanDelete => true;

        public SecChannel SecChannel { get; set; }

        public string DevTypeBrandName { get; set; }

        public DeviceState DeviceState
        {
            get { return _deviceState; }
            set
            {
                _deviceState = value;
                OnPropertyChanged();
            }
        }

        public WorldPoint WorldPosition
        {
            get { return GetWorldPoint(); }
            set { SetWorldPoint(value); }
        }

        public WorldPoint GlobalPosition => GetWorldPoint();

        public Point LocalPosition
        {
            get { return new Point(_localX, _localY); }
            set
            {
                _localX = value.X;
                _localY = value.Y;
                OnPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public bool IsButtonClickedFlag => _isButtonClickedFlag;

        public void SetIsButtonClickedFlag(bool value)
        {
            _isButtonClickedFlag = value;
        }

        public Guid GetId()
        {
            return Id;
        }

        public bool EqualsId(Guid id)
        {
            return Id == id;
        }

        public virtual Guid GetOverlayItemGuid()
        {
            return GisBaseObjectGuid;
        }

        public virtual List<Guid> GetObjectGuidList()
        {
            return new List<Guid> { GisBaseObjectGuid };
        }

        public WorldPoint GetWorldPoint()
        {
            return Location.WorldPoint;
        }

        public void SetWorldPoint(WorldPoint worldPoint)
        {
            Location.WorldPoint = worldPoint;
            GisObject.WorldPosition = worldPoint;
            OnPropertyChanged(nameof(WorldPosition));
        }

        public void SetPropertiesTo(GroupObjectModel groupObjectModel)
        {
            groupObjectModel.Add(this);
        }

        public virtual BaseObjectModel GetSimilarBaseObjectModel(BaseObjectModel baseObjectModel)
        {
            return null;
        }

        public virtual string GetObjectText()
        {
            return $"{ObjectType} {Id} at {GetWorldPoint()}";
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
