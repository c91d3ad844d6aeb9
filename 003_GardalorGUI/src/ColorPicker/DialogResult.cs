/*
 * Flags enum of dialog outcomes; Ok and Cancel occupy separate bits, so combined they equal 3.
 */
using System;

namespace Gardalor.GUI.ColorPicker
{
  [Flags]
  public enum DialogResult
  {
    Ok = 1,
    Cancel = 2
  }
}
