using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
	/// <summary>
	/// Общие настройки плагинов, использующих зоны мониторинга других плагинов.
	/// </summary>
	public interface IActivityMonitoringPluginSettings
	{
		List<Guid> MonitoringZoneIds { get; }
	}
}
