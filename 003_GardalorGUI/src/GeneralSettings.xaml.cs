/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using Gardalor.GUI.Common;
using Common;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using GUISDK.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
	public partial class GeneralSettings : UserControl
	{
		public GeneralSettings()
		{
			InitializeComponent();
		}
	}
}
