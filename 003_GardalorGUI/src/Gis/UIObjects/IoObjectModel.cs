using GUISDK.Controls.Trees.ViewModels.Gis;
using System;
using Gardalor.Gis;

namespace Gardalor.GUI.Gis.UIObjects
{
    public class IoObjectModel : BaseObjectModel, IIoDeviceModel, ISingleIoOverlay
    {
        public IoObjectModel(Gardalor.Gis.IoObject ioObject)
            : base(ioObject)
        {
            IoObject = ioObject;
        }

        public Gardalor.Gis.IoObject IoObject { get; }

        public GisObject SecObject()
        {
            return IoObject;
        }

        public override ObjectType ObjectType => IoType == IoType.Relay ? ObjectType.Relay : ObjectType.Sensor;

        public Guid ChannelId => IoObject.ChannelId;

        public int IoNumber
        {
            get { return IoObject.IoNumber; }
            set { IoObject.IoNumber = value; OnPropertyChanged(); }
        }

        public IoType IoType
        {
            get { return IoObject.IoType; }
            set { IoObject.IoType = value; OnPropertyChanged(); }
        }

        public string IoName
        {
            get { return IoObject.Name; }
            set { IoObject.Name = value; OnPropertyChanged(); }
        }

        public IoTreeViewModelContent CreateIoChannelTreeItem()
        {
            return new IoTreeViewModelContent
                   {
                       ChannelId = ChannelId,
                       IoType = IoType,
                       Name = IoName,
                       IoNumber = IoNumber,
                       ObjectId = Id
                   };
        }

        public override BaseObjectModel GetSimilarBaseObjectModel(BaseObjectModel baseObjectModel)
        {
            return baseObjectModel is IoObjectModel io && io.ChannelId == ChannelId && io.IoNumber == IoNumber && io.IoType == IoType
                ? this
                : null;
        }

        public override string GetObjectText()
        {
            return $"{IoType} {IoNumber} '{IoName}' of channel {ChannelId} at {GetWorldPoint()}";
        }
    }
}
