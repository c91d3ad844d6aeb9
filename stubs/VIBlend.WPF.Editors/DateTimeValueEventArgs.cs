// Stand-in for the VIBlend WPF editors library: the arguments of DateTimePicker.ValueChanged.
using System;

namespace VIBlend.WPF.Controls
{
    public class DateTimeValueEventArgs : EventArgs
    {
    }
}
