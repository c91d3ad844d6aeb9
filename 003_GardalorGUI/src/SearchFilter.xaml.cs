using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
	/// <summary>
	/// Логика взаимодействия для SearchFilter.xaml
	/// </summary>
	public partial class SearchFilter : UserControl
	{
		public SearchFilter()
		{
			InitializeComponent();
		}
	}
}
