using System;

namespace Gardalor
{
  [Flags]
  public enum PanTiltDirection
  {
    /// <summary>
    /// Not Valid for Any Movement. That is specified by capabilities
    /// </summary>
    None = 0,
    /// <summary>
    /// Any direction
    /// </summary>
    Any = (1 << 8) - 1,



    Left = 1,
    Top = 2,
    Right = 4,
    Bottom = 8,

    LeftTop = 16,
    RightTop = 32,
    RightBottom = 64,
    LeftBottom = 128,
    Diagonal = LeftTop | RightTop | RightBottom | LeftBottom,

    All = Any,
    Up = Top,
    Down = Bottom,
    UpLeft = LeftTop,
    UpRight = RightTop,
    DownRight = RightBottom,
    DownLeft = LeftBottom,
  }
}
