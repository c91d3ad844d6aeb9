/*
 * Plain data holder for one capture device's description text and driver GUID.
 */
using System;
using System.ComponentModel;

#nullable disable
namespace Gardalor.GUI.Sound;

public class DeviceDescription
{
  public string Description { get; set; }

  public Guid DriverGuid { get; set; }
}
