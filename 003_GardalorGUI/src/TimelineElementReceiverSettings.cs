/*
 * Bundles the settings for a timeline receiver: filter actions, analyst filter ids, loaded camera
 * ids and a current time interval. GetCopy returns a snapshot whose lists and interval can be
 * replaced or edited without changing the original.
 */
using System;
using System.Collections.Generic;
using Gardalor.Action_;

namespace Gardalor.GUI;

internal class TimelineElementReceiverSettings
{
    public TimelineElementReceiverSettings()
    {
        Filters = [];
        AnalystFilters = [];
        LoadedCameras = [];
        CurrentTimeInterval = new TimeInterval(DateTime.Now, DateTime.Now);
    }
    
    public List<FilterAction> Filters { get; set; }
    
    public List<Guid> AnalystFilters { get; set; }
    
    public List<Guid> LoadedCameras { get; set; }
    
    public TimeInterval CurrentTimeInterval { get; set; }
    
    public TimelineElementReceiverSettings GetCopy()
    {
        // The copy gets new lists, but the FilterAction items inside them are the same objects as
        // in the original.
        return new TimelineElementReceiverSettings
        {
            Filters = [..Filters],
            AnalystFilters = [..AnalystFilters],
            LoadedCameras = [..LoadedCameras],
            CurrentTimeInterval = new TimeInterval(CurrentTimeInterval.TimeFrom, CurrentTimeInterval.TimeTo)
        };
    }
}
