using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Gardalor.Config;


namespace Gardalor.GUI.Images
{
   /// <summary>
   /// Represents a class that is a container for all grid templates.
   /// </summary>
	public partial class GridTypeIcons : UserControl
   {
		public GridTypeIcons()
		{
			InitializeComponent();
		} // .ctor

      /// <summary>
      /// Gets a control template by name.
      /// </summary>
      /// <param name="name">Name of the template.</param>
      /// <returns>Template or Empty template (if there is no such template in resources).</returns>
		public ControlTemplate GetTemplateByName(string name)
		{
			try
			{
				return (ControlTemplate)FindResource(name);
			}
			catch (Exception)
			{
				return new ControlTemplate();
			}
		} // GetTemplateByName

      /// <summary>
      /// Returns an instance of <see cref="GridTypeTemplate"/>.
      /// </summary>
      /// <param name="gridType">Grid type value.</param>
      /// <param name="gridTypeSelectorUsing">Grid gipe selector using command.</param>
      /// <returns>An instance of <see cref="GridTypeTemplate"/>.</returns>
		public GridTypeTemplate GetGridIcon(GridTypes gridType, GridTypeSelectorUsing gridTypeSelectorUsing)
		{
			var icon = new GridTypeTemplate(gridTypeSelectorUsing);
			if (gridType == GridTypes.None)
			{
				return icon;
			}

			icon.IconTemplate = GetTemplateByName(Enum.GetName(typeof(GridTypes), gridType) + "Template");

			return icon;
		} // GetGridIcon
	} // class GridTypeIcons
}
