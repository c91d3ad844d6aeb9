using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
	/// <summary>
	/// Логика взаимодействия для SearchFiltersSettings.xaml
	/// </summary>
	public partial class SearchFiltersSettings : UserControl
	{
		public SearchFiltersSettings()
		{
			InitializeComponent();
		}
	}
}
