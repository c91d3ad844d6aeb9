// Stand-in for the VIBlend WPF editors library: the arguments of NumberEditor.ValueChanged.
using System;

namespace VIBlend.WPF.Controls
{
    public class ValueChangedEditorEventArgs : EventArgs
    {
    }
}
