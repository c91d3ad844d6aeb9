global using IBaseGisObject = Gardalor.GUI.Gis.UIObjects.BaseObjectModel;
global using OverlayItemModel = Gardalor.GUI.Gis.UIObjects.BaseObjectModel;
global using BaseObjectModel = Gardalor.GUI.Gis.UIObjects.BaseObjectModel;
global using GroupingObjectModel = Gardalor.GUI.Gis.UIObjects.GroupObjectModel;
